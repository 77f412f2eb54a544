/*
 * Answers which child collections of this callback may hold an element of a requested type. The
 * generic argument is compared for exact equality with a fixed list of classes and interfaces, and
 * the first match yields its collections in a set order and then ends the sequence. Four
 * collections are in play: the flow's shown nodes, hidden nodes, local variables and metadata,
 * each read through the AbstractFlow or AbstractStandaloneActionFlow types. Because the method is
 * an iterator, no comparison runs until the caller starts enumerating, and a caller that stops
 * after the first item never sees the rest. A type with no branch is passed to the final check and
 * gets no items from this method.
 */
using System;
using System.Collections.Generic;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

/// <summary>
/// The Flows on module ServiceStudio.Model
/// </summary>
namespace ServiceStudio.Model {
    /// <summary>
    /// This static class only groups the callback implementations by name. It holds no state of its
    /// own.
    /// </summary>
    public static partial class Flows {
        #region OnActivitySkip
        /// <summary>
        /// Implementation of the OnActivitySkip delegate.
        /// </summary>
        public sealed partial class OnActivitySkip : AbstractProcessCallback, BridaNia.Model.Logic.ICallback {
            /// <summary>
            /// DebuggerNonUserCode makes the debugger step over this long chain of type tests.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // Each branch compares the generic argument with one type for exact equality, not
                // assignability. Asking for a subclass of AbstractNode therefore does not reuse
                // this answer and falls through to the final check. A newly supported element type
                // needs its own branch here.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode)) {
                    // Inside this method the name Type refers to the generic parameter, not
                    // System.Type, so typeof(Type) gives the requested element type. Shown nodes
                    // are yielded first here, so a caller reading in order looks there before the
                    // hidden nodes.
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Without this yield break, enumeration would go on into the later branches
                    // and end at the check for unknown types, even though this type was handled.
                    yield break;
                }
                // This branch lists the hidden-node collection first, the reverse of the
                // AbstractNode branch. A caller that stops at its first match may see different
                // results depending on that order.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractQueryRecord)) {
                    // Query records are offered both node collections but neither the local
                    // variables nor the metadata collection.
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables are the only concrete type here that may also live in the action
                // flow's local variables. Local variables are listed first, so they are searched
                // before either node collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable)) {
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // This branch yields three items. Other branches yield the same three
                    // collections in a different order; IObjectWithChangeTracking, for example,
                    // puts local variables last.
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Widgets are only ever reported under the nodes shown in the tree. The
                // hidden-node collection is never offered for this type.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Argument is matched by its own class and gets both node collections, shown
                // first. This is the same pair in the same order as the AbstractNode branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Argument)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The branches from Assignment through Filter all yield hidden nodes first and
                // shown nodes second. Each type is tested on its own, so changing one of these
                // branches does not carry over to the others.
                if (typeof(Type) == typeof(ServiceStudio.Model.Assignment)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // For AttributeReference, a caller that takes only the first item gets the
                // hidden-node collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.AttributeReference)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // For AttributeSort the result has two items: the hidden-node collection at index
                // 0 and the shown one at index 1.
                if (typeof(Type) == typeof(ServiceStudio.Model.AttributeSort)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The class tested here is the one in the DataSetOperations namespace. A type with
                // the same short name in another namespace is a different Type object and does not
                // match this branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.DataSetOperations.AddSource)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // DataSource follows the same hidden-then-shown pattern as the branches around it.
                if (typeof(Type) == typeof(ServiceStudio.Model.DataSource)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Filter is the last of this run of hidden-first pairs. The preparation flow and
                // IAction branches after it each yield a single collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Filter)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Preparation flows get a single collection. A caller that enumerates this result
                // sees exactly one item.
                if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractPreparationFlow)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Actions are reported only under the nodes shown in the tree.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ICompositeWidget yields one item, the shown-node collection, as IAction does
                // just above.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reaching this branch means every earlier comparison has already failed. The
                // comparisons run in source order when the caller first asks for an item.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IDownloadAndOpenTarget gets the same two collections as IDestination just above,
                // but in the reverse order, with shown nodes first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The widget interfaces from here through IInlineExpressionWidget each yield only
                // the shown-node collection. AbstractWidget and IWidget give the same answer.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputOrOutputParameter and IInputParameter get both node collections, shown
                // first. Local variables are not offered to either type.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Consumers and providers of input parameters get the same shown-then-hidden pair,
                // in two separate branches.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This is the only branch that yields the flow's metadata collection. It also
                // yields all three of the other collections, so an intermediate object may be
                // found in any of the four. The metadata collection comes first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // After this yield the result for IIntermediateObject holds four items, which
                    // is the most any branch yields.
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // A caller that iterates this result for INodeWithFlowInNameUsedInReference
                // searches the shown nodes alone and never the hidden ones.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithCalculatedName uses the hidden-first pair, with no local variables.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Change-tracked objects may also sit in local variables, which are listed last
                // here after both node collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // Objects with a default value are offered local variables and the shown nodes
                // only. The hidden-node collection is left out for this type, unlike the other
                // variable-related interfaces.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithDestinationProperty matches the IDestination branch above in content
                // and in order: hidden nodes, then shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with a licensed cache get the shown-then-hidden pair and no local
                // variables.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with metadata are offered the two node collections plus local variables.
                // The flow's metadata collection is not listed for this type.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // These are the same three collections, in the same order, as the
                // IObjectWithMetadata branch just above.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // Type conversions are looked for in the two node collections only.
                // IObjectWithTypeProperty just below also includes local variables.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // For typed objects the hidden nodes are listed first, then local variables, then
                // the shown nodes. This order is unlike the other three-collection branches.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithWritableLabel gets the two node collections, hidden first. Unlike
                // IObjectWithWritableName below, it leaves out local variables.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with a writable name cover nodes and local variables alike, so all three
                // collections are listed.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // IParameter yields the shown-then-hidden pair, as IInputParameter and
                // IInputOrOutputParameter do above. Each of these interfaces is answered by its
                // own branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The record and record-list composite widget interfaces each yield only the shown
                // nodes, the same answer as ICompositeWidget.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Elements referred to by name may be nodes or local variables, so all three
                // collections are yielded.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // IReferenceableElement gets both node collections but not local variables.
                // IReferedByName just above does include local variables.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IRefreshQueryTarget, ITestableObject and ITypeSuggestionsProvider further down
                // all yield the same shown-then-hidden pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ITableOperation is one of the interfaces that put the hidden nodes first, so its
                // first item differs from that of ITestableObject just below.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Tree elements with a type hierarchy root may appear in both node collections and
                // in local variables.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Watchable objects may be found in both node collections and in local variables.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // IWidget gets the same single collection as AbstractWidget. Since matching is
                // exact, each type needs its own entry.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JoinCondition and Links.Condition both use the hidden-first pair. The second
                // test names the Condition class of the Links namespace, so a Condition type
                // declared elsewhere does not match.
                if (typeof(Type) == typeof(ServiceStudio.Model.JoinCondition)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Content nodes are only reported under the shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractDataSet yields shown nodes first and hidden nodes second. The DataSet
                // class further down yields the reverse order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractExecuteAction yields hidden nodes, then shown nodes. The concrete node
                // classes from AdvancedQuery to Switch repeat this pair and order, with
                // QueueBulkSMS as the one exception.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Go-to-destination nodes match the IDestination branch in content and order, but
                // this branch is reached only when this exact class is requested.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractQuery lists shown nodes first. AdvancedQuery and SimpleQuery below list
                // hidden nodes first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SMS and web content node types each have a separate branch yielding the shown
                // nodes only, because a subtype never matches its base type's branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AdvancedQuery yields hidden nodes, then shown nodes. AdvancedQueryParameter near
                // the end uses the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // For Assign, a caller that takes the first item gets the hidden-node collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // A Comment node may be looked for in either node collection, with hidden nodes
                // first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // DataSet reverses the order given for AbstractDataSet above. A caller asking for
                // the abstract type and one asking for DataSet get the same two collections in
                // opposite order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ExcelToRecordList and RecordListToExcel further down have identical branches,
                // each yielding hidden nodes, then shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // For example, asking for ServiceStudio.Model.Nodes.If fails every comparison
                // above and then yields two items: hidden nodes, then shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JSONDeserialize and JSONSerialize have identical branches. Both are needed
                // because neither type matches the other's test.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS is reported only under the shown nodes. By contrast,
                // QueueInteractiveSMS just below may also be found among the hidden nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Interactive SMS queueing is offered both node collections, with the hidden nodes
                // first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SimpleQuery, SimpleQueryRecord and SimpleQueryParameter below all yield hidden
                // nodes, then shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Start, like the other concrete nodes here, is tested only after every interface
                // branch above has failed. The chain of comparisons is therefore longest for the
                // types near the end.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Switch is the last node class. The branches that follow cover query records and
                // parameters.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SimpleQueryRecord yields hidden nodes, then shown nodes, the same as
                // AbstractQueryRecord near the top.
                if (typeof(Type) == typeof(ServiceStudio.Model.SimpleQueryRecord)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Abstract input parameters are reported only under the shown nodes. Query
                // parameters below are also offered the hidden nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Query parameters of every kind list the hidden nodes before the shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractQueryParameter)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AdvancedQueryParameter repeats the answer given for AbstractQueryParameter just
                // above. The exact-type test still needs this separate branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AdvancedQueryParameter)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This is the last explicitly supported type. Anything after it falls to the final
                // check.
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SimpleQueryParameter)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Any type that none of the branches above matched ends up here, including a
                // subclass or implementer of a listed type, since every branch tests exact type
                // identity. The check runs only once the caller has enumerated past all the
                // earlier branches. Whatever it does, this iterator yields nothing for such a type
                // after the call.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        #endregion
    }
}
