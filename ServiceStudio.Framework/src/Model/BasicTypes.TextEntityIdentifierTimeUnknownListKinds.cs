/*
 * Defines three built-in basic types inside the static BasicTypes class: a text entity identifier,
 * a time type and a weakly typed list. Each type has a nested Kind that reports fixed metadata:
 * flags, the UniqueId and IsDisabled property pairs, an empty runtime property set and a single
 * metadata child collection. The Time and UnknownList kinds also build instances from an
 * ObjectKey, both on load and on merge, and accept only an ESpace kind as parent. Every type has a
 * private scope cache, which adds only its base entries, and a scope entry; the list's entry also
 * appends list runtime properties after its base children.
 */
using System;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Types;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class BasicTypes
    {
        #region BasicTypes.TextEntityIdentifier
        public sealed partial class TextEntityIdentifier : AbstractConstantDBType, IEntityReferenceType
        {
            #region TextEntityIdentifier Kind

            public sealed new partial class Kind : AbstractConstantDBTypeKind<Kind>
            {
                #region AbstractObjectKind Overrides

                public override bool IsSystemObject
                {
                    get { return true; }
                }

                public override bool DocSummary
                {
                    get { return true; }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.BasicType; }
                }

                /// <summary>
                /// A lazy iterator that yields exactly two pairs, UniqueId first and then
                /// IsDisabled, and runs again on each enumeration. Consumers see them in this yield
                /// order.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                    }
                }

                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it without
                /// a null check. This type exposes no runtime properties.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                /// <summary>
                /// Yields one child collection, the metadata collection; no other child kinds can
                /// be placed under this type.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return MetadataCollectionMetadata;
                    }
                }

                #endregion
            }
            #endregion

            #region TextEntityIdentifier Instance Scope Cache
            /// <summary>
            /// Scope cache for a TextEntityIdentifier. It contributes nothing beyond what the
            /// constant-DB-type base cache builds.
            /// </summary>
            private class TextEntityIdentifierScopeCache : AbstractConstantDBTypeScopeCache
            {
                /// <summary>
                /// Typed view of the base owner field. The cast is unchecked, so reading it throws
                /// InvalidCastException if owner holds any other object type.
                /// </summary>
                private TextEntityIdentifier Owner
                {
                    get { return (TextEntityIdentifier)owner; }
                }

                public TextEntityIdentifierScopeCache(TextEntityIdentifier owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Only delegates to the base, so the cache holds exactly the base entries.
                /// Type-specific entries would be added after this call.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            #endregion

            #region TextEntityIdentifierScopeEntry
            /// <summary>
            /// Scope entry for a TextEntityIdentifier. Its parent and context go straight to the
            /// base, and it adds no children of its own.
            /// </summary>
            private class TextEntityIdentifierScopeEntry : AbstractConstantDBTypeScopeEntry
            {
                private TextEntityIdentifier Owner
                {
                    // Cast of the base OwnerObject; it throws if the entry was built for another
                    // type.
                    get { return (TextEntityIdentifier)OwnerObject; }
                }

                public TextEntityIdentifierScopeEntry(ScopeEntry parent, AbstractObject context, TextEntityIdentifier owner)
                    : base(parent, context, owner)
                {
                }
            }
            #endregion
        }
        #endregion
        #region BasicTypes.Time
        #region Time
        public sealed partial class Time : AbstractConstantDBType 
        {
            #region Kind
            public new sealed partial class Kind : AbstractConstantDBTypeKind<Kind>
            {
                #region AbstractObjectKind Overrides
                /// <summary>
                /// Verbatim tag string for the Time type. It differs from the DisplayName, which
                /// has no namespace prefix.
                /// </summary>
                public override string TagName
                {
                    get { return @"BasicTypes.Time"; }
                }

                public override string DisplayName
                {
                    get { return "Time"; }
                }

                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }
                #endregion

                #region AbstractDatabaseTypeObjectKind Overrides
                /// <summary>
                /// Loading builds a new Time from the given key. Merging below does the same, so
                /// loaded and merged instances are built identically.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new Time(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new Time(key);
                }
                #endregion
                #region AbstractDatabaseTypeObjectKind Properties

                /// <summary>
                /// Both conditions must hold. If the base check fails, the kind comparison is
                /// skipped; if it passes, the parent must be the ESpace kind instance itself. For
                /// example, with an ESpace parent and a passing base check the result is true,
                /// while any other parent gives false even when the base allows it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return base.BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
                }

                /// <summary>
                /// The boxing structure name equals the display name for this type.
                /// </summary>
                public override string BoxingStructureName
                {
                    get { return "Time"; }
                }
                #endregion
                #region AbstractObjectKind Overrides

                /// <summary>
                /// Unlike the TextEntityIdentifier kind, this kind also overrides IsBasicType to
                /// report true.
                /// </summary>
                public override bool IsBasicType
                {
                    get { return true; }
                }
                public override bool IsSystemObject
                {
                    get { return true; }
                }

                public override bool DocSummary
                {
                    get { return true; }
                }
                
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.BasicType; }
                }

                /// <summary>
                /// Same two property pairs, in the same order, as the TextEntityIdentifier kind.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return MetadataCollectionMetadata;
                    }
                }
                #endregion
            }
            #endregion
            #region Time Instance Scope Cache
            /// <summary>
            /// Scope cache for Time. Like the other caches here, it adds only the base entries.
            /// </summary>
            private class TimeScopeCache : AbstractConstantDBTypeScopeCache
            {
                private Time Owner
                {
                    get { return (Time)owner; }
                }

                public TimeScopeCache(Time owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            #endregion

            #region TimeScopeEntry
            /// <summary>
            /// Scope entry for Time. It adds nothing to the base entry beyond the typed Owner
            /// accessor.
            /// </summary>
            private class TimeScopeEntry : AbstractConstantDBTypeScopeEntry
            {
                private Time Owner
                {
                    get { return (Time)OwnerObject; }
                }

                public TimeScopeEntry(ScopeEntry parent, AbstractObject context, Time owner)
                    : base(parent, context, owner)
                {
                }
            }
            #endregion
        }
        #endregion
        #endregion
        #region BasicTypes.UnknownList
        #region UnknownList
        public sealed partial class UnknownList : AbstractURLSerializableType, IRecordListType
        {
            #region Kind
            public new sealed partial class Kind : AbstractURLSerializableTypeKind<Kind>
            {
                #region AbstractObjectKind Overrides
                /// <summary>
                /// The tag keeps the UnknownList name, while the DisplayName shows this type simply
                /// as List.
                /// </summary>
                public override string TagName
                {
                    get { return "BasicTypes.UnknownList"; }
                }

                public override string DisplayName
                {
                    get { return "List"; }
                }
                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }

                #endregion

                #region AbstractDatabaseTypeObjectKind Overrides
                /// <summary>
                /// Loading and merging each build a fresh UnknownList from the key, mirroring the
                /// Time kind.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new UnknownList(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new UnknownList(key);
                }
                #endregion
                #region AbstractDatabaseTypeObjectKind Properties

                /// <summary>
                /// Same restriction as Time: the base check must pass and the parent must be the
                /// ESpace kind instance.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return base.BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
                }

                #endregion

                #region AbstractObjectKind Overrides

                public override bool IsBasicType
                {
                    get { return true; }
                }
                /// <summary>
                /// The only kind in this class that reports IsWeaklyTyped true.
                /// </summary>
                public override bool IsWeaklyTyped
                {
                    get { return true; }
                }
                public override bool IsSystemObject
                {
                    get { return true; }
                }

                /// <summary>
                /// Classed as RecordList, unlike the other two types, which report BasicType.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.RecordList; }
                }

                /// <summary>
                /// Lazy iterator with the same two property pairs as the other kinds, UniqueId then
                /// IsDisabled.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                    }
                }
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return MetadataCollectionMetadata;
                    }
                }
                #endregion
            }
            #endregion

            #region UnknownList Instance Scope Cache and Entry
            /// <summary>
            /// Scope cache for UnknownList, derived from the URL-serializable base rather than the
            /// constant-DB-type base, and adding only the base entries.
            /// </summary>
            private class UnknownListScopeCache : AbstractURLSerializableTypeScopeCache
            {
                private UnknownList Owner
                {
                    get { return (UnknownList)owner; }
                }

                public UnknownListScopeCache(UnknownList owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Also implements IListTypeScopeEntry, so code that handles list-type entries can
            /// recognise this entry.
            /// </summary>
            private class UnknownListScopeEntry : AbstractURLSerializableTypeScopeEntry, IListTypeScopeEntry
            {
                private UnknownList Owner
                {
                    get { return (UnknownList)OwnerObject; }
                }

                public UnknownListScopeEntry(ScopeEntry parent, AbstractObject context, UnknownList owner) : base(parent, context, owner) {}

                /// <summary>
                /// Base children come first, then the list runtime properties. Concat is lazy, so
                /// neither sequence is read until the result is enumerated, and each enumeration
                /// reads both again.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return System.Linq.Enumerable.Concat(base.GetChildren(), GetRuntimeProperties());
                }

                /// <summary>
                /// Passes the owning list, this entry as the parent and the base context field to
                /// ScopeUtils. The entries produced depend on that helper.
                /// </summary>
                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    return ScopeUtils.GetListRuntimeProperties(Owner, this, context);
                }

                #region IListTypeScopeEntry Members

                /// <summary>
                /// Explicit interface implementation that returns this entry, so callers holding
                /// only the list interface can get the ScopeEntry without a cast.
                /// </summary>
                ScopeEntry IListTypeScopeEntry.AsScopeEntry
                {
                    get { return this; }
                }

                #endregion
            }
            #endregion
        }
        #endregion
        #endregion
    }
}
