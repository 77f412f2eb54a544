/*
 * Reports, for a requested element type, which child collections of a test case may contain
 * elements of that type, as a lazily produced sequence of collection metadata objects. The single
 * generic iterator compares typeof(Type) by exact equality against a fixed chain of types, and the
 * first match yields its own list of metadata in a fixed order. The candidates are the shown and
 * not-shown node collections, the Setup and TearDown collections, the local-variables metadata
 * reached through Flows.AbstractStandaloneActionFlow, and, in one branch, the Metadata collection.
 * A type outside the chain is handed to CheckIfTypeIsInTypesForESpaceElementSelector and yields
 * nothing. No state is kept between calls, so callers may invoke it in any order.
 */
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class TestCase : AbstractTestCase, IObjectWithModelFolder, IReferer
        {
            /// <summary>
            /// The debugger treats the method as non-user code, so with Just My Code enabled,
            /// stepping passes over this long chain of type checks instead of stopping inside it.
            /// Because the method is an iterator, its body, including the fallback call at the end,
            /// runs only when the returned sequence is enumerated, not when the method is called.
            /// Declaring it sealed override stops any further override below this class, so callers
            /// asking a TestCase always get this mapping.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // The comparison is exact type identity, not assignability. Asking for a class
                // that derives from Nodes.If, but is not Nodes.If itself, matches none of these
                // branches and reaches the final else. The same holds for a type that implements
                // IWidget without being IWidget. A new element type therefore gets results only
                // once it is added as its own branch. Because the chain is an if/else ladder, only
                // the first equal type is used, and placing a duplicate branch lower down would
                // never run.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // For AbstractNode the shown-node collection comes first, then the not-shown
                    // one, then Setup and TearDown, giving four items. Callers that stop at the
                    // first item that satisfies them see the shown collection first here. The
                    // AbstractQueryRecord branch below lists the same four collections with the
                    // first two swapped.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    // Every branch except those for TestNodes.DataAssert and
                    // TestNodes.ExecuteQuery yields both SetupCollectionMetadata and
                    // TearDownCollectionMetadata. In all of them except IAction, the pair comes
                    // last. A new collection added to the class must be added by hand to each
                    // branch whose types it can hold, because there is no shared list that the
                    // branches draw from.
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    // Here the not-shown collection is listed before the shown one, the reverse of
                    // the AbstractNode branch. Many branches below use this not-shown-first order,
                    // and others use the shown-first order. The two orders contain the same four
                    // items, so they differ only for a consumer that depends on sequence position.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // AbstractVariable is one of the branches that may find children in the
                    // local-variables collection. That metadata is reached through
                    // Flows.AbstractStandaloneActionFlow rather than through a member of TestCase,
                    // so it is the same object a standalone action flow uses. It is yielded first
                    // here, ahead of the shown and not-shown nodes, for a total of five items.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    // Widget types get three items: shown nodes, Setup and TearDown, and no
                    // not-shown collection. So a search for AbstractWidget children never looks
                    // inside NodesNotShownInESpaceTreeCollectionMetadata. The ICompositeWidget,
                    // IHtmlElementWidget, IIfWidget, IInlineExpressionWidget,
                    // IRecordCompositeWidget, IRecordListCompositeWidget, IWidget and content-node
                    // branches use the same three-item shape.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // Argument uses the shown-first four-item order, and the parameter and
                    // input-consumer interfaces further down follow it too. Assignment,
                    // AttributeReference, AttributeSort, AddSource, DataSource and Filter, the
                    // next branches, use the not-shown-first order.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Assignment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSource))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Filter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    // Flows.AbstractPreparationFlow is limited to the shown collection plus Setup
                    // and TearDown. The not-shown collection is left out, as in the widget
                    // branches.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IAction))
                {
                    // IAction is the only branch that yields Setup and TearDown before the
                    // shown-node collection. For IAction the sequence is Setup, TearDown, shown
                    // nodes: three items, with no not-shown collection. Reordering these lines
                    // would change what a consumer that takes the first match receives.
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICompositeWidget))
                {
                    // Composite widgets reuse the three-item widget shape: shown nodes, Setup and
                    // TearDown.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDestination))
                {
                    // IDestination uses the not-shown-first order of four. The
                    // IDownloadAndOpenTarget branch that follows uses the shown-first order, so
                    // neighbouring branches do not share an order.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    // IInputOrOutputParameter, IInputParameter, IInputParametersConsumer and
                    // IInputParametersProvider each yield the same four collections in the
                    // shown-first order. Their interface names are related, but each still needs
                    // its own branch because matching is by exact type.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // IIntermediateObject has the longest list, with six items, and it is the only
                    // branch that yields MetadataCollectionMetadata. The sequence is Metadata,
                    // shown nodes, not-shown nodes, local variables, Setup, TearDown.
                    yield return MetadataCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    // In this branch the local-variables metadata comes fourth, after the Metadata
                    // collection and the two node collections.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    // INodeWithFlowInNameUsedInReference is limited to shown nodes, Setup and
                    // TearDown.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    // IObjectWithCalculatedName uses the not-shown-first order of four and leaves
                    // out local variables. The IObjectWithChangeTracking branch that follows adds
                    // local variables as its third item.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    // IObjectWithChangeTracking yields five items: shown nodes, not-shown nodes,
                    // local variables, Setup, TearDown. IObjectWithMetadata,
                    // IObjectWithPropertiesReferedByName, IObjectWithWritableName, IReferedByName,
                    // ITreeElementWithTypeHierarchyRoot and IWatchable use this same five-item
                    // order.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    // IObjectWithDefaultValue starts with local variables and has no not-shown
                    // collection. The result is four items: local variables, shown nodes, Setup,
                    // TearDown.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    // IObjectWithLicensedCache yields the four shown-first items, without local
                    // variables.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    // IObjectWithTypeProperty places local variables between the two node
                    // collections. The sequence is not-shown, local variables, shown, Setup,
                    // TearDown, which is five items and the only branch with this interleaving.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    // IObjectWithWritableLabel gets the four not-shown-first items.
                    // IObjectWithWritableName, the next branch, adds local variables and uses the
                    // shown-first order.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    // Record and record-list composite widgets follow the three-item widget shape.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    // IReferenceableElement and IRefreshQueryTarget yield the four shown-first
                    // items. ITableOperation, after them, switches to not-shown first.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITableOperation))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITestableObject))
                {
                    // ITestableObject and ITypeSuggestionsProvider yield the four shown-first
                    // items without local variables.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    // IWatchable uses the five-item order that includes local variables.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWidget))
                {
                    // IWidget yields shown nodes, Setup and TearDown. A concrete widget class that
                    // implements IWidget does not land here when passed as Type, because the test
                    // is type equality.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JoinCondition))
                {
                    // JoinCondition and Links.Condition use the not-shown-first order of four.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // The content-node base types, AbstractContentNode, AbstractSMSContentNode,
                    // AbstractWebContentNode and AbstractWebInteractiveContentNode, are limited to
                    // the shown collection plus Setup and TearDown.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    // Nodes.AbstractDataSet and Nodes.AbstractQuery use the shown-first order of
                    // four. The concrete Nodes.DataSet and the query nodes further down are listed
                    // not-shown first.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    // AbstractExecuteAction and AbstractGoToDestinationNode yield the four
                    // not-shown-first items.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    // From Nodes.AdvancedQuery through Nodes.Switch, the concrete node branches
                    // repeat the not-shown-first order of four, except Nodes.QueueBulkSMS, which
                    // yields three.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    // Nodes.QueueBulkSMS is the one concrete node here with no not-shown
                    // collection. It yields shown nodes, Setup and TearDown, while
                    // Nodes.QueueInteractiveSMS just below yields four items.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    // SimpleQueryRecord yields the four not-shown-first items, the same as
                    // AbstractQueryRecord near the top.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(TestNodes.DataAssert))
                {
                    // TestNodes.DataAssert yields a single item, the not-shown collection. A
                    // search for DataAssert children never visits the shown nodes or the Setup and
                    // TearDown collections.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(TestNodes.ExecuteQuery))
                {
                    // TestNodes.ExecuteQuery also yields only the not-shown collection, one item
                    // in total.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Variables.AbstractInputParameter yields shown nodes, Setup and TearDown,
                    // three items. The query-parameter branches below yield four, not-shown first.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    // AbstractQueryParameter, AdvancedQueryParameter and SimpleQueryParameter each
                    // list the four collections not-shown first.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                }
                else
                {
                    // Any type that no branch above matches ends here, including subclasses of
                    // listed types. The type is passed to
                    // CheckIfTypeIsInTypesForESpaceElementSelector and nothing is yielded, so if
                    // that call returns, the caller gets an empty sequence. Because this is inside
                    // the iterator, the check runs only when enumeration starts, not at the point
                    // of the method call.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }
}
