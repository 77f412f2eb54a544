/*
 * Declares three basic types for the model, LongIntegerEntityIdentifier, LongInteger and Object,
 * each as a sealed class with a nested Kind descriptor and a pair of scope helper classes. Each
 * Kind supplies the metadata the framework reads about its type: a set of boolean flags, a
 * SoftwareUnitClass value, a two-item property list, an empty runtime property list and one child
 * collection. Its two factory overrides build the same concrete class from an ObjectKey, one when
 * loading and one when merging. Its placement rule accepts only the ESpace kind as a parent. The
 * scope cache and scope entry classes only forward to their base classes.
 */
using System;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using C5;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model {

public static partial class BasicTypes {
#pragma warning disable 0612, 0618
#region BasicTypes namespace implementation
    #region Type.LongIntegerIdentifier

    #region LongIntegerIdentifier implementation and main descriptors
    public sealed partial class LongIntegerEntityIdentifier : AbstractConstantDBType, ServiceStudio.Model.Interfaces.IEntityReferenceType {
        public sealed partial class Kind: AbstractConstantDBTypeKind<Kind> {
            public override string TagName { 
                get {
                    return "BasicTypes.LongIntegerEntityIdentifier";
                } 
            }
            public override string DisplayName { 
                get {
                    return "Long Integer Identifier";
                } 
            }
            public override bool ExcludeFromAutoDoc {
                get {
                    return true;
                }
            }
            /// <summary>
            /// The loader and merge factories both build this class from the key they are given, so
            /// an object read from storage and one produced by a merge are the same concrete type.
            /// </summary>
            override protected AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new LongIntegerEntityIdentifier(key);
            }
            override protected AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new LongIntegerEntityIdentifier(key);
            }
            /// <summary>
            /// Both conditions must hold: the base rule, and reference identity with the ESpace
            /// Kind instance. The casts to object make == compare references, so a user-defined
            /// equality operator is not used. For example, a parent kind that passes
            /// BaseIsAllowedInKind but is not that exact ESpace instance still returns false.
            /// </summary>
            override public bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && (object) parentKind == (object) ServiceStudio.Model.AbstractObjectKind<ESpace.Kind>.Instance;
            }
            override public bool IsBasicType { 
                get { 
                    return true;
                } 
            }
            /// <summary>
            /// Of the three kinds here, only this one overrides IsWeaklyTyped.
            /// </summary>
            override public bool IsWeaklyTyped { 
                get { 
                    return true;
                } 
            }
            override public bool IsSystemObject { 
                get { 
                    return true;
                } 
            }
            override public bool DocSummary { 
                get { 
                    return true;
                } 
            }
            override public SoftwareUnitClass SoftwareUnitClass {
                get {
                    return SoftwareUnitClass.LongIntegerEntityIdentifier;
                }
            }
            /// <summary>
            /// An iterator that yields UniqueId first, then IsDisabled, and rebuilds both pairs on
            /// every enumeration. Each descriptor is cast to PropertyDescriptor so that Pair.Create
            /// infers the base descriptor type. Without the cast the inferred generic type would be
            /// the concrete descriptor type, which would not match the declared element type.
            /// </summary>
            override public System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            { 
                get { 
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                }
            }
            /// <summary>
            /// No runtime properties are exposed. Enumerable.Empty returns a cached empty sequence,
            /// so callers can enumerate it without a null check.
            /// </summary>
            override public System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties { 
                get { 
                    return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                } 
            }
            /// <summary>
            /// Exactly one child collection is declared, the metadata collection taken from
            /// AbstractDatabaseType.
            /// </summary>
            override public System.Collections.Generic.IEnumerable<CollectionMetadata> Children { 
                get { 
                    yield return AbstractDatabaseType.MetadataCollectionMetadata;
                }
            }
        }

        /// <summary>
        /// AddEntries only calls the base implementation, so this type contributes no scope entries
        /// beyond those of AbstractConstantDBTypeScopeCache.
        /// </summary>
        class LongIntegerEntityIdentifierScopeCache : AbstractConstantDBTypeScopeCache {

            public LongIntegerEntityIdentifierScopeCache(LongIntegerEntityIdentifier owner) : base(owner) { }

            /// <summary>
            /// Casts the base owner field back to the concrete type. The constructor only accepts a
            /// LongIntegerEntityIdentifier, so the cast matches what was stored.
            /// </summary>
            private LongIntegerEntityIdentifier Owner { get { return (LongIntegerEntityIdentifier) owner; } }

            protected override void AddEntries() {
                base.AddEntries();
            }

        }

        /// <summary>
        /// Passes parent, context and owner to the base entry unchanged. Owner reads OwnerObject
        /// back as the concrete type.
        /// </summary>
        private class LongIntegerEntityIdentifierScopeEntry : AbstractConstantDBTypeScopeEntry {

            private LongIntegerEntityIdentifier Owner { get { return (LongIntegerEntityIdentifier) OwnerObject; } }

            public LongIntegerEntityIdentifierScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, LongIntegerEntityIdentifier owner) : base(parent, context, owner) { }

        }
    }
    #endregion
    #endregion

    #region Type.LongInteger
    #region LongInteger implementation and main descriptors
    public sealed partial class LongInteger : AbstractConstantDBType {

        public sealed partial class Kind: AbstractConstantDBTypeKind<Kind> {
            override public bool ExcludeFromAutoDoc {
                get {
                    return true;
                }
            }
            /// <summary>
            /// As with the other kinds, the load and merge factories build the same class from the
            /// given key.
            /// </summary>
            override protected AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new LongInteger(key);
            }
            override protected AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new LongInteger(key);
            }
            /// <summary>
            /// Allowed only directly under the exact ESpace Kind instance. The casts to object
            /// force a reference comparison.
            /// </summary>
            override public bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && (object) parentKind == (object) ServiceStudio.Model.AbstractObjectKind<ESpace.Kind>.Instance;
            }
            override public string BoxingStructureName { 
                get {
                    return "LongInteger"; //This name refers to the partial class name
                } 
            }
            override public bool IsBasicType { 
                get { 
                    return true;
                } 
            }
            override public bool IsSystemObject { 
                get { 
                    return true;
                } 
            }
            override public bool DocSummary { 
                get { 
                    return true;
                } 
            }
            override public SoftwareUnitClass SoftwareUnitClass {
                get {
                    return SoftwareUnitClass.LongInteger;
                }
            }
            /// <summary>
            /// The same two property pairs, in the same order and with the same cast to the base
            /// descriptor type, as LongIntegerEntityIdentifier.Kind.
            /// </summary>
            override public System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            { 
                get { 
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                }
            }
            override public System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties { 
                get { 
                    return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                } 
            }
            /// <summary>
            /// A single child collection, taken from AbstractDatabaseType, as for the identifier
            /// type.
            /// </summary>
            override public System.Collections.Generic.IEnumerable<CollectionMetadata> Children { 
                get { 
                    yield return AbstractDatabaseType.MetadataCollectionMetadata;
                }
            }
        }

        /// <summary>
        /// Adds no entries beyond those of AbstractConstantDBTypeScopeCache.
        /// </summary>
        private class LongIntegerScopeCache : AbstractConstantDBTypeScopeCache {

            public LongIntegerScopeCache(LongInteger owner) : base(owner) { }

            private LongInteger Owner { get { return (LongInteger) owner; } }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Forwards its arguments to AbstractConstantDBTypeScopeEntry. Owner casts OwnerObject back
        /// to LongInteger.
        /// </summary>
        private class LongIntegerScopeEntry: AbstractConstantDBTypeScopeEntry {

            private LongInteger Owner { get { return (LongInteger) OwnerObject; } }

            public LongIntegerScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, LongInteger owner): base(parent, context, owner) { }
        }
    }
    #endregion
    #endregion

    #region Type.Object
#region Object implementation and main descriptors
    public sealed partial class Object: AbstractType {

        #region Metamodel constructor

        public sealed partial class Kind: AbstractTypeKind<Kind> {
            override public string TagName { 
                get {
                    return "BasicTypes.Object";
                } 
            }
            override public string DisplayName { 
                get {
                    return "Object";
                } 
            }
            override public bool ExcludeFromAutoDoc {
                get {
                    return true;
                }
            }
            override protected AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new Object(key);
            }
            override protected AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new Object(key);
            }
            /// <summary>
            /// Like the other two kinds, accepted only under the exact ESpace Kind instance,
            /// checked by reference identity.
            /// </summary>
            override public bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && (object) parentKind == (object) ServiceStudio.Model.AbstractObjectKind<ESpace.Kind>.Instance;
            }
            /// <summary>
            /// The boxing structure name matches the class name, following the same pattern as
            /// LongInteger.
            /// </summary>
            override public string BoxingStructureName { 
                get {
                    return "Object";
                } 
            }
            override public bool IsBasicType { 
                get { 
                    return true;
                } 
            }
            override public bool IsSystemObject { 
                get { 
                    return true;
                } 
            }
            override public bool DocSummary { 
                get { 
                    return true;
                } 
            }
            override public SoftwareUnitClass SoftwareUnitClass {
                get {
                    return SoftwareUnitClass.Object;
                }
            }
            /// <summary>
            /// The same UniqueId and IsDisabled pairs as the other kinds, cast to
            /// PropertyDescriptor so the inferred pair type matches the declared element type.
            /// </summary>
            override public System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            { 
                get {
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                }
            }
            override public System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties { 
                get { 
                    return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                } 
            }
            /// <summary>
            /// Unlike the two database types, the child collection metadata is named through Object
            /// instead of AbstractDatabaseType.
            /// </summary>
            override public System.Collections.Generic.IEnumerable<CollectionMetadata> Children { 
                get {
                    yield return Object.MetadataCollectionMetadata;
                }
            }
        }
#endregion Metamodel constructor

        /// <summary>
        /// AddEntries only delegates to AbstractTypeScopeCache, so no additional scope entries are
        /// added for Object.
        /// </summary>
        private class ObjectScopeCache : AbstractTypeScopeCache {

            public ObjectScopeCache(Object owner) : base(owner) { }

            private Object Owner { get { return (Object) owner; } }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Forwards parent, context and owner to AbstractTypeScopeEntry. Owner recovers the
        /// concrete Object from OwnerObject.
        /// </summary>
        private class ObjectScopeEntry : AbstractTypeScopeEntry {

            private Object Owner { get { return (Object) OwnerObject; } }

            public ObjectScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Object owner) : base(parent, context, owner) { }
        }

    } // class Object
    #endregion
    #endregion
#endregion BasicTypes namespace implementation
}
}
