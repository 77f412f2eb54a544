/*
 * Answers, for a requested model type, which child collections of a user action flow may hold
 * elements of that type, and returns them lazily as a sequence of collection metadata. The one
 * method tests the generic argument against a fixed list of model classes and interfaces, with one
 * exact-type branch for each. The matching branch yields static metadata objects taken from
 * AbstractFlow, Flows.AbstractStandaloneActionFlow and Flows.AbstractUserAction. That branch then
 * ends the sequence with yield break, so at most one branch ever contributes. When no branch
 * matches, the type goes to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and no
 * items are produced unless that call throws.
 */
#region Auto-generated classes for BridaNia.Model.1.0.0
namespace ServiceStudio.Model
{
    #region Flows
    public static partial class Flows
    {
        public sealed partial class UserAction
            : AbstractUserAction
        {
            #region GetCollectionsThatMayHaveChildrenOfType
            /// <summary>
            /// DebuggerNonUserCode makes a debugger using Just My Code step over this iterator
            /// instead of into it. Because the body is an iterator, calling the method runs no test
            /// at all. The comparisons start on the first MoveNext and run again for every fresh
            /// enumeration of the returned sequence. The override is sealed, so the mapping below
            /// is final for UserAction.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // The generic parameter is named Type, so typeof(Type) here is the caller's type
                // argument, not System.Type. Every test is exact equality of Type objects, not
                // assignability. A subclass of AbstractNode with no branch of its own does not
                // match here and falls to the end of the method. Each branch names a different
                // type, so at most one test can succeed, and the branches could be reordered
                // without changing any result.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode))
                {
                    // Both node collections can hold an AbstractNode, and the visible one comes
                    // first. A caller that stops at the first element gets
                    // NodesShownInESpaceTreeCollectionMetadata for this type.
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // yield break stops the sequence here, so enumerating for AbstractNode
                    // produces exactly two items and none of the later tests run.
                    yield break;
                }
                // Same two collections as for AbstractNode but in reverse order, with the hidden
                // node collection first. The order inside a branch is the enumeration order the
                // caller receives. Swapping two yield lines therefore changes what First() or any
                // first-match search returns.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractQueryRecord))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables may live in the local variables, input parameters or output parameters
                // collections, or in either node collection. That gives five items, with the three
                // variable collections ahead of the node collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
                {
                    // Local variables metadata comes from Flows.AbstractStandaloneActionFlow. The
                    // parameter collections come from Flows.AbstractUserAction, the base class of
                    // UserAction, and the node collections from AbstractFlow.
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Widgets map only to the visible node collection. A search for AbstractWidget
                // therefore never reaches NodesNotShownInESpaceTreeCollectionMetadata or any
                // variable collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Argument yields both node collections, visible first, as many expression and
                // query types below do. Which of the two comes first is fixed per branch, so check
                // each branch separately before relying on it.
                if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From Assignment through Filter, each class yields the hidden node collection
                // first and then the visible one, two items in total.
                if (typeof(Type) == typeof(ServiceStudio.Model.Assignment))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.AttributeReference))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.AttributeSort))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Only ServiceStudio.Model.DataSetOperations.AddSource matches this test, because
                // typeof compares full types, not short names.
                if (typeof(Type) == typeof(ServiceStudio.Model.DataSetOperations.AddSource))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.DataSource))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Filter))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From AbstractPreparationFlow through IInlineExpressionWidget, a branch yields
                // only the visible node collection. The exceptions are IDestination and
                // IDownloadAndOpenTarget, which yield both node collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractPreparationFlow))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Interface types are tested the same way as classes, so the request must be for
                // the interface itself. A concrete class that implements IAction reaches only that
                // class's own branch, or the final call if it has none.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IDestination and IDownloadAndOpenTarget both yield the two node collections but
                // in opposite orders: hidden first here, visible first in the next branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputOrOutputParameter yields four items: the input and output parameter
                // collections, then the visible and hidden node collections. Unlike the
                // AbstractVariable branch, local variables are left out.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Only the input side applies here. Output parameters are not yielded, so the
                // sequence for IInputParameter has three items.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputParametersConsumer and IInputParametersProvider yield only the two node
                // collections, visible first. They leave out the parameter collections that the
                // two branches above include.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject yields the largest set, six items, and is the only branch
                // that yields MetadataCollectionMetadata.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Listed first, so a caller taking the first element for IIntermediateObject
                    // gets the metadata collection rather than a node or variable collection.
                    yield return ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // INodeWithFlowInNameUsedInReference maps to the visible node collection alone,
                // one item.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithChangeTracking yields all five node and variable collections, but
                // with the node collections first, the reverse of the AbstractVariable branch. The
                // same order recurs for IObjectWithMetadata, IObjectWithPropertiesReferedByName,
                // IObjectWithWritableName, IReferedByName, ITreeElementWithTypeHierarchyRoot and
                // IWatchable: visible nodes, hidden nodes, locals, inputs, outputs.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // IObjectWithDefaultValue yields four items: the three variable collections and
                // then only the visible node collection. The hidden node collection is not yielded
                // for this type.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithDestinationProperty yields hidden then visible node collections, as
                // IObjectWithTypeConversions and IObjectWithWritableLabel do below.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithLicensedCache gives the same two node collections with the visible
                // one first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithTypeProperty yields five items in an order no other branch uses. The
                // hidden node collection comes first, then the three variable collections, and the
                // visible node collection comes last.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // IParameter yields the same four collections in the same order as
                // IInputOrOutputParameter and IReferenceableElement: inputs, outputs, visible
                // nodes, hidden nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IRecordCompositeWidget, IRecordListCompositeWidget and IWidget each yield only
                // the visible node collection, as the AbstractWidget and ICompositeWidget branches
                // do.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IRefreshQueryTarget, ITestableObject and ITypeSuggestionsProvider yield the
                // visible node collection first, then the hidden one. ITableOperation, which sits
                // between them, yields hidden then visible.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JoinCondition and Links.Condition each yield the hidden node collection first,
                // then the visible one.
                if (typeof(Type) == typeof(ServiceStudio.Model.JoinCondition))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractContentNode, AbstractSMSContentNode, AbstractWebContentNode and
                // AbstractWebInteractiveContentNode yield only the visible node collection.
                // AbstractDataSet and AbstractQuery yield visible first, while
                // AbstractExecuteAction and AbstractGoToDestinationNode yield hidden first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Because matching is exact, AbstractDataSet and Nodes.DataSet have separate
                // branches with different orders: visible first here, hidden first for DataSet.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Example of exact matching:
                // GetCollectionsThatMayHaveChildrenOfType<Nodes.AbstractQuery>() yields visible
                // then hidden. <Nodes.SimpleQuery>() and <Nodes.AdvancedQuery>() hit their own
                // branches and yield hidden then visible.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From AdvancedQuery through Switch, every concrete node class yields hidden then
                // visible. The one exception is QueueBulkSMS, which yields only the visible node
                // collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Example: enumerating GetCollectionsThatMayHaveChildrenOfType<Nodes.End>() runs
                // each earlier test in turn until this one matches. It then produces
                // NodesNotShownInESpaceTreeCollectionMetadata followed by
                // NodesShownInESpaceTreeCollectionMetadata and stops.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ExcelToRecordList and RecordListToExcel below are distinct types with their own
                // branches, and both yield hidden then visible.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS yields one item, the visible node collection. QueueInteractiveSMS
                // just below yields both node collections, hidden first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SimpleQueryRecord yields both node collections hidden first, the same order as
                // the AbstractQueryRecord branch near the top.
                if (typeof(Type) == typeof(ServiceStudio.Model.SimpleQueryRecord))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractInputParameter yields two items: the input parameters collection and the
                // visible node collection. Neither output parameters nor the hidden node
                // collection are yielded.
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The only branch that yields no node collection: the sequence holds a single
                // item, the output parameters collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter))
                {
                    yield return ServiceStudio.Model.Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // AbstractQueryParameter, AdvancedQueryParameter and SimpleQueryParameter each
                // yield hidden then visible node collections, with no parameter collections. As
                // with every branch, a subclass must be listed itself to match.
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractQueryParameter))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AdvancedQueryParameter))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SimpleQueryParameter))
                {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reached only when the requested type matched none of the branches above, and
                // only once the caller starts enumerating. If
                // CheckIfTypeIsInTypesForESpaceElementSelector returns normally, the iterator ends
                // and the caller sees an empty sequence. If it throws, the exception surfaces from
                // MoveNext, not from the call to GetCollectionsThatMayHaveChildrenOfType. Example:
                // a request for string passes every test above and reaches this call.
                ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion

        }
    }
    #endregion
}
#endregion
