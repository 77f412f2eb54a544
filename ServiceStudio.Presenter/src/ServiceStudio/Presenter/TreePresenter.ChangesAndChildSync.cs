/*
 * Keeps a tree's child nodes in step with the objects, folders and ad hoc data they show, and
 * batches node edits so listeners hear about them once. Edits run inside PerformChange or
 * EvaluateGuarded, which count nesting depth and notify only when the outermost call ends.
 * RefreshChildren and SyncChildNodes compare generation stamps to skip unchanged parents unless
 * IsForcedRefresh is set. SyncChildNodes reuses nodes whose data is still present, creates nodes
 * for new data and drops stale ones, then reorders the list while keeping selection. Subscribed
 * check and expand events feed back into these paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ServiceStudio.Commands;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Presenter
{
    public partial class TreePresenter<ObjectType> : ITreePresenter<ObjectType>, IBasePresenter, IDisposable where ObjectType : class, ICommandTarget
    {
        /// <summary>
        /// Only hidden children are re-tested, so a child that is already visible stays visible.
        /// Recursion goes only into children that are visible and expanded.
        /// </summary>
        private void UpdateChildVisibility(TreeViewNode<ObjectType> node)
        {
            foreach (var child in node.Children)
            {
                if (!child.IsVisible)
                    child.IsVisible = IsNodeVisible(child);
                if (child.IsVisible && child.IsExpanded)
                    UpdateChildVisibility(child);
            }
        }

        private void BeginChange(ref int counter)
        {
            Interlocked.Increment(ref counter);
        }

        /// <summary>
        /// The action runs only when this call brings the counter back to zero, which means only
        /// the outermost of nested changes fires it.
        /// </summary>
        private void EndChange(ref int counter, Action action)
        {
            Interlocked.Decrement(ref counter);
            if (counter == 0)
                action();
        }

        /// <summary>
        /// The finally block keeps the counter balanced and still raises the change notification
        /// when the action throws.
        /// </summary>
        private void PerformChange(Action action, NodeChangedReason changedReason = NodeChangedReason.None)
        {
            try
            {
                BeginChange(ref updateCount);
                action();
            }
            finally
            {
                EndChange(ref updateCount, new ChangeClosure { Presenter = this, Reason = changedReason }.RaiseNodesChanged);
            }
        }

        /// <summary>
        /// Each nested call has its own shouldUpdate, but only the outermost call's lambda runs. If
        /// the action throws, shouldUpdate stays false and the view is not told.
        /// </summary>
        private void EvaluateGuarded(Func<bool> action)
        {
            bool shouldUpdate = false;
            try
            {
                BeginChange(ref refreshCount);
                shouldUpdate = action();
            }
            finally
            {
                EndChange(ref refreshCount, () =>
                {
                    if (shouldUpdate)
                        ((ITreeViewModule)view).SelectedNodesChanged();
                });
            }
        }

        private void RefreshChildren(TreeViewNode<ObjectType> node, IViewBoundList<TreeViewNode<ObjectType>> children)
        {
            // A ChildrenGeneration of -1 means the children were never built, so it never matches
            // and a first build always runs.
            if (!IsForcedRefresh && node.ChildrenGeneration != -1 && node.ChildrenGeneration == node.Generation)
                return;

            // The stamp is set before the sync, so a re-entrant call for the same node during the
            // sync returns at once.
            node.ChildrenGeneration = node.Generation;
            bool isTypeHierarchyRoot = IsTypeHierarchyRoot(node);
            // The snapshot has to be taken before SyncChildNodes changes the children, so
            // SyncExpansion can restore expansion from the earlier state.
            ChildrenSnapshot snapshot = isTypeHierarchyRoot ? BuildNodeState(node) : default;

            PerformChange(() =>
            {
                SyncChildNodes(children, node);
                if (isTypeHierarchyRoot)
                    SyncExpansion(node, snapshot);
            });
        }

        private void SetCheckedRecursive(TreeViewNode<ObjectType> node, bool? isChecked)
        {
            // The leaf children of a folder are set together in one SetFolderChecked call, and
            // subfolders are handled by recursion.
            if (node.IsFolder && node.HasChildren)
            {
                var children = SafeGetChildrenEvenWhenCollapsed(node);
                var leafChildren = children.Where(n => !n.IsFolder);
                var folderChildren = children.Where(n => n.IsFolder);
                SetFolderChecked(leafChildren.Select(n => n.Object), isChecked);
                folderChildren.Apply(folder => SetCheckedRecursive(folder, isChecked));
            }
            else
            {
                SetObjectChecked(node.Object, isChecked);
            }

            // This runs at every recursion level, deepest folders first. The last call is for the
            // node that was passed in first, so that node is the one left selected.
            SelectSingleNode(node);
        }

        private void SubscribeNodeEvents(TreeViewNode node)
        {
            node.IsCheckedChanged += OnNodeCheckedChanged;
            node.IsExpandedChanged += OnNodeExpandedChanged;
        }
        private void UnsubscribeNodeEvents(TreeViewNode node)
        {
            node.IsCheckedChanged -= OnNodeCheckedChanged;
            node.IsExpandedChanged -= OnNodeExpandedChanged;
        }

        private TreeViewNode<ObjectType> CreateNodeFor(TreeViewNode<ObjectType> parentNode, object unknown)
        {
            DebugExtensions.MustBeSet(parentNode);

            // The order of these tests matters. Data that is both an ObjectType and ad hoc data
            // becomes an object node, and anything that matches neither fails the TreeFolder cast.
            if (unknown as ObjectType is { } obj)
                return PrepareNode(TreeViewNode<ObjectType>.ForObject(parentNode, obj, ObjectSupportsInPlaceEditing(obj), HasIndeterminateCheckbox(obj)));
            if (unknown is IAdhocTreeViewNodeData notObj)
                return PrepareNode(TreeViewNode<ObjectType>.ForAdhocData(parentNode, notObj, AdhocDataSupportsInPlaceEditing(notObj)));
            return PrepareNode(TreeViewNode<ObjectType>.ForFolder(parentNode, (TreeFolder<ObjectType>)unknown));
        }

        private void SyncChildNodes(IViewBoundList<TreeViewNode<ObjectType>> nodes, TreeViewNode<ObjectType> node)
        {
            var generation = GetNodeId(node);
            // The stamp here is GetNodeId(node), not node.Generation. It is kept apart from the
            // ChildrenGeneration stamp that RefreshChildren uses.
            if (!IsForcedRefresh && node.ChildCollectionsGeneration != -1 && node.ChildCollectionsGeneration == generation)
                return;

            node.ChildCollectionsGeneration = generation;

            // Each existing child is keyed by the data it shows: its folder first, then its ad hoc
            // data, then its object. Two children with the same data would make Add throw.
            var nodesByData = new Dictionary<object, TreeViewNode<ObjectType>>();
            foreach (var childNode in nodes)
            {
                var childData = childNode.Folder as object ?? (object)childNode.AdhocData ?? childNode.Object;
                nodesByData.Add(childData, childNode);
            }

            IEnumerable<object> objectChildren = GetChildObjects(node, true).Cast<object>();
            IEnumerable<object> folderChildren = GetChildFolders(node, true).Cast<object>();
            IEnumerable<object> adhocChildren = GetAdhocChildNodes(node).Cast<object>();
            // Order matters here - maintain the same order for these lists of node children if swapping them
            IEnumerable<object> allChildObjects = ShouldShowFoldersLast(node)
                ? objectChildren.Concat(folderChildren).Concat(adhocChildren)
                : folderChildren.Concat(objectChildren).Concat(adhocChildren);
            allChildObjects = SortExtra(node, allChildObjects);

            var anyChildObjects = allChildObjects?.Any() ?? false;

            foreach (var childObject in allChildObjects)
            {
                // When the loop ends, whatever is left in nodesByData belongs to children whose
                // data no longer exists.
                if (!nodesByData.TryGetValue(childObject, out var newNode))
                {
                    newNode = CreateNodeFor(node, childObject);
                    // New nodes are appended at the end here, and SetOrderTo below moves them to
                    // their right place.
                    nodes.Add(newNode);
                    CreateCustomFolderNodes(newNode, childObject);
                }
                else
                {
                    if (childObject is ObjectType objType)
                        newNode.UpdateObject(objType);
                    else if (newNode.IsAdhocNode && childObject is IAdhocTreeViewNodeData adhocObject)
                        newNode.UpdateAdhocObject(adhocObject);
                    nodesByData.Remove(childObject);
                }
            }

            // The keys of stale nodes are taken out of the view's selection before those nodes are
            // removed.
            view.SelectedObjects = view.SelectedObjects
                                                    .Except(nodesByData.Values.Select(n => GetNodeKey(n)))
                                                    .ToArray();

            foreach (var oldNodeData in nodesByData.Keys)
            {
                // The node is looked up by the kind of data it held. Data that matches none of the
                // known kinds is compared against AdhocData.
                var indexAndNode = DebugExtensions.AndCheckNotNull(oldNodeData switch
                {
                    ObjectType o => nodes.GetIndexOfAndObject(n => n.Object == o),
                    TreeFolder<ObjectType> f => nodes.GetIndexOfAndObject(n => n.Folder == f),
                    IAdhocTreeViewNodeData a => nodes.GetIndexOfAndObject(n => n.AdhocData == a),
                    _ => nodes.GetIndexOfAndObject(n => n.AdhocData == oldNodeData)
                });

                nodes.RemoveAt(indexAndNode.First);
                RemoveNode(indexAndNode.Second);
            }

            // Each selected child is unselected for the moves, and its index before the reorder is
            // recorded.
            List<Pair<TreeViewNode<ObjectType>, int>> nodeSelectionIndexesBeforeReordering = new List<Pair<TreeViewNode<ObjectType>, int>>();
            int index = 0;
            foreach (TreeViewNode<ObjectType> child in nodes)
            {
                if (child.IsSelected)
                {
                    child.IsSelected = false;
                    nodeSelectionIndexesBeforeReordering.Add(
                        Pair.Create(child, index));
                }

                ++index;
            }

            if (anyChildObjects)
            {
                // Nodes are matched to the wanted order by the same folder, then ad hoc data, then
                // object key, and each move is passed to nodes.Move.
                nodes.SetOrderTo(allChildObjects, (x, y) => Equals(x.Folder as object ?? (object)x.AdhocData ?? x.Object, y), (oldIndex, newIndex) => nodes.Move(oldIndex, newIndex));
            }

            var nodeSelectionIndexesAfterReordering = new HashSet<Pair<TreeViewNode<ObjectType>, int>>();
            foreach (Pair<TreeViewNode<ObjectType>, int> oldNodeWithSelectionIndex in
                     nodeSelectionIndexesBeforeReordering)
            {
                // Selection is put back on every node that had it. Only nodes whose index changed
                // are gathered for scrolling.
                oldNodeWithSelectionIndex.First.IsSelected = true;
                int indexAfterOrderingChildNodes = nodes.IndexOf(oldNodeWithSelectionIndex.First);
                if (indexAfterOrderingChildNodes != oldNodeWithSelectionIndex.Second)
                {
                    nodeSelectionIndexesAfterReordering.Add(oldNodeWithSelectionIndex);
                }
            }

            // Of the selected nodes that moved, the one with the highest index before the reorder
            // is brought into view. For example, with moved selections at old indexes 1 and 4, the
            // node from index 4 is shown.
            var selectedNodeToShow = nodeSelectionIndexesAfterReordering.OrderBy(n => -n.Second)
                                                                         .Select(n => n.First)
                                                                         .FirstOrDefault();
            if (selectedNodeToShow != null)
                view.BringNodeIntoView(GetNodeKey(selectedNodeToShow));
        }

        /// <summary>
        /// Only ancestors are tested, not the node itself. A root node returns false.
        /// </summary>
        private bool HasAncestorInSet(TreeViewNode<ObjectType> node)
        {
            if (node.Parent == null)
                return false;

            var parent = node.Parent;
            if (nodesMatchingFilter.Contains(parent))
                return true;

            return HasAncestorInSet(parent);
        }

        private void ApplyToNodeByKey(string nodeKey, string newName)
        {
            // If no node matches the key, the rename is silently skipped.
            var node = GetNodeByKey(nodeKey);
            if (node != null)
                SetNodeKeyValue(node, newName);
        }

        private void SetNodeKeyValue(TreeViewNode<ObjectType> node, string newName)
        {
            // The rename runs inside one change, so the single update that follows sees the new
            // name.
            PerformChange(new NodeKeyClosure { Presenter = this, Node = node, NewName = newName }.RenameNode);
        }

        private void RecordTelemetryEvent(string selectedNode)
        {
            var parameters = new TelemetryParameters
            {
                { "attemptClickEntity", selectedNode }
            };

            // The selected node's text is sent under the single parameter attemptClickEntity.
            SSTelemetry.SystemEvent.Change("ServiceStudio.ExplorerTree.AttemptOpenObject", null, null, null, parameters);
        }

        private void SetCurrentNode(TreeViewNode<ObjectType> sourceNode)
        {
            lastSelectedNode = sourceNode;
        }

        /// <summary>
        /// Visibility is re-evaluated under one change, so the whole batch raises one nodes-changed
        /// notification. DeselectNodes does the same.
        /// </summary>
        private void SelectNodes(IEnumerable<TreeViewNode<ObjectType>> sourceNodes)
        {
            PerformChange(() =>
            {
                foreach (var node in sourceNodes)
                {
                    UpdateChildVisibility(node);
                }
            });
        }

        private void DeselectNodes(IEnumerable<TreeViewNode<ObjectType>> sourceNodes)
        {
            PerformChange(() =>
            {
                foreach (var node in sourceNodes)
                {
                    UpdateChildVisibility(node);
                }
            });
        }

        /// <summary>
        /// A collapsed node yields nothing. Otherwise its direct children come first, followed by
        /// whatever GetNodes returns for each child.
        /// </summary>
        private IEnumerable<TreeViewNode<ObjectType>> GetVisibleDescendants(TreeViewNode<ObjectType> node)
        {
            if (!node.IsExpanded)
            {
                return Enumerable.Empty<TreeViewNode<ObjectType>>();
            }

            return node.Children.Concat(node.Children.SelectMany(child => GetNodes(child)));
        }

        /// <summary>
        /// Events from nodes without a visible checkbox are ignored. So is a null state on a node
        /// that does not support an indeterminate state.
        /// </summary>
        private void OnNodeCheckedChanged(TreeViewNode node)
        {
            var thisNode = (TreeViewNode<ObjectType>)node;
            if (!thisNode.IsCheckBoxVisible)
                return;

            if (!thisNode.HasIndeterminateState && thisNode.IsChecked == null)
                return;

            bool? previousIsChecked = thisNode.IsChecked;
            // If the presenter already reports the node's new state, nothing is propagated. This
            // stops the changes made by SetCheckedRecursive from being handled again.
            if (IsChecked(thisNode) == previousIsChecked)
                return;

            PerformChange(() => SetCheckedRecursive(thisNode, previousIsChecked));
        }

        private void OnNodeExpandedChanged(TreeViewNode node)
        {
            // The event arrives as the non-generic node type, so the node is cast back to this
            // presenter's node type before either branch.
            var thisNode = (TreeViewNode<ObjectType>) node;
            if (thisNode.IsExpanded)
                SetNodeExpanded(thisNode, false);
            else
                SetNodeChecked(thisNode, false);
        }
    }
}
