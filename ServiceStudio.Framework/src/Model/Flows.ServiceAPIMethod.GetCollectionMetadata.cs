/*
 * Maps an element type, given as the type argument, to a sequence of collection metadata entries
 * of a service API method, in an order fixed for each type. GetCollectionMetadata is a lazy
 * iterator that compares typeof(Type) against a chain of exact types. Each matching branch yields
 * some of six shared entries: the two node collections and the metadata collection from
 * AbstractFlow, the local variables from AbstractStandaloneActionFlow, and the input and output
 * parameters from AbstractServiceAPIMethod. A type with no branch yields nothing and is handed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector instead. No state is kept between
 * calls, so each enumeration walks the chain afresh.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Model {
    public static partial class Flows {
        #region Flows
        public sealed partial class ServiceAPIMethod : Flows.AbstractServiceAPIMethod, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.IAction, BridaNia.Model.Logic.IActionSignature, BridaNia.Model.Logic.IServiceAction, BridaNia.Model.Logic.IServiceActionSignature, BridaNia.Model.IShareable<BridaNia.Model.Logic.IServiceAction, BridaNia.Model.Logic.IServiceActionSignature>, BridaNia.Model.IShareable, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking {

            #region Collection Metadata

            /// <summary>
            /// The type parameter is named Type, so inside this method typeof(Type) is the caller's
            /// type argument and not System.Type. Matching uses exact equality of Type objects, not
            /// assignability. A subclass or implementer with no branch of its own does not fall
            /// into its base type's branch; it reaches the final else. Because this is an iterator,
            /// none of the body runs until the result is enumerated, and it runs again for every
            /// enumeration. The yielded entries are the same static members each time, so callers
            /// share them.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionMetadata<Type>() {
                if (typeof(Type) == typeof(AbstractNode)) {
                    // For AbstractNode the sequence has two entries: the shown node collection
                    // first, then the not-shown one.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractQueryRecord)) {
                    // AbstractQueryRecord gets the same two entries as AbstractNode but in the
                    // reverse order. The order of the yields is the order the caller receives, so
                    // a caller that takes only the first element gets the not-shown collection
                    // here and the shown one for AbstractNode.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractVariable)) {
                    // AbstractVariable gets five entries: local variables, input parameters,
                    // output parameters, then both node collections. Every collection except the
                    // metadata collection is covered.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractWidget)) {
                    // AbstractWidget gets a single entry, the shown node collection. Several
                    // widget and content types below have this same one-entry shape.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Argument)) {
                    // Argument gets the shown-first order, matching AbstractNode rather than the
                    // not-shown-first order used by Assignment and most node types further down.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Assignment)) {
                    // From here on, many node and query types yield the not-shown collection
                    // before the shown one, the reverse of AbstractNode.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(AttributeReference)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(AttributeSort)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(DataSource)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Filter)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                    // The preparation flow type gets only the shown node collection. Since
                    // matching is exact, a concrete preparation flow class with no branch of its
                    // own ends in the final else rather than here.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                    // The match is against the interface type itself.
                    // GetCollectionMetadata<IAction>() hits this branch, but a concrete class that
                    // implements IAction and has no branch of its own does not.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                    // IInputOrOutputParameter lists both parameter collections before the node
                    // collections, for four entries. The IInputParameter branch below keeps the
                    // same order but leaves out the output parameters.
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    // Three entries: input parameters, shown nodes, not-shown nodes.
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    // This is the only branch that yields AbstractFlow.MetadataCollectionMetadata.
                    // It yields all six entries, so GetCollectionMetadata<IIntermediateObject>()
                    // produces the longest sequence, six items, with the metadata collection
                    // first.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    // The five entries here are the same set as for AbstractVariable, but the node
                    // collections come first and the three variable collections come after them.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    // IObjectWithDefaultValue gets four entries. The not-shown node collection is
                    // absent, unlike the five-entry branches around it.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    // Two entries, not-shown first, the same as the neighbouring interfaces that
                    // use the reverse node order.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // IObjectWithMetadata gets the same five entries in the same order as
                    // IObjectWithChangeTracking. It does not get the metadata collection, which
                    // only the IIntermediateObject branch yields.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    // IObjectWithTypeProperty gets all five entries except metadata. It starts
                    // with the not-shown nodes and ends with the shown nodes, with the three
                    // variable collections between them.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    // ServiceAPIMethod itself implements IObjectWithWritableName. Asking for this
                    // interface type gives five entries: both node collections, then local
                    // variables, input parameters and output parameters.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    // IParameter uses the same four entries and order as IInputOrOutputParameter:
                    // both parameter collections, then both node collections.
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    // IReferedByName shares the five-entry, nodes-first order with
                    // IObjectWithPropertiesReferedByName above.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    // ServiceAPIMethod also implements IReferenceableElement. This branch yields
                    // four entries and no local variables, in contrast to IReferedByName, which
                    // includes them.
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    // ITestableObject gets only the two node collections, shown first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    // Five entries in the nodes-first order, the same as IWatchable below.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    // IWidget gets a single entry, the shown node collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(JoinCondition)) {
                    // JoinCondition and Links.Condition both use the not-shown-first pair.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Links.Condition)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    // The content node base types here each yield only the shown node collection,
                    // while the data set and query bases below yield both collections.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    // AbstractQuery yields shown first, while AdvancedQuery and SimpleQuery put
                    // not-shown first. Because matching is exact,
                    // GetCollectionMetadata<SimpleQuery>() uses its own branch and never this one.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.End)) {
                    // End gets the not-shown-first pair, and so do Start and the other flow node
                    // types in this run.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.If)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    // QueueBulkSMS gets only the shown node collection, while QueueInteractiveSMS
                    // just below yields both node collections.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(SimpleQueryRecord)) {
                    // SimpleQueryRecord repeats the AbstractQueryRecord order, not-shown first. It
                    // needs its own branch because the base type's branch is not matched for it.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    // AbstractInputParameter gets two entries: input parameters, then shown nodes.
                    // It differs from the IInputParameter interface branch, which also yields the
                    // not-shown collection.
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                    // AbstractOutputParameter yields exactly one entry, the output parameters. It
                    // is the only one-entry branch whose entry is not the shown node collection.
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                    // The query parameter types yield only the two node collections, not-shown
                    // first. None of this method's parameter collections appear for them.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else {
                    // This is reached for any type without a branch of its own. Nothing is
                    // yielded, so if the call returns, the enumeration ends empty. The call runs
                    // only when the caller first advances the enumerator, not when
                    // GetCollectionMetadata is invoked. For a type to yield entries, it needs an
                    // explicit branch above, because matching does not follow inheritance.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            #endregion
        }
        #endregion
	}
}
