/*
 * Models four built-in database types, Decimal, Date, DateTime and Email, as nested classes of
 * BasicTypes that all follow one pattern. Each type has a nested Kind holding its fixed metadata:
 * tag and display names, flags, the property descriptors it exposes, and how instances are built
 * when loaded or merged. Both of those paths go through the constructor that takes an ObjectKey.
 * Each Kind accepts its type only under a parent that is the ESpace kind instance. A private scope
 * cache and scope entry per type narrow the base owner to the concrete type without adding entries
 * of their own.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.Common;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using System.ComponentModel;
using BridaNia.Internal.Db;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    /* Base Types */
    public static partial class BasicTypes
    {
        /* Basic Types */
        public sealed partial class Decimal
        : AbstractConstantDBType
        , BridaNia.Model.Types.IBasicType
        {          
            //Kind
            public sealed class Kind : AbstractConstantDBTypeKind<BasicTypes.Decimal.Kind> {
                /// <summary>
                /// Fixed tag string for this kind; the other kinds in this file use the same form,
                /// with their own type name after the prefix.
                /// </summary>
                public override string TagName {
                    get { return "BasicTypes.Decimal"; }
                }
                public override string DisplayName {
                    get { return "Decimal"; }
                }
                public override bool ExcludeFromAutoDoc {
                    get { return true; }
                }
                /// <summary>
                /// Loading and merging both build the object with the same key constructor, so an
                /// object made either way starts from its ObjectKey alone. Setup added to that
                /// constructor applies to both paths.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new BasicTypes.Decimal(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new BasicTypes.Decimal(key);
                }
                /// <summary>
                /// Both conditions must hold: the base check must pass, and the parent must be the
                /// very ESpace.Kind.Instance object, since ReferenceEquals rejects any other
                /// object, even an equal one. Example: ESpace.Kind.Instance passing the base check
                /// gives true, and any other parent gives false.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && System.Object.ReferenceEquals(parentKind, ESpace.Kind.Instance);
                }
                public override string BoxingStructureName {
                    get {
                        return "Decimal";
                    }
                }
                public override bool IsBasicType {
                    get { return true; }
                }
                public override bool IsSystemObject {
                    get { return true; }
                }
                public override bool DocSummary {
                    get { return true; }
                }
                /// <summary>
                /// Ties this kind to the DBType_Decimal software unit class.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.DBType_Decimal; }
                }

                /// <summary>
                /// Iterator, so each enumeration builds fresh pairs with Pair.Create. It yields the
                /// same two entries in the same order: unique id first, then is-disabled, each with
                /// its metadata. A new property for this kind needs another yield here.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    }
                }
                /// <summary>
                /// This kind has no runtime properties; callers get an empty sequence rather than
                /// null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                /// <summary>
                /// Yields exactly one child collection, the metadata collection defined on
                /// AbstractDatabaseType.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractDatabaseType.MetadataCollectionMetadata;
                    }
                }
            }
            /*
            * Generic Scope's Cache
            */
            private class DecimalScopeCache : AbstractConstantDBType.AbstractConstantDBTypeScopeCache {
                //Owner
                private new Decimal Owner {
                    // Hides the base Owner with the concrete type by casting the stored owner
                    // field. The constructor accepts only a Decimal, so the cast holds as long as
                    // that field keeps the value passed to the base.
                    get { return (Decimal)this.owner; }
                }

                public DecimalScopeCache(Decimal owner) : base(owner) {}

                /// <summary>
                /// Forwards to the base only, so this cache holds just the entries the base cache
                /// adds.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            private class DecimalScopeEntry : AbstractConstantDBType.AbstractConstantDBTypeScopeEntry {
                //Owner
                private new Decimal Owner {
                    // Same narrowing as the cache, but cast from OwnerObject; it is private, so
                    // only this entry's own code sees the typed owner.
                    get { return (Decimal)this.OwnerObject; }
                }

                public DecimalScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Decimal owner) : base(parent, context, owner) { }
            }
            /// <summary>
            /// Lazy iterator: none of the body runs until the result is enumerated. The test is
            /// exact type equality, so a type that only implements IIntermediateObject yields
            /// nothing. Example: Children&lt;IIntermediateObject&gt;() yields one collection and
            /// then runs the selector check, while Children&lt;object&gt;() yields nothing and only
            /// runs the check.
            /// </summary>
            public static IEnumerable<CollectionMetadata> Children<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return AbstractDatabaseType.MetadataCollectionMetadata;
                }
                // Runs after the optional yield, so a caller that stops after the first element
                // never reaches it. Enumerating to the end always runs it, whether or not anything
                // was yielded.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        public sealed partial class Date : AbstractConstantDBType
                                         , BridaNia.Model.Types.IBasicType
        {          
            //Kind
            public sealed partial class Kind : AbstractConstantDBTypeKind<BasicTypes.Date.Kind> {
                /// <summary>
                /// Same pattern as the Decimal kind. This Kind is partial and overrides neither
                /// DisplayName nor SoftwareUnitClass among the members below.
                /// </summary>
                public override string TagName {
                    get { return "BasicTypes.Date"; }
                }
                public override bool ExcludeFromAutoDoc {
                    get { return true; }
                }
                
                /// <summary>
                /// As with Decimal, loading and merging share the key constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new BasicTypes.Date(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new BasicTypes.Date(key);
                }
                /// <summary>
                /// Same exact-reference rule: only a parent that is ESpace.Kind.Instance and passes
                /// the base check is accepted.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && System.Object.ReferenceEquals(parentKind, ESpace.Kind.Instance);
                }
                public override string BoxingStructureName {
                    get {
                        return "Date";
                    }
                }
                public override bool IsBasicType {
                    get { return true; }
                }
                public override bool IsSystemObject {
                    get { return true; }
                }
                public override bool DocSummary {
                    get { return true; }
                }

                /// <summary>
                /// Same two entries in the same order as the other kinds.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                        // The is-disabled descriptor and metadata are named here without the
                        // AbstractType prefix the other kinds use. C# name lookup resolves them
                        // from within this Kind.
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                    }
                }
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // Empty sequence, never null, as in the other kinds.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        // One child collection, the AbstractDatabaseType metadata collection.
                        yield return AbstractDatabaseType.MetadataCollectionMetadata;
                    }
                }
            }

            /*
            * Generic Scope's Cache
            */
            private partial class DateScopeCache : AbstractConstantDBType.AbstractConstantDBTypeScopeCache {
                //Owner
                private new Date Owner {
                    // Narrows the stored owner field to Date; the constructor takes only a Date.
                    get { return (Date)this.owner; }
                }

                public DateScopeCache(Date owner) : base(owner) {
                }
                /// <summary>
                /// Adds nothing beyond the base cache's entries.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            private partial class DateScopeEntry : AbstractConstantDBType.AbstractConstantDBTypeScopeEntry {
                //Owner
                private new Date Owner {
                    // Casts OwnerObject to Date for this entry's own use.
                    get { return (Date)this.OwnerObject; }
                }

                public DateScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Date owner) : base(parent, context, owner) { }
            }
            /// <summary>
            /// Same exact-type test and trailing selector check as Decimal's Children&lt;Type&gt;.
            /// The check runs only if enumeration goes past any yielded element.
            /// </summary>
            public static IEnumerable<CollectionMetadata> Children<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return AbstractDatabaseType.MetadataCollectionMetadata;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        public sealed partial class DateTime : AbstractConstantDBType
                                             , BridaNia.Model.Types.IBasicType
        {          
            //Kind
            public sealed partial class Kind : AbstractConstantDBTypeKind<BasicTypes.DateTime.Kind> {
                public override string TagName {
                    get { return "BasicTypes.DateTime"; }
                }
                /// <summary>
                /// The display text contains a space, while the tag and boxing names are written
                /// without one.
                /// </summary>
                public override string DisplayName {
                    get { return "Date Time"; }
                }
                public override bool ExcludeFromAutoDoc {
                    get { return true; }
                }
                /// <summary>
                /// Loader and merge both build through the key constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new BasicTypes.DateTime(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new BasicTypes.DateTime(key);
                }
                /// <summary>
                /// Accepts only ESpace.Kind.Instance as parent, by reference, after the base check.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && System.Object.ReferenceEquals(parentKind, ESpace.Kind.Instance);
                }
                public override string BoxingStructureName {
                    get {
                        return "DateTime";
                    }
                }
                public override bool IsBasicType {
                    get { return true; }
                }
                public override bool IsSystemObject {
                    get { return true; }
                }
                public override bool DocSummary {
                    get { return true; }
                }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    // Maps this kind to the DBType_DateTime software unit class.
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.DBType_DateTime; }
                }

                /// <summary>
                /// Unique id first, then is-disabled, matching Decimal and Email.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    }
                }
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // No runtime properties for DateTime.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        // Single child collection, the database type's metadata collection.
                        yield return AbstractDatabaseType.MetadataCollectionMetadata;
                    }
                }
            }

            /*
            * Generic Scope's Cache
            */
            private class DateTimeScopeCache : AbstractConstantDBType.AbstractConstantDBTypeScopeCache {
                //Owner
                private new DateTime Owner {
                    // Narrows the stored owner field to DateTime; the cast matches the
                    // constructor's parameter type.
                    get { return (DateTime)this.owner; }
                }

                public DateTimeScopeCache(DateTime owner) : base(owner) {
                }
                /// <summary>
                /// Only forwards to the base, so no DateTime-specific scope entries are added.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            private class DateTimeScopeEntry : AbstractConstantDBType.AbstractConstantDBTypeScopeEntry {
                //Owner
                private new DateTime Owner {
                    // Casts OwnerObject to DateTime, as the other scope entries do for their
                    // types.
                    get { return (DateTime)this.OwnerObject; }
                }

                public DateTimeScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, DateTime owner) : base(parent, context, owner) {

                }
            }
            /// <summary>
            /// Yields the metadata collection only for exactly IIntermediateObject, then runs the
            /// selector check if enumeration continues.
            /// </summary>
            public static IEnumerable<CollectionMetadata> Children<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return AbstractDatabaseType.MetadataCollectionMetadata;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        public sealed partial class Email
        : AbstractConstantDBType
        , BridaNia.Model.Types.IBasicType
        {          
            //Kind
            public sealed class Kind : AbstractConstantDBTypeKind<BasicTypes.Email.Kind> {
                /// <summary>
                /// Tag string in the same form as the other three kinds.
                /// </summary>
                public override string TagName {
                    get { return "BasicTypes.Email"; }
                }
                public override string DisplayName {
                    get { return "Email"; }
                }
                public override bool ExcludeFromAutoDoc {
                    get { return true; }
                }
                /// <summary>
                /// Email objects are also created only from their ObjectKey, whether loaded or
                /// merged.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new BasicTypes.Email(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new BasicTypes.Email(key);
                }
                /// <summary>
                /// Same rule: the base check must pass and the parent must be the ESpace kind
                /// instance itself.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && System.Object.ReferenceEquals(parentKind, ESpace.Kind.Instance);
                }
                public override string BoxingStructureName {
                    get {
                        return "Email";
                    }
                }
                public override bool IsBasicType {
                    get { return true; }
                }
                public override bool IsSystemObject {
                    get { return true; }
                }
                public override bool DocSummary {
                    get { return true; }
                }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    // Maps this kind to the DBType_Email software unit class.
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.DBType_Email; }
                }

                /// <summary>
                /// Same two entries in the same order as the other kinds.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    }
                }
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // Email has no runtime properties; the sequence is empty.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        // Exactly one child collection, as for the other kinds.
                        yield return AbstractDatabaseType.MetadataCollectionMetadata;
                    }
                }
            }
            /*
            * Generic Scope's Cache
            */
            private class EmailScopeCache : AbstractConstantDBType.AbstractConstantDBTypeScopeCache {
                //Owner
                private new Email Owner {
                    // Narrows the stored owner field to Email; the constructor accepts only an
                    // Email.
                    get { return (Email)this.owner; }
                }

                public EmailScopeCache(Email owner) : base(owner) {}

                /// <summary>
                /// Forwards only, so this cache holds just the base cache's entries.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            private class EmailScopeEntry : AbstractConstantDBType.AbstractConstantDBTypeScopeEntry {
                //Owner
                private new Email Owner {
                    // Casts OwnerObject to Email; private, so it is visible only inside this
                    // entry.
                    get { return (Email)this.OwnerObject; }
                }

                public EmailScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Email owner) : base(parent, context, owner) { }
            }
        }
    }
}
