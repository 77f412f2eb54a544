/*
 * Maps a model type, given as the generic argument, to a sequence of CollectionMetadata values
 * reported for a Process. The one static iterator compares typeof(Type) against a fixed chain of
 * exact type tests, and the first branch that matches yields its values in the order written. Some
 * values resolve to members reachable from Process without qualification, and others are read from
 * AbstractFlow. A type that matches no branch is passed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and the sequence then ends with
 * nothing yielded. No state is kept between calls, and every enumeration reruns the chain from the
 * top.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model {
    public static partial class Flows {

        public sealed partial class Process
            : AbstractFlowWithScope,
            BridaNia.Model.Processes.IProcess,
            ServiceStudio.Model.API.V1.ITriggerOwner
        {
            #region Collections metadata

            /// <summary>
            /// As an iterator, this method runs none of its body when it is called. The chain is
            /// tested only when the caller starts enumerating, and again on each new enumeration of
            /// the same result. Inside the method, Type is the generic parameter and not
            /// System.Type, so typeof(Type) is whatever type argument the caller supplied. There is
            /// no constraint on it, so any type compiles, value types included. A type argument
            /// that is not listed falls through to the final else.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataThatMayContain<Type>() {
                // Each test compares Type objects for equality, not assignability. A derived class
                // or an implementing class therefore gets only its own branch, never the branch of
                // a listed base type or interface. For example, <AbstractNode> yields four values,
                // while <Nodes.If> yields the two from its own branch. Because the tests are
                // chained with else-if, at most one branch runs, and if a type were listed twice
                // only the earlier branch would be reached.
                if (typeof(Type) == typeof(AbstractActionSignature)) {
                    // AbstractActionSignature yields three values: the actions, entities and
                    // shown-nodes collections, in that order. AbstractElementActionSignature,
                    // IExecuteActionTarget and IGlobalExecuteActionTarget yield the same three in
                    // the same order.
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractActivityElementAction)) {
                    // AbstractActivityElementAction yields only the AbstractFlow shown-nodes
                    // collection and no collection owned by Process.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractAttribute)) {
                    // AbstractAttribute, AbstractConstantDBType, AbstractDatabaseType and several
                    // later record and type bases each yield only the process entities collection.
                    // The near-identical branches cannot be merged into one base-type test,
                    // because matching is exact.
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractConstantDBType)) {
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractDatabaseType)) {
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractElementActionSignature)) {
                    // AbstractElementActionSignature needs its own branch even though it yields
                    // the same three values as AbstractActionSignature. Under exact matching it
                    // would otherwise reach the final else.
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractEntity)) {
                    // AbstractEntity and the entity attribute and index branches that follow each
                    // yield the entities collection alone.
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractEntityAttribute)) {
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractEntityIndex)) {
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractEntityIndexAttribute)) {
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractNamedRecord)) {
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractNode)) {
                    // AbstractNode yields four values: both AbstractFlow node collections, shown
                    // and not shown, plus entities and callbacks. Most concrete node types further
                    // down yield fewer. Nodes.Comment yields three, and Nodes.Outcome yields one.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractProcessAction)) {
                    // AbstractProcessAction is the only branch whose single value is the actions
                    // collection.
                    yield return ProcessActionsCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractQueryRecord)) {
                    // AbstractQueryRecord yields the shown-nodes and callbacks pair.
                    // SimpleQueryRecord, near the end, yields the same pair in the same order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractRecord)) {
                    // AbstractRecord, AbstractReferenceableEntity and the serializable and type
                    // bases after it each yield only the entities collection.
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractReferenceableEntity)) {
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractSerializableType)) {
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractType)) {
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractURLSerializableType)) {
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractVariable)) {
                    // AbstractVariable yields six values. These are every value that appears in
                    // this method except the not-shown nodes collection and
                    // AbstractFlow.MetadataCollectionMetadata. IInputOrOutputParameter,
                    // IParameter, IObjectWithDefaultValue, IObjectWithTypeProperty and
                    // ITreeElementWithTypeHierarchyRoot yield the same six values, in differing
                    // orders.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractWidget)) {
                    // AbstractWidget yields shown nodes and callbacks. IWidget and the composite,
                    // HTML element, if and inline expression widget interfaces yield the same two.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Argument)) {
                    // Argument yields three values: shown nodes, not-shown nodes and callbacks.
                    // IInputParametersConsumer, IObjectWithTypeConversions and
                    // IObjectWithWritableLabel yield the same three in this order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Assignment)) {
                    // Assignment yields two values: shown nodes and callbacks.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(AttributeReference)) {
                    // AttributeReference yields three values: entities, shown nodes and callbacks.
                    // AttributeSort, DataSetOperations.AddSource, DataSource, Filter,
                    // JoinCondition, the query and data set node bases, and several target and
                    // provider interfaces repeat this triple in the same order.
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(AttributeSort)) {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(DataSource)) {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(EntityAttribute)) {
                    // EntityAttribute yields only entities, matching AbstractEntityAttribute. The
                    // separate branch is still needed, because matching is exact.
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(EntityIdentifierType)) {
                    // EntityIdentifierType yields only the entities collection.
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(Filter)) {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Flows.AbstractActivityAction)) {
                    // Because this method is nested inside Flows, the Flows. prefix on these
                    // branches names the same nested types that the unprefixed form would.
                    // AbstractActivityAction yields only shown nodes.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Flows.AbstractActivityCallback)) {
                    // AbstractActivityCallback likewise yields only the shown-nodes collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                    // AbstractPreparationFlow yields two values: shown nodes and callbacks.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Flows.AbstractProcessCallback)) {
                    // AbstractProcessCallback is the only branch that yields the callbacks
                    // collection and nothing else.
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Flows.OnSkip)) {
                    // OnSkip yields only the shown-nodes collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                    // The interface branches match only when the type argument is the interface
                    // itself, not a class that implements it. IAction yields four values:
                    // callbacks, actions, entities and shown nodes.
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    // ICompositeWidget yields the same shown-nodes and callbacks pair as the other
                    // widget branches.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)) {
                    // IDataSource and IDataSourceAttribute each yield only the entities
                    // collection.
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSourceAttribute)) {
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    // IDestination yields four values, beginning with the not-shown nodes
                    // collection. IObjectWithDestinationProperty and
                    // Nodes.AbstractGoToDestinationNode yield the same four in the same order.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    // IDownloadAndOpenTarget yields five values: both node collections, actions,
                    // entities and callbacks. IInputParametersProvider yields the same five in the
                    // same order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget)) {
                    // IExecuteActionTarget yields actions, entities and shown nodes. It has no
                    // callbacks value, whereas Nodes.AbstractExecuteAction yields shown nodes and
                    // callbacks.
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget)) {
                    // IExecuteScriptActionTarget yields only entities, unlike the two execute
                    // action target interfaces around it, which yield three values each.
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget)) {
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    // IHtmlElementWidget, IIfWidget and IInlineExpressionWidget each yield shown
                    // nodes followed by callbacks.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                    // IInputOrOutputParameter yields both the input and output parameter
                    // collections, followed by four more values, for six in total.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    // IInputParameter yields five values. It has the input parameters collection
                    // but not the output one. Variables.AbstractInputParameter yields the same
                    // five in the same order.
                    yield return InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    // IInputParametersConsumer yields three values: the two node collections and
                    // callbacks. IInputParametersProvider, next, adds actions and entities to
                    // these for five.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    // IIntermediateObject yields eight values, the most of any branch. It is the
                    // only branch that yields AbstractFlow.MetadataCollectionMetadata.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) {
                    // IIntermediateObjectWithCommands yields only shown nodes, which is far fewer
                    // than the eight values of IIntermediateObject.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    // INodeWithFlowInNameUsedInReference yields shown nodes, entities and
                    // callbacks, in that order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithPermissions)) {
                    // INodeWithPermissions yields only the shown-nodes collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    // IObjectWithCalculatedName yields four values: both node collections,
                    // callbacks and entities. It has no parameters and no actions.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    // IObjectWithChangeTracking yields seven values, which is every value in this
                    // method except AbstractFlow.MetadataCollectionMetadata. IObjectWithMetadata,
                    // IObjectWithPropertiesReferedByName, IObjectWithWritableName, IReferedByName,
                    // IReferenceableElement and IWatchable yield the same seven values, each in
                    // its own order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    // IObjectWithDefaultValue yields six values and leaves out the not-shown nodes
                    // collection. IObjectWithTypeProperty and ITreeElementWithTypeHierarchyRoot
                    // match it value for value and in order.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    // IObjectWithDestinationProperty yields the same four values, in the same
                    // order, as IDestination.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithInheritedIsMultitenant)) {
                    // IObjectWithInheritedIsMultitenant yields only entities.
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    // IObjectWithLicensedCache yields entities, shown nodes and callbacks.
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    // IObjectWithMetadata yields seven values, and
                    // AbstractFlow.MetadataCollectionMetadata is not among them. That value comes
                    // only from the IIntermediateObject branch.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    // IObjectWithPropertiesReferedByName yields the same seven values as
                    // IObjectWithChangeTracking, with actions last.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    // IObjectWithTypeConversions yields the two node collections and callbacks. It
                    // yields no parameter, action or entity collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    // IObjectWithTypeProperty yields the same six values, in the same order, as
                    // IObjectWithDefaultValue.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    // IObjectWithWritableLabel yields three values. IObjectWithWritableName, next,
                    // yields seven, adding parameters, entities and actions.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    // IParameter yields the same six values as IInputOrOutputParameter, in the
                    // same order.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                    // IRecordCompositeWidget and IRecordListCompositeWidget each yield shown nodes
                    // and callbacks.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)) {
                    // IRecordType yields only entities.
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    // IReferedByName yields seven values, with actions placed before entities and
                    // callbacks.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    // IReferenceableElement yields seven values. Here the not-shown nodes
                    // collection comes after the parameter and entity collections instead of
                    // second.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    // IRefreshQueryTarget, ITableOperation, ITestableObject and
                    // ITypeSuggestionsProvider each yield the entities, shown nodes and callbacks
                    // triple.
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement)) {
                    // ITopLevelReferenceableElement yields two values: shown nodes and entities.
                    // It yields no callbacks.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    // ITreeElementWithTypeHierarchyRoot yields the same six values, in the same
                    // order, as IObjectWithDefaultValue.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    // IWatchable yields seven values, in the same order as
                    // IObjectWithWritableName.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    // IWidget yields shown nodes and callbacks. The abstract widget base class has
                    // its own branch with the same pair.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(JoinCondition)) {
                    // JoinCondition yields the entities, shown nodes and callbacks triple.
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Links.Condition)) {
                    // Links.Condition yields shown nodes and callbacks, while Links.Named yields
                    // only shown nodes.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Links.Named)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    // Nodes.AbstractContentNode yields shown nodes, entities and callbacks. The
                    // SMS, web and web interactive content node bases repeat this order, which
                    // puts shown nodes before entities.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    // Nodes.AbstractDataSet and Nodes.AbstractQuery yield entities first, then
                    // shown nodes and callbacks. The concrete Nodes.DataSet, SimpleQuery and
                    // AdvancedQuery branches yield only shown nodes and callbacks.
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    // Nodes.AbstractExecuteAction yields shown nodes and callbacks.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    // Nodes.AbstractGoToDestinationNode yields the same four values, in the same
                    // order, as IDestination.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    // Most of the concrete Nodes branches from here on yield shown nodes and
                    // callbacks. This includes Assign, DataSet, End, ErrorHandler, ForEach, If,
                    // Switch, the JSON and Excel nodes, and the queued SMS nodes.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Comment)) {
                    // Nodes.Comment yields the not-shown nodes collection in addition to the usual
                    // pair, and it yields that collection first, for three values.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.End)) {
                    // Nodes.End, like the other concrete nodes around it, yields no entities, even
                    // though some of their abstract bases above do.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.If)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Outcome)) {
                    // Nodes.Outcome yields only shown nodes, with no callbacks.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(ProcessNodes.AbstractNamedProcessActivity)) {
                    // The two ProcessNodes activity bases yield both node collections and no
                    // collection owned by Process.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ProcessNodes.AbstractProcessActivity)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ProcessNodes.ConditionalStart)) {
                    // ProcessNodes.ConditionalStart, HumanActivity and WaitActivity each yield
                    // only shown nodes.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ProcessNodes.HumanActivity)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ProcessNodes.Start)) {
                    // ProcessNodes.Start yields only the not-shown nodes collection. Nodes.Start
                    // is a different type with the same short name, and it yields shown nodes and
                    // callbacks.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ProcessNodes.WaitActivity)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(SimpleQueryRecord)) {
                    // SimpleQueryRecord yields the same pair, in the same order, as
                    // AbstractQueryRecord.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    // Variables.AbstractInputParameter yields five values, including callbacks.
                    yield return InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                    // Variables.AbstractOutputParameter yields four values. It has the output
                    // parameters collection but no callbacks, unlike its input counterpart.
                    yield return OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                    // The query parameter branches, abstract, advanced and simple, each yield
                    // shown nodes and callbacks.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.ActivityOutput)) {
                    // Variables.ActivityOutput yields only shown nodes.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.ProcessInput)) {
                    // Variables.ProcessInput yields only the input parameters collection. It
                    // yields no node or callback collection.
                    yield return InputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.SyntheticInputParameter)) {
                    // Variables.SyntheticInputParameter yields shown nodes and actions, but not
                    // the input parameters collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                } else {
                    // This branch is reached by every type argument with no exact match above,
                    // including subclasses and implementers of listed types. Like the rest of the
                    // body, it runs only once enumeration begins. If the call returns normally,
                    // the iterator finishes without yielding anything, so the caller sees an empty
                    // sequence.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            #endregion
        }
    }
}
