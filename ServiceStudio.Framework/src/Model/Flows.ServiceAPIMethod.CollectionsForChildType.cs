/*
 * Lists, for a child element type passed as the generic argument, which collections of a
 * ServiceAPIMethod can hold elements of that type, as a lazily produced sequence of collection
 * metadata. The type argument is compared for exact equality against a fixed chain of node,
 * variable, widget, query and interface types, and the first matching case yields its collections
 * in a set order and then ends the sequence. Six collections appear across the cases: nodes shown
 * in the eSpace tree, nodes not shown there, local variables, input parameters, output parameters
 * and the flow metadata collection. A type that matches no case yields nothing, and it is passed
 * to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector before the sequence ends.
 */
using JetBrains.Annotations;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Reference;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using ServiceStudio.Undo;
using BridaNia.Internal.Db;
using ServiceStudio.ExpressionParser;
using BridaNia.Model.Implementation;
using System.Collections.Immutable;
using System.Diagnostics;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI;
using ServiceStudio.UserSettings;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Events;

namespace ServiceStudio.Model
{
    public static partial class Flows {
        public sealed partial class ServiceAPIMethod : Flows.AbstractServiceAPIMethod, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.IAction, BridaNia.Model.Logic.IActionSignature, BridaNia.Model.Logic.IServiceAction, BridaNia.Model.Logic.IServiceActionSignature, BridaNia.Model.IShareable<BridaNia.Model.Logic.IServiceAction, BridaNia.Model.Logic.IServiceActionSignature>, BridaNia.Model.IShareable, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking {
            /// <summary>
            /// Inside this method the type parameter is named Type, so it hides System.Type, and
            /// typeof(Type) gives the type argument the caller supplied. Because the body uses
            /// yield, none of the checks run when the method is called; they run on the first
            /// MoveNext and again on each new enumeration. Matching is by exact type identity, not
            /// by assignability, so a subclass or an implementing class only matches if it has its
            /// own case. The DebuggerNonUserCode attribute makes the debugger treat this method as
            /// non-user code, so stepping passes over it.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // AbstractNode matches only when it is itself the argument. Concrete nodes such as
                // Nodes.If or Nodes.Start do not fall into this case, because each of them is
                // compared in its own case further down.
                if (typeof(Type) == typeof(AbstractNode)) {
                    // Here the shown-node collection comes first and the hidden-node collection
                    // second. Many later cases use the reverse order, and the sequence keeps
                    // whichever order a case lists. Swapping two lines therefore changes which
                    // collection an enumerating caller sees first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // yield break ends the sequence as soon as this case has produced its items.
                    // That stops control from reaching the fallback call at the end of the method,
                    // which runs only when no case matched.
                    yield break;
                }
                // AbstractQueryRecord yields the hidden-node collection before the shown-node
                // collection. SimpleQueryRecord does not match here; it has its own case with the
                // same two collections in the same order.
                if (typeof(Type) == typeof(AbstractQueryRecord)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Worked trace: GetCollectionsThatMayHaveChildrenOfType<AbstractVariable>() yields
                // five items, in this order: local variables, input parameters, output parameters,
                // shown nodes, hidden nodes. It is one of the cases that lists every collection
                // except the flow metadata collection.
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Widgets are only looked for in the shown-node collection, so this case yields a
                // single item. The same single answer is given for IWidget, ICompositeWidget and
                // the other widget interfaces below.
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Argument and Assignment each yield both node collections and none of the
                // variable or parameter collections. Argument lists the shown-node collection
                // first, while Assignment lists the hidden-node collection first.
                if (typeof(Type) == typeof(Argument)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assignment)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeReference)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeSort)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // DataSetOperations.AddSource, DataSource and Filter all give the same two-item
                // answer, with the hidden-node collection first.
                if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSource)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Filter)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // A preparation flow type yields only the shown-node collection. The sequence
                // therefore has exactly one element for this argument.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From here on several arguments are interface types. typeof on an interface is
                // compared the same way as on a class, so this case matches only when IAction
                // itself is the type argument, not a class that implements it.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IDestination yields both node collections with the hidden one first.
                // IObjectWithDestinationProperty below gives the same answer in the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IDownloadAndOpenTarget yields the two node collections with the shown one first.
                // The answer concerns children of that type inside this method's collections, and
                // does not depend on the fact that ServiceAPIMethod itself implements the
                // interface.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputOrOutputParameter yields four items: input parameters, output parameters,
                // shown nodes and hidden nodes. Local variables are left out. IParameter and
                // IReferenceableElement below give the same four items in the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputParameter drops the output-parameter collection, which leaves three items:
                // input parameters, shown nodes and hidden nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The consumer and provider interfaces for input parameters yield only the two
                // node collections, shown first. Neither case includes the parameter collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject is the only case that includes
                // AbstractFlow.MetadataCollectionMetadata. It yields all six collections, starting
                // with the metadata collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // INodeWithFlowInNameUsedInReference yields only the shown-node collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithCalculatedName yields the hidden-node collection before the
                // shown-node collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithChangeTracking yields five items, node collections first: shown
                // nodes, hidden nodes, local variables, input parameters, output parameters.
                // IObjectWithMetadata, IObjectWithPropertiesReferedByName,
                // IObjectWithWritableName, IReferedByName, ITreeElementWithTypeHierarchyRoot and
                // IWatchable give this same five-item answer in the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield break;
                }
                // IObjectWithDefaultValue yields four items: local variables, input parameters,
                // output parameters and shown nodes. Unlike the five-item cases, it leaves out the
                // hidden-node collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithLicensedCache yields only the two node collections, with the shown
                // one first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield break;
                }
                // IObjectWithTypeConversions yields the two node collections, shown first, and no
                // variable or parameter collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithTypeProperty yields the same five collections as the AbstractVariable
                // case but in a different order. It starts with the hidden-node collection,
                // continues with local variables, input parameters and output parameters, and ends
                // with the shown-node collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithWritableLabel yields the hidden-node collection first. The case for
                // IObjectWithWritableName that follows yields five items instead.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Both record widget interfaces yield only the shown-node collection, like the
                // other widget cases.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield break;
                }
                // IReferenceableElement yields the four-item parameter answer without local
                // variables. The answer is given for child elements of that interface type only.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IRefreshQueryTarget, ITestableObject and ITypeSuggestionsProvider each yield the
                // two node collections, shown first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ITableOperation yields the hidden-node collection first, the same as the
                // concrete query and node cases that follow.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JoinCondition and Links.Condition yield the two node collections, hidden first,
                // and no variable or parameter collections.
                if (typeof(Type) == typeof(JoinCondition)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Condition)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Content node types yield only the shown-node collection. This single-item answer
                // covers AbstractContentNode, AbstractSMSContentNode, AbstractWebContentNode and
                // AbstractWebInteractiveContentNode.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractDataSet and AbstractQuery yield shown nodes first. The concrete
                // Nodes.DataSet, Nodes.SimpleQuery and Nodes.AdvancedQuery cases list the
                // hidden-node collection first.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractExecuteAction and AbstractGoToDestinationNode each yield two items with
                // the hidden-node collection first. Their concrete node types are matched
                // separately, because matching is by exact type.
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Worked trace: for Nodes.Assign the sequence is the hidden-node collection, then
                // the shown-node collection, and then it ends, giving two items. Comment, DataSet,
                // End, ErrorHandler and the other concrete nodes down to Switch give the same
                // two-item answer.
                if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.End)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS yields only the shown-node collection, one item.
                // QueueInteractiveSMS in the next case yields two items, hidden first.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SimpleQueryRecord has its own case even though AbstractQueryRecord is handled
                // above, because a subclass never matches its base type's case here.
                if (typeof(Type) == typeof(SimpleQueryRecord)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractInputParameter yields input parameters and shown nodes, two items.
                // Unlike the IInputParameter case, it leaves out the hidden-node collection.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractOutputParameter yields only the output-parameter collection. It is the
                // one case whose single item is not a node collection.
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                    yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
                    yield break;
                }
                // The query parameter types, abstract and concrete, yield only the two node
                // collections, hidden first. None of them includes the flow's own input or output
                // parameter collections.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reached only when no case above matched the type argument. The unmatched type is
                // passed to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector during the
                // first MoveNext. If that call returns, the method ends without yielding, so the
                // caller sees an empty sequence.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
