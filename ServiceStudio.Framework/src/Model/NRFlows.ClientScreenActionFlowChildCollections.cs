/*
 * Answers, for a compile-time type argument, which of this flow's child collections can hold
 * objects of that type. It compares the type argument against a fixed list of model types and
 * interfaces and yields collection metadata in an order set per type. The method is a lazy
 * iterator: no comparison runs until a caller enumerates the result, and each new enumeration runs
 * the chain again from the top. Matching is by exact type identity, so a type not in the list
 * falls through to a final call to CheckIfTypeIsInTypesForESpaceElementSelector and yields no
 * collections. Five metadata values appear: shown-in-tree nodes, not-shown nodes, local variables,
 * input parameters and metadata.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.Model.UI.Mobile;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public sealed partial class ClientScreenActionFlow : AbstractClientScreenActionFlow, IScreenClientSideAction         //device side flow
        {
            /// <summary>
            /// The attribute tells debuggers to treat this as non-user code, so stepping skips the
            /// long chain. The type parameter is named Type, so every typeof(Type) in the body
            /// means the caller's type argument, not System.Type. Sealed override ends overriding
            /// at this class. Each branch yields its collections and then stops with yield break,
            /// so at most one branch produces output in an enumeration.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // The test is type identity with ==, not IsAssignableFrom. A concrete node
                // subclass that is not named below does not land in this branch; it falls through
                // to the final check. AbstractNode yields the shown node collection first, then
                // the not-shown one.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    // The yield break matters beyond the branches. Without it, the remaining
                    // comparisons would all fail, because a type equals only itself, and control
                    // would reach the CheckIfTypeIsInTypesForESpaceElementSelector call at the end
                    // even for a listed type.
                    yield break;
                }
                // Query records get the same two collections as AbstractNode, but in the opposite
                // order, with not-shown nodes first. The yield order is the order callers receive,
                // so a caller that reads only the first item gets a different collection here than
                // for AbstractNode.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables can sit in four collections: local variables and input parameters
                // first, then both node collections. A full enumeration for AbstractVariable
                // therefore returns four metadata objects, in that order.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Widget requests search only the shown node collection. The other widget-related
                // branches follow the same one-item pattern: ICompositeWidget, IHtmlElementWidget,
                // IIfWidget, IInlineExpressionWidget, IRecordCompositeWidget,
                // IRecordListCompositeWidget and IWidget.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Argument puts shown nodes first. The link and query parts that follow, from
                // Assignment through Filter, all put not-shown nodes first.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The DataSetOperations qualifier names the nested AddSource type explicitly. Like
                // its neighbours, it yields not-shown nodes, then shown nodes.
                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSource))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Filter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Preparation flows, like the widget types, are looked for only among shown nodes.
                // A request for AbstractPreparationFlow returns exactly one metadata object.
                if (typeof(Type) == typeof(AbstractPreparationFlow))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IAction requests yield only the shown node collection. Requests for concrete
                // action nodes such as AbstractExecuteAction, further down, yield both node
                // collections, because an exact match does not carry one branch's list over to a
                // related type.
                if (typeof(Type) == typeof(IAction))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IDestination yields not-shown, then shown. The concrete Nodes.WebDestination
                // branch below yields only not-shown, so the list for a type depends on which
                // branch its exact identity selects.
                if (typeof(Type) == typeof(IDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Parameter interfaces start with the input parameter collection and then both
                // node collections. They never include local variables, so a parameter request
                // enumerates three collections.
                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Input-parameter consumers and providers are searched only among nodes, shown
                // first. The input parameter collection itself is not included for them.
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This is the only branch that yields MetadataCollectionMetadata. With five items,
                // an IIntermediateObject request enumerates every collection this method ever
                // names: metadata, locals, inputs, shown nodes, then not-shown nodes.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects that may contain JavaScript are searched only in the not-shown node
                // collection. For this interface, shown nodes and variable collections are never
                // returned.
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Change tracking, and several interfaces below (IObjectWithMetadata,
                // IObjectWithPropertiesReferedByName, IObjectWithWritableName, IReferedByName,
                // ITreeElementWithTypeHierarchyRoot, IWatchable), use one shared four-item order:
                // shown nodes, not-shown nodes, local variables, input parameters.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                // Default values use the same locals-first order as AbstractVariable, placing both
                // variable collections ahead of the node collections.
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This order appears only here: not-shown nodes, local variables, input
                // parameters, then shown nodes last. A caller that stops at the first result sees
                // the not-shown collection.
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                // IParameter and IReferenceableElement below share the three-item input-parameter
                // order used by IInputParameter. Local variables are left out.
                if (typeof(Type) == typeof(IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                // Referenceable elements yield input parameters first, then both node collections,
                // the same list as IParameter.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Table operations put not-shown nodes first, matching the query and link parts
                // earlier in the chain.
                if (typeof(Type) == typeof(ITableOperation))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The Links qualifier names the link condition type explicitly, next to the
                // statically imported Nodes and NRNodes members. It yields not-shown nodes, then
                // shown nodes.
                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Content node types, including AbstractSMSContentNode and the web content nodes
                // below, are searched only among shown nodes. Each returns a single metadata
                // object.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Data sets and queries yield shown nodes first. The concrete Nodes.DataSet,
                // AdvancedQuery and SimpleQuery branches further down yield not-shown nodes first.
                if (typeof(Type) == typeof(AbstractDataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractExecuteAction))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AdvancedQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Assign and Assignment, above, are separate branches, because each exact type
                // needs its own comparison. Both yield not-shown nodes, then shown nodes.
                if (typeof(Type) == typeof(Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The flow-control nodes from here through Switch (End, ErrorHandler, ForEach, If,
                // and the others) all share the not-shown-then-shown pair.
                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS yields only the shown node collection. QueueInteractiveSMS, just
                // below, yields both, with not-shown first.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // RefreshQuery yields only the not-shown collection, unlike SimpleQuery and
                // AdvancedQuery, which yield both node collections.
                if (typeof(Type) == typeof(RefreshQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.WebDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The NRNodes qualifier selects the JavascriptNode declared there. This node, and
                // TriggerEvent after it, are searched only in the not-shown node collection.
                if (typeof(Type) == typeof(NRNodes.JavascriptNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.TriggerEvent))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractInputParameter repeats the IInputParameter list: input parameters, shown
                // nodes, not-shown nodes.
                if (typeof(Type) == typeof(AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Output parameters are searched only among not-shown nodes. The input parameter
                // collection is not returned for AbstractOutputParameter.
                if (typeof(Type) == typeof(AbstractOutputParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AdvancedQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JSInputParameter yields only not-shown nodes, not the three-item list of
                // AbstractInputParameter. Exact matching means the list for another parameter type
                // never applies to this one.
                if (typeof(Type) == typeof(JSInputParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(JSOutputParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SimpleQueryParameter, like AbstractQueryParameter and AdvancedQueryParameter,
                // yields not-shown nodes, then shown nodes.
                if (typeof(Type) == typeof(SimpleQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reached only when the type argument matched none of the branches above, and only
                // once the caller advances the enumerator that far. If this call returns, the
                // iterator ends and the caller's enumeration yields no collections.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
