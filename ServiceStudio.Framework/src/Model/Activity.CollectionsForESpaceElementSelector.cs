/*
 * Maps a type argument to the ordered list of collection descriptors in which an element selector
 * for an activity flow should look for elements of that type. It uses four distinct descriptors:
 * the flow's nodes shown in the eSpace tree, the nodes not shown there, the metadata collection,
 * and the standalone action flow's local variables. The method is an iterator, so nothing runs
 * until the result is enumerated, and the type tests run again on every enumeration. The first
 * exact match yields its descriptors and ends the sequence. A type with no match falls through to
 * a shared check on AbstractObject.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model {
    public static partial class Flows {
        public sealed partial class Activity : AbstractActivityNodeAction {

            /// <summary>
            /// Returns the collections of this flow that can hold elements of the given type, in the order they are listed.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionsForTypeInESpaceElementSelector<Type>() {
                // The test is exact type identity, not assignability. A subclass of AbstractNode
                // that has no block of its own does not match here; it goes on through the chain
                // and may reach the final check. Each type is tested in one block only, so moving
                // blocks around does not change any result. It only changes how many comparisons
                // run before a match. Every block yields the shown-in-tree nodes descriptor at
                // some position. The blocks differ only in which other descriptors they add and in
                // order.
                if (typeof(Type) == typeof(AbstractNode)) {
                    // The shown-in-tree nodes come first for plain AbstractNode. A consumer that
                    // stops at the first collection holding a match will find nodes listed in the
                    // eSpace tree before hidden ones.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Uses the same two descriptors as AbstractNode but in reverse order, with the
                // not-shown collection first. Swapping these two lines changes which collection a
                // consumer scans first, not which elements can be found.
                if (typeof(Type) == typeof(AbstractQueryRecord)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // One of several types whose sequence includes local variables. Tracing a call
                // with AbstractVariable, enumeration yields three items: local variables, then
                // shown nodes, then not-shown nodes. The yield break then ends it, so the final
                // check is never reached.
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Widgets get a single-item sequence holding only the shown-in-tree nodes.
                // Elements kept in the not-shown collection are never offered for this type
                // argument.
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Argument lists the shown-in-tree nodes before the not-shown nodes.
                if (typeof(Type) == typeof(Argument)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From here on, many model element types yield the not-shown collection first and
                // the shown one second. This gives two items in total, with no local variables.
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
                // The nested type is matched by its own identity. Another type named AddSource
                // elsewhere would not match this block.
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
                // Preparation flows yield one item, the shown-in-tree nodes.
                if (typeof(Type) == typeof(AbstractPreparationFlow)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Interface blocks match only when the interface itself is the type argument.
                // Calling with a concrete class that implements IAction does not reach this block.
                // It needs a block naming that class.
                if (typeof(Type) == typeof(Interfaces.IAction)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICompositeWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IDestination searches the not-shown collection first.
                if (typeof(Type) == typeof(Interfaces.IDestination)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Unlike IDestination above, this interface puts the shown-in-tree nodes first.
                if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This and the next two widget-related interfaces each yield only the
                // shown-in-tree nodes.
                if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IIfWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputOrOutputParameter and IInputParameter are separate blocks that yield the
                // same two-item sequence. Editing one does not affect the other.
                if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputParameter)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The parameter consumer and provider interfaces also search shown nodes first,
                // then not-shown nodes.
                if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputParametersProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The only block that yields the flow's metadata collection. It is also the
                // longest sequence, with four items: metadata, local variables, shown nodes,
                // not-shown nodes. A consumer reading the first match therefore finds metadata
                // entries before anything else for this type.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Gives a single-item sequence with only the shown-in-tree nodes.
                if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Three items, with local variables placed last. The tree collections are scanned
                // before local variables for this interface.
                if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // Two items that skip the not-shown nodes entirely. Tracing a call, it yields
                // local variables, then shown nodes, and then stops.
                if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue)) {
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This interface and IObjectWithWritableLabel below search the not-shown
                // collection first.
                if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Same three-item order as IObjectWithChangeTracking: shown, not-shown, then local
                // variables.
                if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The only block that puts local variables between the two tree collections. The
                // order is not-shown, local variables, shown.
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Name-related interfaces here and at IReferedByName yield shown, not-shown and
                // then local variables.
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // IParameter is searched in shown then not-shown nodes. It has no local variables,
                // even though IObjectWithWritableName above does include them.
                if (typeof(Type) == typeof(Interfaces.IParameter)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The record and record-list composite widget interfaces each yield only the
                // shown-in-tree nodes, like the other widget types.
                if (typeof(Type) == typeof(Interfaces.IRecordCompositeWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IRecordListCompositeWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // Referenceable elements and refresh targets use the two tree collections, shown
                // first.
                if (typeof(Type) == typeof(Interfaces.IReferenceableElement)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IRefreshQueryTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Table operations search the not-shown collection first.
                if (typeof(Type) == typeof(Interfaces.ITableOperation)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ITestableObject)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Another three-item sequence ending in local variables, in the same order as
                // IWatchable below.
                if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWatchable)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // Matches only the IWidget interface type itself, with a single shown-in-tree
                // item, the same result as AbstractWidget.
                if (typeof(Type) == typeof(Interfaces.IWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Query building blocks such as join conditions and link conditions search the
                // not-shown collection first.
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
                // The content node types in the Nodes namespace, here and below, each yield only
                // the shown-in-tree nodes.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The abstract data set puts shown nodes first. The concrete Nodes.DataSet block
                // further down uses the opposite order, because exact matching treats them as
                // unrelated types.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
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
                // Nodes.AbstractQuery searches shown nodes first. The SimpleQuery and
                // AdvancedQuery blocks reverse this order, so a call with a concrete query type
                // does not inherit this order.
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
                // Most concrete node kinds from here to Switch share one two-item order: not-shown
                // first, then shown.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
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
                // Bulk SMS yields only the shown-in-tree nodes. The interactive SMS node in the
                // next block also searches the not-shown collection, and searches it first.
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
                // The concrete record type repeats the not-shown-first order of
                // AbstractQueryRecord. Since matching is exact, each needs its own block.
                if (typeof(Type) == typeof(SimpleQueryRecord)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The abstract input parameter yields one item. The query parameter types below
                // yield two, not-shown first.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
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
                // Reached only when no block matched, and only while the sequence is being
                // enumerated. Calling the method without iterating never runs this check. If the
                // check returns normally, the iterator ends without yielding anything, so the
                // caller sees an empty sequence.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
