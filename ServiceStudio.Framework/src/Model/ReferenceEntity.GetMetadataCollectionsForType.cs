/*
 * Tells callers which child collections of a reference entity can hold elements of a given kind,
 * based on the type argument supplied at compile time. The method is a lazy iterator over a single
 * if/else chain: each branch compares the type argument to one type and yields one or more static
 * collection-metadata values. Matching is by exact type equality, so a subclass or implementing
 * type gets no results from its base type's branch. Types that no branch lists are passed to
 * CheckIfTypeIsInTypesForESpaceElementSelector, and the sequence then ends without yielding
 * anything.
 */
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {

    public sealed partial class ReferenceEntity : AbstractEntity, ITopLevelReferenceElement, ISignatureVisibleReferenceElement {

        /// <summary>
        /// Because it is declared static new, this method hides the base static method of the same
        /// signature; the call is resolved by the class named at the call site, not by an
        /// instance's runtime type. The generic parameter named Type shadows System.Type inside the
        /// body, so typeof(Type) is the type argument itself. As an iterator, the body runs only
        /// when the result is enumerated, so the fallback check at the end also runs only then.
        /// </summary>
        public static new IEnumerable<CollectionMetadata> GetMetadataCollectionsForType<Type>() {
            // Tests run from top to bottom and the first equal type ends the chain. A match needs
            // the exact type: for example, passing a concrete action class that implements IAction
            // does not reach the IAction branch below.
            if(typeof(Type) == typeof(AbstractActionSignature)) { 
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(AbstractAttribute)) { 
                yield return AttributesCollectionMetadata;
            } else if(typeof(Type) == typeof(AbstractConstantDBType)) { 
                // Database and type-system types, and the entity identifier type, all map to the
                // identifier-type collection, so a search for any of them covers that single
                // collection.
                yield return IdentifierTypeCollectionMetadata;
            } else if(typeof(Type) == typeof(AbstractDatabaseType)) { 
                yield return IdentifierTypeCollectionMetadata;
            } else if(typeof(Type) == typeof(AbstractElementActionSignature)) { 
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(AbstractEntityAttribute)) {
                yield return AttributesCollectionMetadata;
            } else if(typeof(Type) == typeof(AbstractEntityIndex)) {
                yield return EntityIndicesCollectionMetadata;
            } else if(typeof(Type) == typeof(AbstractEntityIndexAttribute)) {
                yield return EntityIndicesCollectionMetadata;
            } else if(typeof(Type) == typeof(AbstractNode)) { 
                // Flow nodes and query-related elements resolve to the view-data collection; that
                // collection is also what most Nodes.* and data-set branches further down yield.
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(AbstractSerializableType)) {
                yield return IdentifierTypeCollectionMetadata;
            } else if(typeof(Type) == typeof(AbstractType)) { 
                yield return IdentifierTypeCollectionMetadata;
            } else if(typeof(Type) == typeof(AbstractURLSerializableType)) {
                yield return IdentifierTypeCollectionMetadata;
            } else if(typeof(Type) == typeof(AbstractVariable)) { 
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(AttributeReference)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(AttributeSort)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(DataSetOperations.AddSource)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(DataSource)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(EntityIdentifierType)) { 
                yield return IdentifierTypeCollectionMetadata;
            } else if(typeof(Type) == typeof(Filter)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(IAction)) {
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IDataSourceAttribute)) { 
                yield return AttributesCollectionMetadata;
            } else if(typeof(Type) == typeof(IDestination)) {
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(IDownloadAndOpenTarget)) {
                // When a branch yields several collections, callers receive them in the order
                // written. Here view data comes before entity actions, which matters to a caller
                // that stops early, for example with First().
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IGlobalExecuteActionTarget)) {
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IExecuteScriptActionTarget)) {
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IExecuteActionTarget)) {
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IInputOrOutputParameter)) { 
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IInputParameter)) { 
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IInputParametersProvider)) {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IIntermediateObject)) {
                // IIntermediateObject yields the most collections of any branch: six. It is also
                // one of just two branches, with IReferenceElement, that yield the sample-record
                // collection. Enumerating GetMetadataCollectionsForType<IIntermediateObject>()
                // gives view data, entity actions, identifier type, indices, sample records and
                // static records, in that order.
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            } else if(typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithCalculatedName)) {
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithChangeTracking)) { 
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithDefaultValue)) {
                yield return AttributesCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithDestinationProperty)) {
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithLicensedCache)) {
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { 
                yield return ViewDataCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithTypeProperty)) { 
                yield return AttributesCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithWritableName)) { 
                // Named, writable elements can appear in five collections. Identifier type and
                // sample records are left out of this list, unlike the IIntermediateObject branch.
                yield return ViewDataCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IParameter)) { 
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IReferedByName)) {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            } else if(typeof(Type) == typeof(IReferenceableElement)) {
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(IReferenceElement)) {
                // The reference-element branch covers only the structural collections (attributes,
                // indices, sample and static records). It yields neither view data nor entity
                // actions.
                yield return AttributesCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            } else if(typeof(Type) == typeof(IRefreshQueryTarget)) {
               yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(ISignatureVisibleReferenceElement)) {
                yield return AttributesCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            } else if(typeof(Type) == typeof(ITableOperation)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(ITestableObject)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(ITypeSuggestionsProvider)) {
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(IUserVisibleReferenceElement)) { 
                yield return AttributesCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            } else if(typeof(Type) == typeof(IWatchable)) { 
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(JoinCondition)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(Nodes.AbstractContentNode)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(Nodes.AbstractDataSet)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(Nodes.AbstractQuery)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(Nodes.AbstractWebContentNode)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) { 
                yield return ViewDataCollectionMetadata;
            } else if(typeof(Type) == typeof(ReferenceEntityAttribute)) { 
                yield return AttributesCollectionMetadata;
            } else if(typeof(Type) == typeof(ReferenceEntityIndex)) {
                yield return EntityIndicesCollectionMetadata;
            } else if(typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                yield return EntityActionsCollectionMetadata;
            } else if(typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                yield return EntityActionsCollectionMetadata;
            } else {
                // Fallback for every type the chain does not list: the type is handed to the
                // selector check, and no metadata is yielded afterwards. For example,
                // GetMetadataCollectionsForType<string>() runs this check when enumerated and
                // yields an empty sequence, unless the check itself throws.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

    }
}
