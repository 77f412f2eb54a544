/*
 * Maps a model type, given as the generic argument, to a fixed list of this custom service's
 * collections and returns their CollectionMetadata entries as a lazily evaluated sequence. The
 * method tests the type argument against a long chain of exact type comparisons. The first check
 * that matches yields its entries in a fixed order and then ends the sequence. Only seven
 * CollectionMetadata members are ever yielded, and a given type argument always produces the same
 * list in the same order. A type that matches no check yields nothing and is passed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector as the last step.
 */
namespace ServiceStudio.Model
{
    public partial class CustomService : AbstractObject, BridaNia.Model.Logic.Integrations.IIntegration, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.Logic.Integrations.IService, ServiceStudio.PluginAPI.Model.Integration.ICustomService, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.IModelObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// The generic parameter is named Type, so inside this body typeof(Type) means the caller's
        /// type argument, and System.Type would have to be written out in full. The body contains
        /// yield, so calling the method runs none of it; the comparisons start on the first
        /// MoveNext. A caller that never enumerates the result therefore never reaches the fallback
        /// call at the end. Because the override is sealed, it is the final implementation for any
        /// class deriving from CustomService. DebuggerNonUserCode lets the debugger step over the
        /// method when Just My Code is on.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType <Type>()
        {
            // Matching uses == on Type objects, so a branch fires only for that exact type. A
            // subclass of AbstractActionSignature that is not listed below gets no match here,
            // falls past every check and reaches the fallback. For AbstractActionSignature itself,
            // the sequence has a single element: the custom actions collection.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return CustomActionsCollectionMetadata;
                // Every matched branch ends with yield break. It stops the iterator before the
                // remaining comparisons and before the fallback call at the bottom, which is meant
                // to run only for unlisted types. Without it, a listed type would keep running
                // after its yields, fail every later check and reach that call as well.
                yield break;
            }
            // AbstractAttribute, like the record, structure, serializable and type abstractions
            // checked after it, maps only to the custom structures collection. None of them yields
            // action, flow or property collections.
            if (typeof(Type) == typeof(AbstractAttribute))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            // AbstractNamedRecord yields the same single entry as AbstractRecord further down.
            // Each is still its own entry, because exact matching never lets one type stand in for
            // another.
            if (typeof(Type) == typeof(AbstractNamedRecord))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            // AbstractNode yields the flow pair used by most branches. For example, enumerating
            // GetCollectionsThatMayHaveChildrenOfType<AbstractNode>() gives two elements,
            // CustomActionFlowsCollectionMetadata and then CustomCallbackFlowsCollectionMetadata,
            // and the yield break below ends it.
            if (typeof(Type) == typeof(AbstractNode))
            {
                yield return CustomActionFlowsCollectionMetadata;
                // In every branch of this method, CustomCallbackFlowsCollectionMetadata is yielded
                // exactly when CustomActionFlowsCollectionMetadata is, and always directly after
                // it.
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // AbstractQueryRecord maps to the flow pair, while AbstractRecord, a few checks below,
            // maps to structures. The two results are independent of each other.
            if (typeof(Type) == typeof(AbstractQueryRecord))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractRecord))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            // AbstractSerializableType and AbstractURLSerializableType have identical results but
            // separate entries. Every distinct type that should resolve to structures needs a
            // check of its own.
            if (typeof(Type) == typeof(AbstractSerializableType))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            // AbstractStructure and AbstractStructureAttribute (next check) both give the
            // structures collection alone. A subtype of either is not matched unless it has its
            // own entry.
            if (typeof(Type) == typeof(AbstractStructure))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractStructureAttribute))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            // AbstractType matches only when it is passed as itself. Passing a concrete subtype
            // does not reach this branch.
            if (typeof(Type) == typeof(AbstractType))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractURLSerializableType))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            // AbstractVariable puts the custom actions collection before the flow pair, so its
            // sequence has three elements. AbstractWidget, checked next, drops the actions entry
            // and yields only the pair.
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractWidget))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // Argument, Assignment, AttributeReference and AttributeSort, in that order of checks,
            // each yield only the action-flow and callback-flow pair.
            if (typeof(Type) == typeof(Argument))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Assignment))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AttributeReference))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AttributeSort))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // CustomProperty yields five collections, beginning with custom properties. The order
            // of yields differs between branches. ICustomObject, for example, puts structures
            // last. A caller that reads only the first element therefore gets a different
            // collection depending on the type argument.
            if (typeof(Type) == typeof(CustomProperty))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // DataSetOperations.AddSource and DataSource, checked next, both map to the flow pair
            // only.
            if (typeof(Type) == typeof(DataSetOperations.AddSource))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(DataSource))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // ExtendedProperty yields its own extended-properties collection first and then
            // actions and the flow pair: four elements in all, with no structures and no custom
            // properties.
            if (typeof(Type) == typeof(ExtendedProperty))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // Filter, and the Flows.AbstractCustomActionFlow and Flows.AbstractPreparationFlow
            // checks that follow, yield the action-flow and callback-flow pair and nothing else.
            if (typeof(Type) == typeof(Filter))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Flows.AbstractCustomActionFlow))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // An interface check such as this matches only when the interface itself is the type
            // argument. A class that implements IAction, passed directly, is compared as its own
            // type and never reaches this branch.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // ICompositeWidget, like the other widget interfaces below, yields only the flow pair.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // ICustomObject, IObjectWithChangeTracking, IObjectWithWritableName and IReferedByName
            // produce the same four collections in the same order: actions, the flow pair, then
            // structures.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            // IDataSource maps to structures only. The DataSource class checked earlier maps to
            // the flow pair instead, so the class and the interface give disjoint results.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // IDownloadAndOpenTarget yields four collections, putting structures before the flow
            // pair. ICustomObject yields the same four with structures last.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // IExecuteActionTarget and IGlobalExecuteActionTarget are the only interfaces here
            // whose result is the custom actions collection alone.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
            {
                yield return CustomActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget))
            {
                yield return CustomActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // IInputOrOutputParameter and IInputParameter, checked next, yield the same three
            // collections: actions, then the flow pair.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // IInputParametersConsumer yields only the flow pair. IInputParametersProvider,
            // checked next, adds the actions collection in front, so the two related interfaces
            // give different lists.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // IIntermediateObject has the widest result, all seven collections, and is the only
            // branch that yields MetadataCollectionMetadata. Asking about any other type never
            // returns the metadata collection.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // IObjectThatMayContainJavaScript starts with extended properties and then yields
            // actions and the flow pair. It has no structures and no custom properties.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            // IObjectWithDefaultValue yields the same four collections as ICustomObject but puts
            // structures first. The set is equal; only the order differs. IObjectWithTypeProperty,
            // below, repeats this exact order.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // IObjectWithLicensedCache, like IObjectWithDestinationProperty above, maps only to
            // the flow pair.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // IObjectWithMetadata yields six collections, ending with extended properties, but not
            // MetadataCollectionMetadata. IReferenceableElement, below, yields the same six in a
            // different order.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            // IObjectWithPropertiesReferedByName yields exactly the same five entries, in the same
            // order, as the CustomProperty class branch.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            // IParameter matches the IInputParameter result: actions followed by the flow pair.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // IRecordType is one of the interfaces whose result is structures alone, along with
            // IDataSource and ITopLevelReferenceableElement.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            // IReferenceableElement orders its six collections as properties, structures, extended
            // properties, actions and the flow pair.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // ITopLevelReferenceableElement yields only structures, far fewer than
            // IReferenceableElement. Exact matching ignores any relationship between the two
            // interfaces.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }
            // ITreeElementWithTypeHierarchyRoot and IWatchable, further down, each yield actions
            // and then the flow pair.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // JoinCondition, Links.Condition and every Nodes type checked below map only to the
            // action-flow and callback-flow pair.
            if (typeof(Type) == typeof(JoinCondition))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Links.Condition))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // Each abstract node base listed here matches only itself. It never covers its
            // subclasses, so a concrete node type needs its own check, as the concrete Nodes
            // entries below have.
            if (typeof(Type) == typeof(Nodes.AbstractContentNode))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractDataSet))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractQuery))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // AdvancedQuery and SimpleQuery (further down) each have their own entry, separate
            // from the Nodes.AbstractQuery check above, and all three give the flow pair.
            if (typeof(Type) == typeof(Nodes.AdvancedQuery))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.Assign))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.Comment))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.DataSet))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.End))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.ErrorHandler))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.ForEach))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.If))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.JSONDeserialize))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.JSONSerialize))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // RaiseError and ErrorHandler both yield only the flow pair, like the other flow node
            // types.
            if (typeof(Type) == typeof(Nodes.RaiseError))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.RecordListToExcel))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.SimpleQuery))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.Start))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.Switch))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // SimpleQueryRecord gives the same flow pair as AbstractQueryRecord.
            if (typeof(Type) == typeof(SimpleQueryRecord))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // Variables.AbstractInputParameter and Variables.AbstractOutputParameter each yield
            // three collections: actions, then the flow pair.
            if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // The query parameter types, AbstractQueryParameter here and AdvancedQueryParameter
            // and SimpleQueryParameter after it, yield only the flow pair, without the actions
            // collection that the input and output parameter types include.
            if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }
            // This line runs only when no check above matched, and the unmatched type is passed to
            // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. No element is yielded
            // after it, so if the call returns normally an unlisted type gives an empty sequence.
            // Any exception from the call surfaces from the enumerator's MoveNext, not from the
            // method call. For example, enumerating the result for string compares unequal to
            // every entry, arrives here, and ends with nothing yielded.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    }
}
