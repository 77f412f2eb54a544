/*
 * Keeps a tree view's state consistent across rebuilds and selection changes, and maps drag
 * positions to drop decorations. BuildNodeState and ToNodeEntry call each other to record, for
 * each expanded node, its display name, its expansion flag and its children's records keyed by
 * display name. SyncExpansion walks the current tree against such a record and restores expansion;
 * when exactly one child lost its name, it falls back to FindUnmatchedChildState. UpdateSelection
 * records the visible predecessors of the selected nodes before refreshing, so that if the refresh
 * empties the selection it can select a reachable predecessor. The small nested classes hold the
 * captured values that the LINQ pipelines and Apply calls use as method-group delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.View;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Presenter {
    public partial class TreePresenter<ObjectType> : ITreePresenter<ObjectType>, IBasePresenter, IDisposable
        where ObjectType : class, ICommandTarget {

        #region Private inner classes

        /// <summary>
        /// A null position, or any value other than Before, After or In, gives None, so a drag over
        /// no particular spot draws no marker; for example In gives Box.
        /// </summary>
        private ServiceStudio.View.DragDropDecoration ToDragDropDecoration(ServiceStudio.View.RelativePosition? position) {
            switch (position) {
                case ServiceStudio.View.RelativePosition.Before: return ServiceStudio.View.DragDropDecoration.TopLine;
                case ServiceStudio.View.RelativePosition.After: return ServiceStudio.View.DragDropDecoration.BottomLine;
                case ServiceStudio.View.RelativePosition.In: return ServiceStudio.View.DragDropDecoration.Box;
                default: return ServiceStudio.View.DragDropDecoration.None;
            }
        }

        /// <summary>
        /// Immutable record of one node's display name and expansion flag, plus its children's
        /// records keyed by display name. It is built by BuildNodeState and read back by
        /// SyncExpansion.
        /// </summary>
        private struct ChildrenSnapshot {

            private readonly string displayName;

            private readonly bool isExpanded;

            /// <summary>
            /// Null when the node was collapsed or had no children at capture time; SyncExpansion
            /// treats null and empty alike.
            /// </summary>
            private readonly System.Collections.Generic.IDictionary<string, TreePresenter<ObjectType>.ChildrenSnapshot> childStates;

            public ChildrenSnapshot(ServiceStudio.View.TreeViewNode<ObjectType> node, System.Collections.Generic.IDictionary<string, TreePresenter<ObjectType>.ChildrenSnapshot> childStates) {
                this.displayName = node.DisplayName;
                this.isExpanded = node.IsExpanded;
                this.childStates = childStates;
            }

            public readonly string DisplayName { get {
                    return this.displayName;
                } }

            public readonly bool IsExpanded { get {
                    return this.isExpanded;
                } }

            public readonly System.Collections.Generic.IDictionary<string, TreePresenter<ObjectType>.ChildrenSnapshot> ChildStates { get {
                    return this.childStates;
                } }
        }

        /// <summary>
        /// Mutable holder for the label, decoration, drag info and allowed drop types of the drag
        /// in progress; its setters store values without checking them.
        /// </summary>
        private class DragState {

            private string label;

            private ServiceStudio.View.DragDropDecoration decoration;

            private ServiceStudio.DragDrop.DragInfo dragInfo;

            private ServiceStudio.DragDrop.AllowedDropTypes allowedDropTypes;

            public string Label { get {
                    return this.label;
                }
                set {
                    this.label = value;
                } }

            public ServiceStudio.View.DragDropDecoration Decoration { get {
                    return this.decoration;
                }
                set {
                    this.decoration = value;
                } }

            public ServiceStudio.DragDrop.DragInfo DragInfo { get {
                    return this.dragInfo;
                }
                set {
                    this.dragInfo = value;
                } }

            public ServiceStudio.DragDrop.AllowedDropTypes AllowedDropTypes { get {
                    return this.allowedDropTypes;
                }
                set {
                    this.allowedDropTypes = value;
                } }
        }
        #endregion
        #region Private methods

        /// <summary>
        /// Only expanded nodes with children are descended into, so collapsed subtrees cost one
        /// entry each. For example, an expanded root with a collapsed child A and an expanded child
        /// B holding C gives {A: collapsed, null; B: expanded, {C: ...}}. ToDictionary throws if
        /// two siblings share a display name.
        /// </summary>
        private ChildrenSnapshot BuildNodeState(ServiceStudio.View.TreeViewNode<ObjectType> node) {
            System.Collections.Generic.IDictionary<string, TreePresenter<ObjectType>.ChildrenSnapshot> childStates = null;
            if (node.IsExpanded && node.HasChildren)
                childStates = node.Children.Select(this.ToNodeEntry).ToDictionary(DelegateCache.Shared.GetEntryKey, DelegateCache.Shared.GetEntryValue);
            return new TreePresenter<ObjectType>.ChildrenSnapshot(node, childStates);
        }

        /// <summary>
        /// Expansion is applied before the children are checked, so the node's own flag is restored
        /// even when nothing below it matches. Children whose names are missing from the record
        /// keep their current state unless the single-unmatched rule below applies.
        /// </summary>
        private void SyncExpansion(ServiceStudio.View.TreeViewNode<ObjectType> node, TreePresenter<ObjectType>.ChildrenSnapshot state) {
            if (node.IsExpanded != state.IsExpanded)
                node.IsExpanded = state.IsExpanded;
            // With null ChildStates the lifted comparison null > 0 is false, so nodes recorded as
            // collapsed or childless are not descended into.
            if ((state.ChildStates?.Count > 0) && node.IsExpanded && node.HasChildren) {
                System.Collections.Generic.List<ServiceStudio.View.TreeViewNode<ObjectType>> unmatchedChildren = new System.Collections.Generic.List<ServiceStudio.View.TreeViewNode<ObjectType>>();
                foreach (ServiceStudio.View.TreeViewNode<ObjectType> child in node.Children) {
                    TreePresenter<ObjectType>.ChildrenSnapshot childState;
                    if (state.ChildStates.TryGetValue(child.DisplayName, out childState))
                        this.SyncExpansion(child, childState);
                    else
                        unmatchedChildren.Add(child);
                }
                // This handles one child whose name changed. For example, a record {A, B, C}
                // against current children {A, B, D} leaves D unmatched with counts 3 and 3, so D
                // gets C's state. With two or more unmatched children, none of them is restored.
                if ((unmatchedChildren.Count == 1)
                            && (state.ChildStates.Count == node.Children.Count)) {
                    TreePresenter<ObjectType>.ChildrenSnapshot unmatchedState = this.FindUnmatchedChildState(node, state);
                    this.SyncExpansion(unmatchedChildren.First(), unmatchedState);
                }
            }
        }

        /// <summary>
        /// Returns the state of the one record entry whose key no current child has. Single
        /// requires exactly one such entry and throws if there are none or several.
        /// </summary>
        private TreePresenter<ObjectType>.ChildrenSnapshot FindUnmatchedChildState(ServiceStudio.View.TreeViewNode<ObjectType> node, TreePresenter<ObjectType>.ChildrenSnapshot state) {
            TreePresenter<ObjectType>.NodeChildMatchContext matchContext = new TreePresenter<ObjectType>.NodeChildMatchContext();
            matchContext.ancg = node;
            return state.ChildStates.Where(matchContext.MatchesChildKey).Single().Value;
        }

        private System.Collections.Generic.IEnumerable<ServiceStudio.View.TreeViewNode<ObjectType>> GetVisibleNodes(ServiceStudio.View.TreeViewNode<ObjectType> node) {
            return this.GetVisibleDescendants(node);
        }

        /// <summary>
        /// The predecessor chains are taken before PerformChange, so the fallback works from the
        /// tree as it was before the refresh. Selected nodes that IsChildOf places under another
        /// selected node are dropped first, so only the top of each selected branch gives a chain.
        /// Each chain is its own array, and a HashSet compares arrays by reference, so equal chains
        /// are not merged.
        /// </summary>
        private void UpdateSelection() {
            TreePresenter<ObjectType>.SelectionFilter selectionFilter = new TreePresenter<ObjectType>.SelectionFilter();
            selectionFilter.Nodes = this.SelectedNodes.ToArray();
            System.Collections.Generic.HashSet<ServiceStudio.View.TreeViewNode[]> predecessors = selectionFilter.Nodes
                .Where(selectionFilter.IsNotDescendantOfSelection)
                .Select(DelegateCache.Shared.GetVisiblePredecessors)
                .LegacyToHashSet();
            this.PerformChange(this.RefreshAllNodes, ServiceStudio.View.NodeChangedReason.Unknown);
            // Only when the refresh leaves nothing selected does this pick, for each chain, its
            // first reachable node, skipping chains where none is reachable. nodesToSelect is a
            // deferred query, so Apply and SetSelection each run it again.
            if (this.SelectedNodes.IsEmpty()) {
                IEnumerable<TreeViewNode<ObjectType>> nodesToSelect = predecessors
                    .Select(this.FirstVisibleNode)
                    .Where(DelegateCache.Shared.IsNotNull)
                    .Cast<TreeViewNode<ObjectType>>();
                nodesToSelect.Apply(DelegateCache.Shared.SelectNode);
                SetSelection(nodesToSelect);
            }
            // Raised on every call, whether or not the selection changed; lastSelectedNode is then
            // scrolled into view once and cleared, so a later call doesn't scroll to it again.
            this.SelectionChangedProgramatically?.Invoke();
            if (this.lastSelectedNode != null) {
                this.view.BringNodeIntoView(this.GetNodeKey(this.lastSelectedNode));
                this.lastSelectedNode = null;
            }
        }

        /// <summary>
        /// Both dictionaries are copied to arrays first so that refresh calls can add or remove
        /// entries during the loops. The Contains check skips a node that an earlier RefreshNode in
        /// this loop already removed. Folders are refreshed after objects, and the empty message is
        /// updated last, once every node is current.
        /// </summary>
        private void RefreshAllNodes() {
            ServiceStudio.View.TreeViewNode<ObjectType>[] objectNodes = this.NodesByObject.Values.ToArray();
            foreach (TreeViewNode<ObjectType> node in objectNodes) {
                if (this.IsRootNodeValid(node))
                    this.RefreshNodeDisplay(node);
                else {
                    if (this.NodesByObject.Values.Contains(node))
                        this.RefreshNode(node);
                }
            }
            ServiceStudio.View.TreeViewNode<ObjectType>[] folderNodes = this.NodesByFolder.Values.ToArray();
            foreach (TreeViewNode<ObjectType> folderNode in folderNodes)
                this.RefreshNodeDisplay(folderNode);
            this.UpdateEmptyMessage();
        }
        #endregion
        #region EventHandlers-Callers

        /// <summary>
        /// Returns the first node in the chain that passes IsSelectableNode, or null when none
        /// does; UpdateSelection filters out those nulls.
        /// </summary>
        private ServiceStudio.View.TreeViewNode FirstVisibleNode(ServiceStudio.View.TreeViewNode[] nodes) {
            return nodes.FirstOrDefault(this.IsSelectableNode);
        }

        /// <summary>
        /// Checks reachability rather than visibility; the cast throws InvalidCastException if
        /// given a node that isn't a TreeViewNode&lt;ObjectType&gt;.
        /// </summary>
        private bool IsSelectableNode(ServiceStudio.View.TreeViewNode node) {
            return this.IsNodeReachable((ServiceStudio.View.TreeViewNode<ObjectType>)node);
        }

        private bool CanDropOn(ServiceStudio.View.TreeViewNode<ObjectType> node) {
            return this.IsNodeVisible(node);
        }

        /// <summary>
        /// Gives the same sequence as GetVisibleNodes, since both return GetVisibleDescendants of
        /// the node.
        /// </summary>
        private System.Collections.Generic.IEnumerable<ServiceStudio.View.TreeViewNode<ObjectType>> GetNodes(ServiceStudio.View.TreeViewNode<ObjectType> node) {
            return this.GetVisibleDescendants(node);
        }

        /// <summary>
        /// Pairs the child's display name with its recursive record; the key feeds ToDictionary in
        /// BuildNodeState.
        /// </summary>
        private KeyValuePair<string, TreePresenter<ObjectType>.ChildrenSnapshot> ToNodeEntry(ServiceStudio.View.TreeViewNode<ObjectType> node) {
            return new KeyValuePair<string, TreePresenter<ObjectType>.ChildrenSnapshot>(node.DisplayName, this.BuildNodeState(node));
        }

        #endregion

        /// <summary>
        /// Captured state for upserting each root object. Run only ever clears AllVisible, so
        /// AllVisible reports anything only if the caller sets it to true before Run.
        /// </summary>
        private sealed class AddRootsState {
            public System.Collections.Generic.IEnumerable<ObjectType> Objects;
            public TreePresenter<ObjectType> Presenter;
            public bool AllVisible;
            public System.Action<ObjectType> ObjectAction;
            public AddRootsState(){}

            internal void Run(){
                // The delegate is built on first use and cached in ObjectAction, so repeated runs
                // reuse it.
                this.Objects.Apply(this.ObjectAction ?? (this.ObjectAction = this.CheckObject));
            }

            internal void CheckObject(ObjectType obj){
                if(!this.Presenter.UpsertNode(obj))this.AllVisible=false;
            }
        }

        /// <summary>
        /// Captured state for upserting each folder root through the presenter, in the order
        /// Folders yields them.
        /// </summary>
        private sealed class AddFolderRootsState {
            public System.Collections.Generic.IEnumerable<ServiceStudio.View.TreeFolder<ObjectType>> Folders;
            public TreePresenter<ObjectType> Presenter;
            public AddFolderRootsState(){}

            internal void ApplyToFolders(){
                this.Folders.Apply(this.Presenter.UpsertFolderNode);
            }
        }

        /// <summary>
        /// Matches folder nodes by folder name rather than by instance, so two folders with equal
        /// names both match; non-folder nodes never match, and Folder must be set first.
        /// </summary>
        private sealed class FolderNameMatch {
            public ServiceStudio.View.TreeFolder<ObjectType> Folder;
            public FolderNameMatch(){}

            internal bool MatchesFolderName(ServiceStudio.View.TreeViewNode<ObjectType> node){
                return node.IsFolder&&node.Folder.Name==this.Folder.Name;
            }
        }

        /// <summary>
        /// Holds the selected nodes so that IsNotDescendantOfSelection can test one node against
        /// all of them.
        /// </summary>
        private sealed class SelectionFilter {
            public ServiceStudio.View.TreeViewNode<ObjectType>[] Nodes;
            public SelectionFilter(){}

            /// <summary>
            /// True when no other selected node is reported by IsChildOf as an ancestor of this
            /// node. For example, with A and its child B both selected, only A passes.
            /// </summary>
            internal bool IsNotDescendantOfSelection(ServiceStudio.View.TreeViewNode<ObjectType> node){
                TreePresenter<ObjectType>.ChildOfNode childOfNode = new TreePresenter<ObjectType>.ChildOfNode();
                childOfNode.Node=node;
                return !this.Nodes.Any(childOfNode.IsChildOfNode);
            }
        }

        private sealed class ChildOfNode {
            public ServiceStudio.View.TreeViewNode<ObjectType> Node;
            public ChildOfNode(){}

            /// <summary>
            /// The stored Node is tested against each candidate, so Any asks whether Node is under
            /// some selected node.
            /// </summary>
            internal bool IsChildOfNode(ServiceStudio.View.TreeViewNode<ObjectType> candidate){
                return this.Node.IsChildOf<ObjectType>(candidate);
            }
        }

        /// <summary>
        /// Reconciles the nodes' IsSelected flags with a requested selection, then notifies the
        /// view and listeners.
        /// </summary>
        private sealed class SelectionState {
            public TreePresenter<ObjectType> Presenter;
            public System.Collections.Generic.IEnumerable<ServiceStudio.View.TreeViewNode<ObjectType>> Nodes;
            public SelectionState(){}

            internal bool SyncSelection(){
                if (!this.Presenter.Parameters.AllowMultipleSelection)
                    this.Nodes = this.Nodes.FirstIfSingleOrDefault().ToEnumerable();
                // SequenceEqual is order-sensitive, so selecting the same nodes in another order
                // still counts as a change and raises the event.
                bool hadSelectionChanged = !this.Nodes.SequenceEqual(this.Presenter.SelectedNodes);
                HashSet<TreeViewNode<ObjectType>> nodesToSelect = new HashSet<TreeViewNode<ObjectType>>(this.Nodes);
                List<TreeViewNode<ObjectType>> previousSelection = this.Presenter.SelectedNodes.ToList();
                // Each previously selected node is either kept, which removes it from
                // nodesToSelect, or deselected. For example, previous {A, B} and requested {B, C}
                // deselect A, leave B alone and leave only C in the set to select below.
                while (!previousSelection.IsEmpty<TreeViewNode<ObjectType>>()) {
                    TreeViewNode<ObjectType> currentNode = previousSelection.Last();
                    previousSelection.RemoveLast<TreeViewNode<ObjectType>>();
                    if (!nodesToSelect.Remove(currentNode))
                        currentNode.IsSelected = false;
                }
                foreach (TreeViewNode<ObjectType> newNodeOnTop in nodesToSelect)
                    newNodeOnTop.IsSelected = true;
                // By this point previousSelection has been emptied by the loop, so the check
                // asserts that at most one node is newly selected in single-selection mode.
                if (!this.Presenter.Parameters.AllowMultipleSelection)
                    DebugExtensions.MustBeTrue((nodesToSelect.Count - previousSelection.Count <= 1));
                // The view and SelectionChanged get node keys in the requested order, and only
                // when the sequence differs from the previous one.
                if (hadSelectionChanged) {
                    string[] selectedObjs = this.Nodes.Select(this.Presenter.GetNodeKey).ToArray();
                    this.Presenter.view.SelectedObjects = selectedObjs;
                    var selectionChanged = this.Presenter.SelectionChanged;
                    if (selectionChanged != null)
                        selectionChanged.Invoke(selectedObjs);
                }
                return hadSelectionChanged;
            }
        }

        /// <summary>
        /// Stateless helpers; the Shared instance supplies method groups, such as GetEntryKey and
        /// SelectNode, to the LINQ pipelines above.
        /// </summary>
        [System.Serializable()]
        private sealed class DelegateCache {

            public static readonly TreePresenter<ObjectType>.DelegateCache Shared = new TreePresenter<ObjectType>.DelegateCache();

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, bool> NodeSelectedFilter;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, ObjectType> NodeObjectSelector;

            public static System.Action<string[]> SelectionHandler;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, ServiceStudio.View.TreeViewNode[]> VisiblePredecessorsSelector;

            public static System.Func<ServiceStudio.View.TreeViewNode, bool> NotNullFilter;

            public static System.Action<ServiceStudio.View.TreeViewNode<ObjectType>> NodeSelectAction;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, ServiceStudio.View.TreeViewNode<ObjectType>> ParentSelector;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, bool> EmptyVisibleLeafFilter;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, bool> LeafFilter;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, bool> ExpandedFilter;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, bool> FolderFilter;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, bool> ExpandableFolderFilter;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, bool> FolderChildrenFilter;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, ObjectType> ItemObjectSelector;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, object, bool> FolderOrDataMatcher;

            public static System.Func<BridaNia.RuntimeCommon.Pair<ServiceStudio.View.TreeViewNode<ObjectType>, int>, int> NegatedSecondSelector;

            public static System.Func<BridaNia.RuntimeCommon.Pair<ServiceStudio.View.TreeViewNode<ObjectType>, int>, ServiceStudio.View.TreeViewNode<ObjectType>> PairFirstSelector;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, bool> CollapsedFilter;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, ServiceStudio.DragDrop.IDraggableObject> DraggableSelector;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, bool> DraggableFilter;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, bool> FolderItemFilter;

            public static System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, bool> ShownFilter;

            public static System.Func<KeyValuePair<string, TreePresenter<ObjectType>.ChildrenSnapshot>, string> EntryKeySelector;

            public static System.Func<KeyValuePair<string, TreePresenter<ObjectType>.ChildrenSnapshot>, TreePresenter<ObjectType>.ChildrenSnapshot> EntryValueSelector;

            public DelegateCache() {
            }
            
            /// <summary>
            /// True only for a visible node that is neither a folder nor has children.
            /// </summary>
            internal bool IsEmptyVisibleLeaf(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return node.IsVisible&&!node.IsFolder&&!node.HasChildren;
            }

            internal ObjectType GetNodeObject(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return node.Object;
            }

            internal void HandleSelectedObjects(string[] selectedObjects) {
            }

            /// <summary>
            /// Builds the array at once, so the chain stays fixed even if the tree changes later,
            /// which UpdateSelection needs across its refresh.
            /// </summary>
            internal ServiceStudio.View.TreeViewNode[] GetVisiblePredecessors(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return node.GetAllVisiblePredecessors().ToArray();
            }

            internal bool IsNotNull(ServiceStudio.View.TreeViewNode node) {
                return (node != null);
            }

            internal void SelectNode(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                node.IsSelected = true;
            }

            internal ServiceStudio.View.TreeViewNode<ObjectType> GetParent2(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return node.Parent;
            }

            internal bool IsExpandedNode(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return node.IsExpanded;
            }

            internal bool IsVisibleNode(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return node.IsVisible;
            }

            internal bool IsExpandableFolder(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return node.IsFolder&&node.HasChildren;
            }

            internal bool HasFolderChildren(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return node.IsFolder&&node.HasChildren;
            }

            internal bool IsLeafNode(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return !node.IsFolder;
            }

            internal bool IsFolderNode(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return node.IsFolder;
            }

            internal ObjectType GetItemObject(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return node.Object;
            }

            internal bool MatchesFolderOrData(ServiceStudio.View.TreeViewNode<ObjectType> node, object data) {
                // Picks the first non-null of Folder, AdhocData or Object and compares it with
                // object.Equals. For example, a node with no folder but with adhoc data is matched
                // on that data, never on its object.
                return object.Equals((node.Folder as object ?? (object)node.AdhocData ?? node.Object), data);
            }

            /// <summary>
            /// Negates the pair's number, for example 3 gives -3, so sorting ascending on this key
            /// orders pairs by descending number.
            /// </summary>
            internal int NegateSecond(BridaNia.RuntimeCommon.Pair<ServiceStudio.View.TreeViewNode<ObjectType>, int> pair) {
                return -pair.Second;
            }

            internal ServiceStudio.View.TreeViewNode<ObjectType> GetPairFirst(BridaNia.RuntimeCommon.Pair<ServiceStudio.View.TreeViewNode<ObjectType>, int> pair) {
                return pair.First;
            }

            internal bool IsCollapsedNode(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                // A null node counts as not collapsed.
                return (node != null)&&!node.IsExpanded;
            }

            internal ServiceStudio.DragDrop.IDraggableObject GetDraggableObject(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return node.AsDraggableObject;
            }

            internal bool HasDraggableObject(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return (node.AsDraggableObject != null);
            }

            internal bool IsFolderItem(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return node.IsFolder;
            }

            internal bool IsNodeShown(ServiceStudio.View.TreeViewNode<ObjectType> node) {
                return node.IsVisible;
            }

            internal string GetEntryKey(KeyValuePair<string, TreePresenter<ObjectType>.ChildrenSnapshot> entry) {
                return entry.Key;
            }

            internal TreePresenter<ObjectType>.ChildrenSnapshot GetEntryValue(KeyValuePair<string, TreePresenter<ObjectType>.ChildrenSnapshot> entry) {
                return entry.Value;
            }
        }

        /// <summary>
        /// Holds the node whose current children MatchesChildKey compares against; ancg must be set
        /// before the predicate runs.
        /// </summary>
        private sealed class NodeChildMatchContext {
            public ServiceStudio.View.TreeViewNode<ObjectType> ancg;

            /// <summary>
            /// True for a snapshot entry whose name no current child of the node has.
            /// </summary>
            internal bool MatchesChildKey(System.Collections.Generic.KeyValuePair<string, TreePresenter<ObjectType>.ChildrenSnapshot> entry) {
                // Scans every child for each entry, so the cost is entries times children;
                // comparison is by exact display-name string.
                return !ancg.Children.Any(child => child.DisplayName == entry.Key);
            }
        }

        /// <summary>
        /// Expands every ancestor of the node, so that the node itself is shown.
        /// </summary>
        private void ExpandAncestors(ServiceStudio.View.TreeViewNode<ObjectType> node) {
            // The loop stops at the root, whose Parent is null; the node's own expansion is left
            // as it is, and a root node changes nothing.
            for (var parent = node.Parent; parent != null; parent = parent.Parent)
                parent.IsExpanded = true;
        }

        private sealed partial class FilterState {
            /// <summary>
            /// A plain bag of captured values for one filter operation: the presenter, the
            /// telemetry event name, separate telemetry parameter factories for the general,
            /// no-match, match and reset cases, and the node predicate.
            /// </summary>
            public TreePresenter<ObjectType> Presenter;

            public string EventName;

            public System.Func<ServiceStudio.Telemetry.Data.TelemetryParameters> ParametersFactory;

            public System.Func<ServiceStudio.Telemetry.Data.TelemetryParameters> NoMatchTelemetry;

            public System.Func<ServiceStudio.View.TreeViewNode<ObjectType>, bool> NodeFilter;

            public System.Func<ServiceStudio.Telemetry.Data.TelemetryParameters> MatchTelemetry;

            public System.Func<ServiceStudio.Telemetry.Data.TelemetryParameters> ResetTelemetry;

            public FilterState(){}
        }
    }
}
