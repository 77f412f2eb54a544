/*
 * Reports which child collections of a web flow can hold objects of a given type, so that a search
 * for children of that type knows where to look. The single method is a generic iterator that
 * compares the type argument for exact equality against a long fixed list of classes and
 * interfaces. On the first match it yields between one and four collection metadata values and
 * stops. Four metadata values appear across the branches: the nodes shown in the eSpace tree, the
 * nodes not shown there, the flow exception handler collection and the metadata collection. A type
 * that matches no branch goes through a shared check on AbstractObject and gives an empty
 * sequence, without falling back to the base class answer.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using ServiceStudio.Model.Interfaces;

using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Communication.Identity;
using BridaNia.MetaModel;

using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static global::ServiceStudio.Model.DataSetOperations;
using ServiceStudio.DragDrop;

using NRNodes = ServiceStudio.Model.NRNodes;
using NREvents = ServiceStudio.Model.NREvents;
using NRWebWidgets = ServiceStudio.Model.NRWebWidgets;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        #region WebFlow

        public sealed partial class WebFlow : AbstractScreenFlow, IFlow, IFlowSignature, IObjectSignature, global::BridaNia.Model.IObject, IUIFlow, IUIFlowSignature, IShareable<IUIFlow, IUIFlowSignature>, IShareable, IMobileFlow, IMobileFlowSignature, IShareable<IMobileFlow, IMobileFlowSignature>, ServiceStudio.Model.Interfaces.IPassiveTopLevelReferenceableElement, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IWebFlow, ServiceStudio.Model.Interfaces.IScreenFlow, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.IWebFlow
        {
            // Because the body uses yield, nothing runs when the method is called; the comparisons
            // run only once the returned sequence is enumerated, and each new enumeration starts
            // again from the top. Inside this method the name Type is the generic type argument,
            // not System.Type, so typeof(Type) is the runtime type the caller asked about.
            // Matching uses exact equality and never assignability: a derived class without its
            // own branch falls through to the final check even when its base class is listed. The
            // attribute makes the debugger treat this as non-user code, so Just My Code stepping
            // passes over it.
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Action signatures are looked for only among the nodes shown in the eSpace tree.
                // The yield break ends the sequence so that no later branch can add more
                // collections, and every branch below follows the same pattern.
                if (typeof(Type) == typeof(AbstractActionSignature))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractNode may live in the shown nodes, the hidden nodes and the exception
                // handler collection, and they are yielded in that order. Enumerating
                // GetCollectionsThatMayHaveChildrenOfType<AbstractNode>() therefore gives exactly
                // three items. A concrete node such as Nodes.Start does not match here, because
                // the test is exact equality; it has its own branch further down that gives only
                // two collections.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Many branches from here on yield the same pair of collections in one of two
                // orders, exception handler first or shown nodes first. The pair decides which
                // collections a search visits. The order only matters to a caller that stops after
                // the first item it gets.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Abstract style sheets are looked for only in the shown nodes collection; the
                // exception handler and hidden node collections are never offered for this type.
                if (typeof(Type) == typeof(AbstractStyleSheet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables may sit under the exception handler collection or under the shown
                // nodes, but never under the hidden nodes, so a search for AbstractVariable skips
                // the hidden collection entirely.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The pair is the same as for variables, but the shown nodes come first. IWidget
                // further down gives the same two collections in the same order. Because matching
                // is exact, each of the two needs its own branch.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Argument here, and Assignment, AttributeReference and AttributeSort in the next
                // three branches, all yield the exception handler collection followed by the shown
                // nodes collection.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AddSource is named with its DataSetOperations qualifier. Like DataSource in the
                // next branch, it yields the exception handler collection first and then the shown
                // nodes.
                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSource))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Extended properties are searched only among the shown nodes, unlike Filter
                // below, which also gets the exception handler collection.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Filter))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The two flow kinds are handled differently. Preparation flows may be found under
                // the exception handler collection and the shown nodes, while
                // AbstractScreenActionFlow in the next branch is looked for only in the shown
                // nodes.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Interfaces are matched in the same way as classes: only a call whose type
                // argument is exactly IAction lands here. A class that implements IAction but has
                // no branch of its own does not get this answer; it falls through to the check at
                // the end.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The client placeholder widget, client-side destination and client web block
                // interfaces in this branch and the next two each yield only the shown nodes
                // collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientSideDestination))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientWebBlock))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Composite widgets get both the exception handler and the shown nodes
                // collections, the exception handler first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ICustomEvent, ICustomEventsConsumer, ICustomEventsProvider and ICustomObject, in
                // this branch and the three after it, are looked for only in the shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEvent))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IDestination gets the same three collections in the same order as AbstractNode:
                // shown nodes, hidden nodes, then exception handler.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // WebFlow implements IDownloadAndOpenTarget itself, but this answer is about the
                // flow's children: it names the shown nodes and exception handler collections and
                // leaves out the hidden nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // IExceptionHandler is the only type in the list looked for solely in the
                // exception handler collection; neither node collection is offered for it.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExceptionHandler))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // The executable web destination interfaces in this branch and the next are looked
                // for only among the shown nodes, as is IExecuteActionTarget after them.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestination))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // HTML element widgets and IIfWidget in the next branch yield the shown nodes
                // first and then the exception handler collection, the reverse of
                // IInlineExpressionWidget that follows.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The parameter interfaces differ. IInputOrOutputParameter and IInputParameter
                // yield shown nodes then exception handler, IInputParametersConsumer yields the
                // same pair the other way round, and IInputParametersProvider also adds the hidden
                // nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputParametersProvider is one of the branches that yield three collections. A
                // consumer of input parameters is searched in only two.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject is the only type that gets four collections, and the only
                // one that gets the metadata collection. Enumerating
                // GetCollectionsThatMayHaveChildrenOfType<IIntermediateObject>() gives, in order,
                // the metadata collection, the exception handler collection, the shown nodes and
                // the hidden nodes.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IIntermediateObjectWithCommands is matched on its own, so it does not share the
                // four-collection answer above; it is looked for only in the shown nodes.
                if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nodes whose flow name is used in references yield the shown nodes and then the
                // exception handler collection; the hidden nodes are not searched.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Nodes with permissions are looked for only among the shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithPermissions))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects that may contain JavaScript get the exception handler collection and
                // then the shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with a calculated name may be in all three node-related collections.
                // This branch lists the hidden nodes first, then the exception handler collection,
                // then the shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // WebFlow also implements IObjectWithChangeTracking itself. For its children of
                // that type all three node-related collections are yielded, shown nodes first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Objects with a default value are searched in the exception handler collection
                // and then the shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with a destination property yield the same three collections, in the
                // same order, as IObjectWithCalculatedName.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata gets the three node-related collections but not the metadata
                // collection, which only the IIntermediateObject branch yields.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Objects with properties referred to by name yield the hidden nodes, then the
                // exception handler collection, then the shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with type conversions and objects with a type property, in the next
                // branch, each get the exception handler and shown nodes pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Writable-label objects yield all three node-related collections with the
                // exception handler collection first and the hidden nodes last. This order differs
                // from IObjectWithWritableName in the next branch, which starts with the shown
                // nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // IParameter gets shown nodes then exception handler, as IInputParameter does
                // above.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Join conditions are searched in the exception handler collection and then the
                // shown nodes.
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Placeholder widgets are looked for only among the shown nodes, as is
                // IReferableWidget further down.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Record and record-list composite widgets, here and in the next branch, each
                // yield the exception handler and shown nodes pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // WebFlow implements IReferedByName itself. Children of that type may be in any of
                // the three node-related collections, which are yielded shown nodes first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // IReferenceableElement gets only two collections, shown nodes and exception
                // handler, although IReferedByName above gets three.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Refresh-query targets, table operations and testable objects, in this branch and
                // the next two, each yield the exception handler collection and then the shown
                // nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ITopLevelReferenceableElement, also implemented by WebFlow, yields shown nodes
                // then exception handler for its children.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Type-hierarchy tree elements and type-suggestion providers, in this branch and
                // the next, yield the exception handler collection and then the shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // View data sources with a fetch status are looked for only among the shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IViewDataSourceWithDataFetchStatus))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IWatchable gets all three node-related collections, hidden nodes first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IWebBlock, IWebBlockInstanceWidget, IWebDestination, IWebDestinationWithUrl and
                // IWebScreen, from here to the IWidget branch, each yield only the shown nodes
                // collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlock))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestinationWithUrl))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebScreen))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IWidget gets the same answer as AbstractWidget above, shown nodes then exception
                // handler.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // The two link types differ: Links.Condition gets the exception handler and shown
                // nodes collections, while Links.Navigation in the next branch gets only the shown
                // nodes.
                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Navigation))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractContentNode yields two collections. NRNodes.AbstractContentNode
                // further down is a separate type with its own branch and yields only the shown
                // nodes, so the qualifier decides the answer.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Abstract data sets, execute-action nodes and queries, in this branch and those
                // after it, yield the exception handler collection and then the shown nodes.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Go-to-destination nodes may be in any of the three node-related collections,
                // listed hidden nodes first.
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The SMS, web and web interactive content node bases in the Nodes group each
                // yield shown nodes then exception handler.
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // From here the concrete node classes in the Nodes group mostly yield the
                // exception handler collection followed by the shown nodes, unless a branch says
                // otherwise.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Comment nodes, like ErrorHandler below, may also be in the hidden nodes
                // collection, which is yielded first.
                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ErrorHandler yields the hidden nodes, the exception handler collection and the
                // shown nodes. Asking for the IExceptionHandler interface instead gives only the
                // exception handler collection.
                if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The two SMS queue nodes, here and in the next branch, get the exception handler
                // and shown nodes pair.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // RefreshQuery is the one concrete node in this group searched only among the
                // shown nodes; the exception handler collection is not offered for it.
                if (typeof(Type) == typeof(Nodes.RefreshQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Start, Switch and WebDestination in the next branches keep the usual pair,
                // exception handler first.
                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.WebDestination))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Client-side and lifecycle event bases from the NREvents group are looked for
                // only among the shown nodes.
                if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NREvents.AbstractLifecycleEvent))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The client and data screen action flows, nested in the same NRFlows class as
                // WebFlow, are each looked for only in the shown nodes.
                if (typeof(Type) == typeof(NRFlows.ClientScreenActionFlow))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRFlows.DataScreenActionFlow))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The NRNodes content node bases here and in the next two branches yield only the
                // shown nodes, unlike their namesakes in the Nodes group above.
                if (typeof(Type) == typeof(NRNodes.AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.EmailScreen))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JavascriptNode and TriggerEvent, in the next branch, are the NRNodes types that
                // also get the exception handler collection, ahead of the shown nodes.
                if (typeof(Type) == typeof(NRNodes.JavascriptNode))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.TriggerEvent))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // NRNodes.WebBlock, WebExternalSite, WebScreen and WebScreenDataSet, in this
                // branch and the next three, are looked for only among the shown nodes.
                if (typeof(Type) == typeof(NRNodes.WebBlock))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.WebExternalSite))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.WebScreen))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.WebScreenDataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Custom widgets from NRWebWidgets are searched only in the shown nodes.
                if (typeof(Type) == typeof(NRWebWidgets.CustomWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Simple query records get the exception handler collection and then the shown
                // nodes, as AbstractQueryRecord does.
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The abstract input and output parameter classes, here and in the next branch,
                // yield shown nodes then exception handler.
                if (typeof(Type) == typeof(AbstractInputParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractOutputParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Query parameter classes, abstract, advanced and simple, in this and the next two
                // branches, yield the exception handler collection first and then the shown nodes.
                if (typeof(Type) == typeof(AbstractQueryParameter))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AdvancedQueryParameter))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SimpleQueryParameter))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The JavaScript input and output parameters, here and in the next branch, keep
                // the exception handler then shown nodes order.
                if (typeof(Type) == typeof(JSInputParameter))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(JSOutputParameter))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // WebBlockCustomEvent, CustomEventHandler, ExtendedEvent and CustomProperty, in
                // this branch and the next three, are looked for only among the shown nodes.
                if (typeof(Type) == typeof(WebBlockCustomEvent))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ExtendedEvent))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // WebStyleSheet gets the same answer as AbstractStyleSheet. It needs its own
                // branch because a derived class is not matched by its base class entry.
                if (typeof(Type) == typeof(WebStyleSheet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Don't call base type implementation if we don't allow expanding on this type in the ESpace Explorer, by design
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                // Reaching this point means nothing has been yielded, so once the check returns,
                // the caller gets an empty sequence. For example, with object as the type
                // argument, every comparison above fails, the check runs on typeof(object), and
                // the enumeration ends with zero items.
                yield break;
            }
        }

        #endregion
    }
}
