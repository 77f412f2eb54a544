/*
 * Describes the child collections a reference entity exposes, checks whether a child kind may be
 * inserted, and looks up the live collection by index. Attributes, entity indices, the sample
 * record and static records are handled here, and every other collection index is passed to the
 * base class.
 */
using System.Collections.Generic;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceEntity
    {
        /// <summary>
        /// Yields seven metadata entries lazily in this fixed order, so reordering these lines
        /// changes the order in which anything enumerating the children visits them.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return AttributesCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
            }
        }

        /// <summary>
        /// A child fits only when its kind is the exact singleton kind for that collection and that
        /// kind also allows itself in this entity; for example, the ReferenceEntityIndex kind
        /// offered for Attributes fails at the first comparison.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Attributes:
                    return ReferenceEntityAttribute.Kind.Instance == childKind && childKind.IsAllowedIn(this);
                case CollectionIndex.EntityIndices:
                    return ReferenceEntityIndex.Kind.Instance == childKind && childKind.IsAllowedIn(this);
                case CollectionIndex.SampleRecord:
                    return ReferenceSampleRecord.Kind.Instance == childKind && childKind.IsAllowedIn(this);
                case CollectionIndex.StaticRecords:
                    return ReferenceStaticRecord.Kind.Instance == childKind && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Returns the backing fields for the four collections held here, so an unset field comes
        /// back as null; skipUnloadedObjects reaches only the base call.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Attributes:
                   return _attributes;
                case CollectionIndex.EntityIndices:
                   return _entityIndices;
                case CollectionIndex.SampleRecord:
                   // The sample record is a single object, so it is wrapped as a sequence to fit
                   // the collection return type.
                   return _sampleRecord.ToSSSequence();
                case CollectionIndex.StaticRecords:
                   return _staticRecords;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }
    }
}
