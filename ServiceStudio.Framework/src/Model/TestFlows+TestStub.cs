/*
 * Picks which of this test stub's collections an ESpace element selector should search for
 * elements of the requested type, and in what order. The method tests typeof of its type argument
 * against a long chain of exact types. The matching branch yields a fixed sequence of collection
 * metadata objects. Six collections can appear: nodes shown in the tree, nodes not shown, local
 * variables, input parameters, output parameters, and the metadata collection. Because the method
 * is an iterator, no branch runs until the caller begins enumerating, and each new enumeration
 * runs the comparison chain again from the top. It overrides a member of AbstractTestFlow, so
 * callers reach it through the base class.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DataSetOperations;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Variables;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class TestStub : AbstractTestFlow, ITestableAction
        {
            /// <summary>
            /// Returns the collections of this flow in which elements of the given type may be found by the ESpace element selector.
            /// </summary>
            protected override IEnumerable<CollectionMetadata> GetCollectionMetadataInTypesForESpaceElementSelector<Type>()
            {
                // Branches compare typeof(Type) for exact equality, so a subtype of a listed type
                // never matches its base type's branch and falls through to the else branch unless
                // it has its own entry.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Order matters to callers that stop at the first match: for AbstractNode the
                    // shown-in-tree nodes are searched before the hidden ones.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    // A caller that enumerates fully for AbstractNode gets exactly two items,
                    // shown nodes then hidden nodes, and no variable or parameter collection.
                    // Inside this method the type parameter is named Type and so hides
                    // System.Type, even with the using for System above. Each typeof(Type) test
                    // therefore reads the caller's type argument, not System.Type itself.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    // Here the hidden nodes come first, the reverse of the AbstractNode branch;
                    // keep this order when editing, since a caller that stops early would pick a
                    // different element if it were swapped.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    // SimpleQueryRecord, further down, gets the same hidden-then-shown pair, but
                    // matching is exact. Requesting SimpleQueryRecord never lands in this branch,
                    // so each of the two needs its own entry.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Variables are searched in locals, then inputs, then outputs, and only then
                    // in nodes, so a flow-level variable is reached before any variable owned by a
                    // node.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    // The local-variables metadata is read through the qualified name
                    // Flows.AbstractStandaloneActionFlow, not from a member of this class.
                    // Whatever that static value holds is what this branch and every other branch
                    // that yields locals return.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    // Example: for Type = AbstractVariable a full enumeration returns five items,
                    // in the order locals, inputs, outputs, shown nodes, hidden nodes.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    // Widgets are only looked up among nodes shown in the tree; the hidden nodes
                    // are never searched for this type.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // Argument uses the same shown-then-hidden pair as AbstractNode, with no
                    // variable or parameter collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Assignment))
                {
                    // From Assignment down through Filter, each branch yields the same two node
                    // collections, hidden first. For these types the flow's own variables and
                    // parameters are never searched.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    // The namespace qualifier only selects which AddSource type is compared. The
                    // branch itself yields the same hidden-then-shown pair as its neighbours.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSource))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Filter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    // Only shown nodes are yielded for this type, so an element of it held by a
                    // hidden node is not found through this flow.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IAction))
                {
                    // IAction is sought only among shown nodes, so a full enumeration yields a
                    // single item.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDestination))
                {
                    // IDestination takes hidden nodes first, while the IDownloadAndOpenTarget
                    // branch that follows takes shown nodes first.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    // Example: for Type = IDownloadAndOpenTarget the caller receives two items,
                    // shown nodes then hidden nodes.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    // IHtmlElementWidget, IIfWidget and IInlineExpressionWidget each yield one
                    // item, the shown nodes, like the other widget types in this chain.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    // Input and output parameters are yielded ahead of the node collections, so
                    // flow parameters win over parameters that belong to nodes.
                    yield return InputParametersCollectionMetadata;
                    // Example: for Type = IInputOrOutputParameter a full enumeration gives four
                    // items: inputs, outputs, shown nodes, hidden nodes. Local variables are not
                    // included.
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParameter))
                {
                    // Output parameters are left out: this type is looked up only among the inputs
                    // and the nodes.
                    yield return InputParametersCollectionMetadata;
                    // Example: for Type = IInputParameter the enumeration gives three items:
                    // inputs, shown nodes, hidden nodes.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    // IInputParametersConsumer and IInputParametersProvider both yield shown then
                    // hidden nodes and never reach this flow's own parameter collections.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // This is the only branch that yields the metadata collection, and it yields
                    // it first, before every other collection of the flow.
                    yield return MetadataCollectionMetadata;
                    // After the metadata collection, this branch yields the same five collections
                    // in the same order as the change-tracking branch below. A full enumeration
                    // for IIntermediateObject therefore returns six items.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    // IObjectWithCalculatedName takes hidden nodes first, the reverse of the
                    // change-tracking branch after it.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    // This five-item sequence recurs unchanged for IObjectWithMetadata,
                    // IObjectWithPropertiesReferedByName, IObjectWithWritableName, IReferedByName,
                    // ITreeElementWithTypeHierarchyRoot and IWatchable. The order is shown nodes,
                    // hidden nodes, locals, inputs, outputs. A change meant for all of them has to
                    // be repeated in each branch.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    // Unlike most branches that include the variable collections, this one yields
                    // no hidden nodes, so only locals, parameters and shown nodes are searched.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    // Example: with Type = IObjectWithDefaultValue a full enumeration returns four
                    // items, locals, inputs, outputs and shown nodes, and then stops.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    // IObjectWithDestinationProperty uses the same order as IDestination: hidden
                    // nodes, then shown nodes.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    // IObjectWithLicensedCache and IObjectWithTypeConversions both yield shown
                    // then hidden nodes, with no variable or parameter collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    // Hidden nodes are searched first and shown nodes last here, with the variable
                    // collections in between, so this branch's order differs from its neighbours'.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    // Example: for Type = IObjectWithTypeProperty a full enumeration gives five
                    // items. The order is hidden nodes, locals, inputs, outputs, shown nodes.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    // IObjectWithWritableLabel searches only nodes, hidden first.
                    // IObjectWithWritableName below also reaches locals and parameters, so the two
                    // similar names have unrelated branches.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IParameter))
                {
                    // Same four collections and order as the branch for the input or output
                    // parameter interface; keep the two in step if either changes.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    // IRecordCompositeWidget and IRecordListCompositeWidget each yield just the
                    // shown nodes.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    // IReferenceableElement follows the parameter-first order of IParameter but
                    // never yields the local-variables collection. A local variable is therefore
                    // not found through this branch.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    // IRefreshQueryTarget, ITestableObject and ITypeSuggestionsProvider each yield
                    // shown nodes then hidden nodes.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITableOperation))
                {
                    // ITableOperation searches hidden nodes first, the opposite of the
                    // IRefreshQueryTarget branch just above.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWidget))
                {
                    // IWidget matches the other widget types: a single item, the shown nodes.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JoinCondition))
                {
                    // JoinCondition and Links.Condition both yield hidden nodes, then shown nodes.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // The content-node types each yield only shown nodes: AbstractContentNode,
                    // AbstractSMSContentNode, AbstractWebContentNode and
                    // AbstractWebInteractiveContentNode.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    // AbstractDataSet searches shown nodes first, whereas the Nodes.DataSet branch
                    // below searches hidden nodes first. Because matching is exact, the order a
                    // caller sees depends on which of the two it passes as the type argument.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    // AbstractExecuteAction and AbstractGoToDestinationNode both search hidden
                    // nodes before shown nodes.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    // AbstractQuery searches shown nodes first, but AdvancedQuery and SimpleQuery
                    // below search hidden nodes first. Asking for the abstract type and asking for
                    // a concrete one can give different orders.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    // From Nodes.Assign through Nodes.Switch, every concrete node type yields the
                    // hidden-then-shown pair except QueueBulkSMS.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    // Example: for Type = Nodes.End a full enumeration returns two items, hidden
                    // nodes first, then shown nodes.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    // Only shown nodes are searched for this node type, while the interactive
                    // variant below also searches the hidden ones first.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    // Example: for Type = Nodes.QueueInteractiveSMS the caller receives two items,
                    // hidden then shown. For QueueBulkSMS it receives one.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    // SimpleQueryRecord repeats the AbstractQueryRecord order given near the top
                    // of the chain.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Abstract input parameters are searched in the inputs and in the shown nodes
                    // only; hidden nodes are not included.
                    yield return InputParametersCollectionMetadata;
                    // The IInputParameter interface branch also starts with the inputs but adds
                    // hidden nodes. The abstract class and the interface therefore differ in how
                    // far the search reaches.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    // Abstract output parameters are looked up in this flow's output collection
                    // alone, never among nodes.
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    // The query-parameter types are looked up only among nodes, hidden ones first,
                    // and never in this flow's own parameter collections.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    // AdvancedQueryParameter and SimpleQueryParameter repeat the
                    // AbstractQueryParameter pair exactly. Because matching is exact, each
                    // concrete parameter class needs its own entry to get that order.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    // Since the method is an iterator, the check in the else branch runs only when
                    // the caller first advances the enumerator, not when the method is called. Any
                    // effect that check has appears at enumeration time.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else
                {
                    // Reached for any type without an exact entry above; the sequence then yields
                    // nothing, so the selector searches no collection of this flow for that type.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }
}
