/*
 * Returns, for a model type given as the generic argument, the custom client's collection metadata
 * entries listed against that type, as a lazily built sequence. One static iterator tests the
 * argument against a long chain of exact type matches and yields the entries of the branch that
 * matches. Seven distinct metadata members appear across the branches, and a matching branch
 * yields between one and seven of them with no repeats. A type that no branch names yields nothing
 * and is passed to a check in the base class instead. No instance state is read, so callers need
 * no client object, and repeated calls with the same argument give the same entries in the same
 * order.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public partial class CustomClient 
        : AbstractObject
        , BridaNia.Model.Logic.Integrations.IIntegration
        , BridaNia.Model.IObject
        , BridaNia.Model.IObjectSignature
        , BridaNia.Model.Logic.Integrations.IClient
        , ServiceStudio.PluginAPI.Model.Integration.ICustomClient
        , ServiceStudio.PluginAPI.Model.ICustomObjectWithExtendedProperties
        , ServiceStudio.PluginAPI.Model.ICustomObject
        , ServiceStudio.PluginAPI.Model.IModelObjectWithName
        , ServiceStudio.PluginAPI.DragDrop.IDraggableType
        , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget
        , ServiceStudio.PluginAPI.Model.IModelObjectWithDescription
        , ServiceStudio.Model.Interfaces.IObjectWithChangeTracking
        , ServiceStudio.Model.Interfaces.IObject
        , ServiceStudio.Undo.ITrackableObject
        , ServiceStudio.Serialization.ISSSerializable
        , ServiceStudio.WeakReferences.IObjectWithIdentifier
        , ServiceStudio.Serialization.IXmlSerializable
        , ServiceStudio.Commands.ICommandTarget
        , ServiceStudio.Import.IImportTarget
        , ServiceStudio.CopyPaste.IPasteTarget
        , ServiceStudio.DragDrop.IDropTarget
        , ServiceStudio.DragDrop.IDraggableObject
        , ServiceStudio.Model.Interfaces.ICustomObject
        , ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties
        , ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon
        , ServiceStudio.Model.Interfaces.IObjectWithDescription
        , ServiceStudio.Model.Interfaces.IObjectWithWritableName
        , ServiceStudio.Model.Interfaces.IObjectWithEntities
        , ServiceStudio.Model.Interfaces.IObjectWithModelFolder
        , ServiceStudio.Model.Interfaces.IReferer
    {

        #region Collection metadata by referenced type

        // The generic parameter is named Type, so inside this method typeof(Type) is the runtime
        // type of the argument, not System.Type itself. Because the body uses yield return, the
        // compiler turns it into an iterator: calling the method runs none of the tests, and the
        // chain runs from the top on each fresh enumeration. The order of yields differs between
        // branches, for example Actions then Entities for AbstractActionSignature but Entities
        // then Actions for IWatchable. Callers that need a particular collection should search the
        // sequence rather than rely on its position.
        public static IEnumerable<CollectionMetadata> GetReferencingCollectionsMetadata<Type>()
        {
            // Each test compares for exact equality, so a derived class or an implementing type
            // does not match its parent's branch. A class deriving from AbstractEntity that is not
            // named here skips the AbstractEntity branch and reaches the final else. An interface
            // branch matches only when the interface itself is the type argument. The first test
            // that matches ends the chain. To support a new type, a branch must be added somewhere
            // before the final else.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                // Yields two entries, actions before entities. The IExecuteActionTarget and
                // IGlobalExecuteActionTarget branches yield the same pair in the same order.
                yield return CustomActionsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractAttribute))
            {
                // Yields structures then entities. The same pair, in the same order, is yielded
                // for AbstractNamedRecord, AbstractRecord, AbstractSerializableType, AbstractType,
                // AbstractURLSerializableType, IDataSource, IRecordType and
                // ITopLevelReferenceableElement.
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractConstantDBType))
            {
                // This branch and the six after it, from AbstractDatabaseType through
                // AbstractEntityIndexAttribute, each yield only the entities entry.
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractDatabaseType))
            {
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntity))
            {
                // Worked case: enumerating GetReferencingCollectionsMetadata<AbstractEntity>()
                // produces exactly one element, CustomEntitiesCollectionMetadata, so Count() on
                // the result is 1.
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntityAttribute))
            {
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntityIndex))
            {
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntityIndexAttribute))
            {
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractNamedRecord))
            {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractNode))
            {
                // Yields entities then callback flows. Matching is exact, so a concrete node such
                // as Nodes.Assign does not inherit this pair. Its own branch further down yields
                // only the callback flows entry.
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractQueryRecord))
            {
                // Only callback flows, although AbstractRecord below yields structures and
                // entities. Each record-like type gets its own set here, and no set is shared
                // between them through a common base.
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractRecord))
            {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractReferenceableEntity))
            {
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractSerializableType))
            {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractStructure))
            {
                // AbstractStructure and AbstractStructureAttribute yield only the structures
                // entry, the mirror of the entity types above that yield only entities.
                yield return CustomStructuresCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractStructureAttribute))
            {
                yield return CustomStructuresCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractType))
            {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractURLSerializableType))
            {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractVariable))
            {
                // Yields three entries in the order actions, callback flows, entities. The same
                // triple in the same order comes from IAction, IInputOrOutputParameter,
                // IInputParameter, IInputParametersProvider, IParameter, and the input and output
                // parameter branches near the end.
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractWidget))
            {
                // Widget types yield only callback flows. The same holds for the widget interfaces
                // further down, such as ICompositeWidget, IIfWidget and IWidget.
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Argument))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Assignment))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AttributeReference))
            {
                // AttributeReference, AttributeSort, DataSetOperations.AddSource, DataSource,
                // Filter, JoinCondition and the abstract node and dataset types in the Nodes
                // namespace all yield the entities-then-callback-flows pair.
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AttributeSort))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(CustomEntityAttribute))
            {
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(CustomProperty))
            {
                // One of five branches that include the custom properties entry; the others are
                // IIntermediateObject, IObjectWithMetadata, IObjectWithPropertiesReferedByName and
                // IReferenceableElement. This branch yields five entries in the same order as
                // IObjectWithPropertiesReferedByName.
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(DataSetOperations.AddSource))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(DataSource))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(EntityIdentifierType))
            {
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ExtendedProperty))
            {
                // One of five branches that include the extended properties entry. It yields the
                // same three entries in the same order as IObjectThatMayContainJavaScript:
                // extended properties, actions, callback flows.
                yield return ExtendedPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Filter))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Flows.AbstractCustomActionFlow))
            {
                // Both flow types in the Flows namespace yield only the callback flows entry.
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
            {
                // Yields actions, callback flows, structures, entities. IObjectWithChangeTracking,
                // IObjectWithWritableName and IReferedByName yield the same four in the same
                // order. CustomClient itself implements the first three of these interfaces.
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource))
            {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSourceAttribute))
            {
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
            {
                // The same four entries as ICustomObject but in a different order, with callback
                // flows last. IObjectWithDefaultValue and IObjectWithTypeProperty use yet another
                // order: structures, entities, actions, callback flows.
                yield return CustomActionsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget))
            {
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                // The largest branch, with seven entries: every distinct metadata member used in
                // this method, each yielded once. It is the only branch that yields
                // MetadataCollectionMetadata.
                yield return CustomPropertiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
            {
                // Callback flows come before entities here, the reverse of the
                // entities-then-callback-flows pair used by most two-entry branches.
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithInheritedIsMultitenant))
            {
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                // Six entries, all except MetadataCollectionMetadata. The IObjectWithMetadata
                // argument therefore does not yield that entry, even though IIntermediateObject
                // does.
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType))
            {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
            {
                // The same six entries as IObjectWithMetadata, in another order: properties,
                // structures, entities, extended properties, actions, callback flows.
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement))
            {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                // ITreeElementWithTypeHierarchyRoot and IWatchable both yield entities, actions,
                // callback flows in that order. The parameter-like branches yield the same three
                // with actions first.
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(JoinCondition))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Links.Condition))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractQuery))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
            {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
            {
                // This branch and every concrete Nodes branch after it, through Nodes.Switch,
                // yield only the callback flows entry. So do SimpleQueryRecord and
                // Links.Condition.
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.Assign))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.Comment))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.DataSet))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.End))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.ErrorHandler))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.ForEach))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.If))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.JSONSerialize))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.RaiseError))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.SimpleQuery))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.Start))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.Switch))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(SimpleQueryRecord))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                // Input and output parameters yield actions, callback flows, entities. The three
                // query parameter branches below yield only callback flows.
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
            {
                yield return CustomCallbackFlowsCollectionMetadata;
            }
            else
            {
                // Reached only when no branch above matches exactly, and nothing is yielded, so
                // the result is an empty sequence when this call returns normally. The call
                // receives the runtime type of the argument. Because it sits inside an iterator,
                // it runs only when the sequence is enumerated, not when the method is called. Any
                // exception it raises therefore surfaces from the first MoveNext or foreach step.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        #endregion // Collection metadata by referenced type
    }
}
