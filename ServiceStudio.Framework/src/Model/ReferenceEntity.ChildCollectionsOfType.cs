/*
 * Holds the four child collections a reference entity owns, merges the order of its attributes,
 * and answers which child collections may contain objects of a given model type. Each property
 * setter records an undo change through Operations before it stores the new value, and skips both
 * steps when the value is unchanged. The two type queries map a generic type, by exact equality,
 * to collection metadata. The direct query lists fewer types, and for each type it does list, it
 * returns a subset of the collections the other query returns.
 */
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.Model.Implementation;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceEntity : AbstractEntity,
        ITopLevelReferenceElement,
        ISignatureVisibleReferenceElement,
        IReferer
    {
        /// <summary>
        /// Ordered sequence of attribute children; MergeSequencesOrder reorders this collection and
        /// not the others.
        /// </summary>
        public ISSSequence<ReferenceEntityAttribute> Attributes
        {
            get
            {
                return _attributes;
            }
            private set
            {
                // The undo record is created before the field is written, so a read through the
                // getter at that moment still sees the old value; assigning the same instance
                // records nothing.
                if (_attributes != value)
                {
                    Operations.CreateChangeField<ReferenceEntity, ISSSequence<ReferenceEntityAttribute>>(this, _attributesGetter, _attributesSetter);
                    _attributes = value;
                }
            }
        }

        /// <summary>
        /// Index children, replaced only through the private setter, with the same
        /// record-then-assign steps as Attributes.
        /// </summary>
        public ISSCollection<ReferenceEntityIndex> EntityIndices
        {
            get
            {
                return _entityIndices;
            }
            private set
            {
                if (_entityIndices != value)
                {
                    Operations.CreateChangeField<ReferenceEntity, ISSCollection<ReferenceEntityIndex>>(this, _entityIndicesGetter, _entityIndicesSetter);
                    _entityIndices = value;
                }
            }
        }

        /// <summary>
        /// Held as one object, unlike the other three; TryGetChildCollection wraps it as a sequence
        /// when its collection index is requested.
        /// </summary>
        public ReferenceSampleRecord SampleRecord
        {
            get
            {
                return _sampleRecord;
            }
            private set
            {
                if (_sampleRecord != value)
                {
                    Operations.CreateChangeField<ReferenceEntity, ReferenceSampleRecord>(this, _sampleRecordGetter, _sampleRecordSetter);
                    _sampleRecord = value;
                }
            }
        }

        /// <summary>
        /// Static record children, replaced with the same unchanged-value check and undo record as
        /// the other setters.
        /// </summary>
        public ISSCollection<ReferenceStaticRecord> StaticRecords
        {
            get
            {
                return _staticRecords;
            }
            private set
            {
                if (_staticRecords != value)
                {
                    Operations.CreateChangeField<ReferenceEntity, ISSCollection<ReferenceStaticRecord>>(this, _staticRecordsGetter, _staticRecordsSetter);
                    _staticRecords = value;
                }
            }
        }

        /// <summary>
        /// Runs the base merge first, then aligns only the attribute order with the matched foreign
        /// entity; entity indices and static records are not reordered here.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // The cast throws an InvalidCastException if the matched foreign object is not a
            // ReferenceEntity, so merge matching must pair this entity with another reference
            // entity.
            ReferenceEntity foreignReferenceEntity = (ReferenceEntity)Match.ForeignObject;
            // Nothing is reordered when the match marks the attributes collection to be skipped,
            // or when this entity has no attribute sequence.
            if (!Match.SkipProperty(CollectionIndex.Attributes) && Attributes != null)
            {
                // MergeOrderWith reports whether anything moved, and listeners get a ChildMoved
                // update only in that case, so an order that already matches raises no
                // notification.
                if (Attributes.MergeOrderWith(foreignReferenceEntity.Attributes))
                    OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        /// <summary>
        /// Maps the generic parameter Type, which is not System.Type here, to the collections that
        /// may hold such objects, using exact typeof equality, so a subtype not named below matches
        /// no branch. Because this is an iterator, no check runs until the result is enumerated.
        /// DebuggerNonUserCode makes the debugger step over it by default.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Each branch yields its collections and ends the sequence, and the types compared are
            // distinct, so at most one branch applies per call.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            // Both attribute base types resolve to the attributes collection, as do
            // IDataSourceAttribute and ReferenceEntityAttribute below.
            if (typeof(Type) == typeof(AbstractAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            // The database, serializable and plain type bases, and EntityIdentifierType, all
            // resolve to the identifier type collection alone.
            if (typeof(Type) == typeof(AbstractConstantDBType))
            {
                yield return IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractDatabaseType))
            {
                yield return IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractEntityAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractEntityIndex))
            {
                yield return EntityIndicesCollectionMetadata;
                yield break;
            }
            // Unlike AbstractEntityIndex, AbstractEntityIndexAttribute appears only in this query;
            // the direct query yields nothing for it.
            if (typeof(Type) == typeof(AbstractEntityIndexAttribute))
            {
                yield return EntityIndicesCollectionMetadata;
                yield break;
            }
            // AbstractNode, and each Nodes type further down, resolves to the view data collection
            // only.
            if (typeof(Type) == typeof(AbstractNode))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractSerializableType))
            {
                yield return IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractType))
            {
                yield return IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractURLSerializableType))
            {
                yield return IdentifierTypeCollectionMetadata;
                yield break;
            }
            // AbstractVariable, IParameter, IInputParameter, IInputOrOutputParameter and the two
            // Variables parameter types resolve to entity actions here and have no branch in the
            // direct query.
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            // AttributeReference, AttributeSort, AddSource, DataSource, Filter and JoinCondition
            // each yield view data here, but none has a branch in the direct query. For example,
            // the direct query with Filter yields nothing and ends in the fallback check.
            if (typeof(Type) == typeof(AttributeReference))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AttributeSort))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(DataSetOperations.AddSource))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(DataSource))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(EntityIdentifierType))
            {
                yield return IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Filter))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            // IAction and the three action target interfaces below resolve to entity actions only,
            // identically in both queries.
            if (typeof(Type) == typeof(IAction))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDataSourceAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDestination))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            // A type reachable through more than one collection yields several entries in the
            // listed order; IDownloadAndOpenTarget yields view data and then entity actions.
            if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IExecuteScriptActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParameter))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            // IIntermediateObject yields six of the seven collections, all but attributes, and is
            // one of only two types here that reach the sample record collection, the other being
            // IReferenceElement.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithCalculatedName))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            // This query gives view data and entity actions, but the direct query gives view data
            // only. IObjectWithDefaultValue, IObjectWithTypeProperty,
            // IObjectWithPropertiesReferedByName, IObjectWithWritableName,
            // ITreeElementWithTypeHierarchyRoot and IWatchable likewise lose entity actions there.
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDestinationProperty))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithLicensedCache))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            // IObjectWithMetadata yields the same three collections in both queries.
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ViewDataCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            // IObjectWithWritableName covers five collections here, leaving out the sample record
            // and identifier type collections.
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return ViewDataCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IParameter))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            // Yields five collections in an order unlike ChildCollections, leaving out entity
            // indices and the sample record, and matches the direct query exactly.
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            // IReferenceableElement resolves to entity actions here and has no branch in the
            // direct query.
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            // IReferenceElement names the four collections this class stores itself and serves
            // from TryGetChildCollection, with the same result in both queries.
            if (typeof(Type) == typeof(IReferenceElement))
            {
                yield return AttributesCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IRefreshQueryTarget))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            // ISignatureVisibleReferenceElement, which this class implements, and
            // IUserVisibleReferenceElement yield the same three collections, without the sample
            // record.
            if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
            {
                yield return AttributesCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            // ITableOperation appears only in this query, resolving to view data.
            if (typeof(Type) == typeof(ITableOperation))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITestableObject))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITypeSuggestionsProvider))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IUserVisibleReferenceElement))
            {
                yield return AttributesCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWatchable))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(JoinCondition))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractContentNode))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractDataSet))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractQuery))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            // The concrete child types stored here map to their own collection,
            // ReferenceEntityAttribute to attributes and ReferenceEntityIndex to entity indices,
            // in both queries.
            if (typeof(Type) == typeof(ReferenceEntityAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ReferenceEntityIndex))
            {
                yield return EntityIndicesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            // This runs only when no branch matched, and only once the caller enumerates this far;
            // it receives the runtime Type object and the sequence stays empty.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Uses the same exact-type mapping restricted to objects held directly. Every type listed
        /// here also appears in GetCollectionsThatMayHaveChildrenOfType, with a collection set
        /// equal to or larger than the one returned here, so a type added to one query needs
        /// checking against the other.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // As in the other query, the first matching branch ends the sequence.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractConstantDBType))
            {
                yield return IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractDatabaseType))
            {
                yield return IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractEntityAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractEntityIndex))
            {
                yield return EntityIndicesCollectionMetadata;
                yield break;
            }
            // AbstractNode and the seven Nodes types below yield view data only, matching the
            // other query.
            if (typeof(Type) == typeof(AbstractNode))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractSerializableType))
            {
                yield return IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractType))
            {
                yield return IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractURLSerializableType))
            {
                yield return IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(EntityIdentifierType))
            {
                yield return IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IAction))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDataSourceAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDestination))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IExecuteScriptActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            // IInputParametersProvider keeps both view data and entity actions, the same as in the
            // other query.
            if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            // Narrower than the other query: view data only, without entity actions.
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            // Attributes only here, against attributes and entity actions in the other query;
            // IObjectWithTypeProperty below follows the same pattern.
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDestinationProperty))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithLicensedCache))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
                yield break;
            }
            // View data and attributes, with the entity actions entry of the other query left out.
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ViewDataCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            // Four collections, the other query's five without entity actions.
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return ViewDataCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            // The same four collections as the other query, and the only branch in this query that
            // reaches the sample record.
            if (typeof(Type) == typeof(IReferenceElement))
            {
                yield return AttributesCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IRefreshQueryTarget))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
            {
                yield return AttributesCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITestableObject))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            // ITreeElementWithTypeHierarchyRoot and IWatchable below keep only view data here.
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITypeSuggestionsProvider))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IUserVisibleReferenceElement))
            {
                yield return AttributesCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWatchable))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractContentNode))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractDataSet))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractQuery))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
            {
                yield return ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ReferenceEntityAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ReferenceEntityIndex))
            {
                yield return EntityIndicesCollectionMetadata;
                yield break;
            }
            // Types with no branch here include those the other query lists and this one omits,
            // such as Filter, IParameter and IIntermediateObject; for these the sequence is empty
            // and only this check runs.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    }
}
