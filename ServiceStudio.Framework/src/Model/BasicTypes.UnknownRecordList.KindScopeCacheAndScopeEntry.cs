/*
 * Describes the weakly typed system record list type through a nested Kind that mirrors the record
 * kind. It sets the list's tag and display names, limits it to an ESpace parent, builds instances
 * from a key on load and on merge, and declares two stored properties and one metadata collection.
 * It builds on the plain serializable base rather than the URL-serializable one. Its scope entry
 * also acts as a list entry. That entry adds the list runtime properties, which ScopeUtils works
 * out from the owner, the entry and the context, after the base children.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model;

public static partial class BasicTypes
{
    public sealed partial class UnknownRecordList : AbstractSerializableType, IRecordListType, ISignatureVisibleReferenceElement
    {
        public sealed partial class Kind : AbstractSerializableTypeKind<Kind>
        {
            /// <summary>
            /// Persisted tag, kept apart from the "Record List" display name.
            /// </summary>
            public override string TagName
            {
                get { return "BasicTypes.UnknownRecordList"; }
            }

            public override string DisplayName
            {
                get
                {
                    return "Record List";
                }
            }

            public override bool ExcludeFromAutoDoc
            {
                get
                {
                    return true;
                }
            }

            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new UnknownRecordList(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new UnknownRecordList(key);
            }

            /// <summary>
            /// Same rule as the record kind: the base check must pass and the parent must be
            /// exactly the ESpace kind instance.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) &&
                       parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
            }

            public override bool IsBasicType
            {
                get
                {
                    return true;
                }
            }

            public override bool IsWeaklyTyped
            {
                get
                {
                    return true;
                }
            }

            public override bool IsSystemObject
            {
                get
                {
                    return true;
                }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return SoftwareUnitClass.EDeveloperCustomTypeUnknownRecordList;
                }
            }

            /// <summary>
            /// Unique id and disabled flag only, in the same order as the record kind, so both
            /// unknown types share one property layout.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                }
            }

            /// <summary>
            /// Empty at the kind level. List members such as runtime properties come from the scope
            /// entry's children instead.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }
        }

        /// <summary>
        /// The cast is sound because the constructor takes an UnknownRecordList. AddEntries only
        /// defers to the base.
        /// </summary>
        private class UnknownRecordListScopeCache : AbstractSerializableTypeScopeCache
        {
            private UnknownRecordList Owner
            {
                get {return (UnknownRecordList) owner;}
            }

            public UnknownRecordListScopeCache(UnknownRecordList owner) : base(owner)
            {

            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Implements IListTypeScopeEntry so code expecting a list entry can treat this one like
        /// any other list type.
        /// </summary>
        private class UnknownRecordListScopeEntry : AbstractSerializableTypeScopeEntry, IListTypeScopeEntry
        {
            private UnknownRecordList Owner
            {
                get { return (UnknownRecordList) OwnerObject; }
            }

            public UnknownRecordListScopeEntry(ScopeEntry parent, AbstractObject context, UnknownRecordList owner) : base(parent, context, owner)
            {
            }

            /// <summary>
            /// The interface view returns this same instance, so a list-entry caller gets the entry
            /// itself and no wrapper.
            /// </summary>
            ScopeEntry IListTypeScopeEntry.AsScopeEntry { get { return this; } }

            /// <summary>
            /// Base children come first, then the runtime properties. Concat is lazy, so the
            /// runtime properties are fetched only when the sequence is enumerated.
            /// </summary>
            protected override IEnumerable<ScopeEntry> GetChildren()
            {
                return base.GetChildren().Concat(GetRuntimeProperties());
            }

            /// <summary>
            /// Passes the owning list, this entry as parent and the current context to ScopeUtils.
            /// The result depends on all three values.
            /// </summary>
            private IEnumerable<ScopeEntry> GetRuntimeProperties()
            {
                return ScopeUtils.GetListRuntimeProperties(Owner, this, context);
            }
        }
    }
}
