using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Presenter.ObjectKeyService;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;

namespace ServiceStudio.Presenter
{
    public partial class TreePresenter<ObjectType> : ITreePresenter<ObjectType>, IBasePresenter, IDisposable where ObjectType : class, ICommandTarget
    {
        #region Private Methods

        /// <summary>
        /// Updates the view.
        /// </summary>
        void ApplyTreeParameters()
        {
            view.CanRootsCollapse = Parameters.CanRootsCollapse;
            view.IsMultipleSelectionEnabled = Parameters.AllowMultipleSelection;
            view.IsDragEnabled = Parameters.AllowDrag;
            view.IsDropEnabled = Parameters.AllowDrop;
            view.TreeType = Parameters.TreeType;
            view.ReadOnlyMode = Parameters.ReadOnlyMode;
            view.FilterPlaceholder = Parameters.FilterPlaceholder;
            view.SearchAutoFocus = Parameters.SearchAutoFocus;
            view.ShowFilter = !Parameters.FilterPlaceholder.IsNullOrEmpty();
            view.FixShortcutsAfterTreeEdition = FeaturesProvider.Values.FixShortcutsAfterTreeEdition;

            //Button Group Filters
            selectedButtonGroupFilter = Parameters.InitialButtonGroupFilterSelected;
        }

        /// <summary>
        /// Returns true if the node is visible
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        bool IsNodeVisible(TreeViewNode<ObjectType> node)
        {
            if (filterText.IsEmpty())
            {
                // With no search text every node passes the text filter, and only the additional
                // condition decides.
                return IsVisibleByAdditionalCondition(node);
            }
            // Nodes already found to match the search text are remembered, so later checks skip
            // the text comparison for them.
            if (nodesMatchingFilter.Contains(node))
            {
                return IsVisibleByAdditionalCondition(node);
            }
            // A direct match is recorded before returning, so later calls for the same node take
            // the faster branch above.
            if (MatchesFilter(node))
            {
                nodesMatchingFilter.Add(node);
                return IsVisibleByAdditionalCondition(node);
            }
            else if (Parameters.RootsAlwaysVisible && RootNodes.Contains(node))
            {
                return IsVisibleByAdditionalCondition(node);
            }
            else if (HasAncestorInSet(node))
            {
                return IsVisibleByAdditionalCondition(node);
            }
            else if (HasMatchingDescendant(node))
            {
                return IsVisibleByAdditionalCondition(node);
            }
            // The additional condition is checked only after the text filter passes, so a node
            // that fails the text filter is hidden whatever that condition says.
            return false;
        }

        /// <summary>
        /// Returns true if the node has children and at least one of them passes the child check.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool HasMatchingDescendant(TreeViewNode<ObjectType> node)
        {
            return node.HasChildren && SafeGetChildrenEvenWhenCollapsed(node).Any(CanDropOn);
        }

        /// <summary>
        /// Notifies the owner that the nodes with the given keys have been selected
        /// </summary>
        /// <param name="objectKeys">Keys of the selected nodes</param>
        void RaiseSelectionChanged(string[] objectKeys)
        {
            SelectionChanged?.Invoke(objectKeys);
        }

        /// <summary>
        /// Applies the given state to the node with the given key, if it exists
        /// </summary>
        /// <param name="objectKey">Key of the node</param>
        /// <param name="active">State to apply</param>
        void SetNodeExpandedByKey(string objectKey, bool active = true)
        {
            TreeViewNode<ObjectType> node = GetNodeByKey(objectKey);
            if (node != null)
            {
                SetNodeExpanded(node, active);
            }
        }

        /// <summary>
        /// Applies the given state to the node
        /// </summary>
        /// <param name="node">Node to change</param>
        /// <param name="active">State to apply</param>
        void SetNodeExpanded(TreeViewNode<ObjectType> node, bool active = true)
        {
            var context = new ExpandFlagContext { Presenter = this, Node = node, ExpandedFlag = active };
            PerformChange(context.SetNodeExpansion, NodeChangedReason.PresenterAction);
        }      

        /// <summary>
        /// Applies the given state to the node with the given key, if it exists
        /// </summary>
        /// <param name="objectKey">Key of the node</param>
        /// <param name="selected">State to apply</param>
        void SetNodeCheckedByKey(string objectKey, bool selected)
        {
            TreeViewNode<ObjectType> node = GetNodeByKey(objectKey);
            if (node != null)
            {
                SetNodeChecked(node, selected);
            }
        }

        /// <summary>
        /// Applies the given state to the node
        /// </summary>
        /// <param name="node">Node to change</param>
        /// <param name="selected">State to apply</param>
        void SetNodeChecked(TreeViewNode<ObjectType> node, bool selected)
        {
            var context = new CollapseNodeContext { Presenter = this, Node = node, IncludeDescendants = selected };
            PerformChange(context.CollapseNodeAndDeselect, NodeChangedReason.PresenterAction);
        }

        /// <summary>
        /// Makes the given node the only selected one, unless it already is
        /// </summary>
        /// <param name="node">Node to select</param>
        void SelectSingleNode(TreeViewNode<ObjectType> node)
        {
            var context = new SelectNodeContext { Presenter = this, Node = node };
            IEnumerable<TreeViewNode<ObjectType>> selectedNodes = SelectedNodes;
            // If this node is already the single selected node, nothing changes and no selection
            // work is done.
            if (selectedNodes.Any() && selectedNodes.First() == context.Node && selectedNodes.Count() == 1)
            {
                return;
            }
            // The selection runs with events ignored, so this change does not raise the usual
            // selection notifications.
            DoIgnoringEvents(context.SelectSingleNode);
        }

        /// <summary>
        /// Toggles the expansion of the node with the given key, unless a subscriber handles it
        /// </summary>
        /// <param name="objectKey">Key of the node</param>
        [DoNotObfuscate]
        void ToggleNodeExpansionByKey(string objectKey)
        {
            TreeViewNode<ObjectType> node = GetNodeByKey(objectKey);
            if (node == null)
            {
                return;
            }

            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null to invoke.
            var e = NodeDoubleClicked;
            if (e != null)
            {
                var args = new ObjectHandledEventArgs<TreeViewNode<ObjectType>>(node, false);
                e(this, args);
                // A subscriber that marks the event handled stops the default toggle.
                if (args.Handled)
                {
                    return;
                }
            }

            // Leaf nodes never toggle, and roots toggle only when roots are allowed to collapse.
            if (node.HasChildren && (node.Parent != null || Parameters.CanRootsCollapse))
            {
                node.IsExpanded = !node.IsExpanded;
            }
        }

        /// <summary>
        /// Refreshes the given node
        /// </summary>
        /// <param name="node"></param>
        void RefreshNode(TreeViewNode<ObjectType> node)
        {
            var context = new RefreshNodeContext { Presenter = this, Node = node };
            PerformChange(context.RemoveNodeObject, NodeChangedReason.User);
        }

        /// <summary>
        /// Refreshes how the given node is displayed
        /// </summary>
        /// <param name="node"></param>
        void RefreshNodeDisplay(TreeViewNode<ObjectType> node)
        {
            PerformChange(() => RefreshNodeIcon(node), NodeChangedReason.User);
        }

        /// <summary>
        /// Updates the node's icon according to its expanded state
        /// </summary>
        void RefreshNodeIcon(TreeViewNode<ObjectType> node)
        {
            // A folder with its own icon keeps that icon; only other nodes get an icon picked from
            // their expanded state.
            if (!node.IsFolder || node.Folder.Icon.IsEmpty())
            {
                if (node.IsExpanded)
                {
                    node.Icon = node.IsFolder ? GetExpandedFolderIcon(node.Folder) : node.IsAdhocNode ? node.AdhocData.Icon : GetExpandedObjectIcon(node.Object);
                }
                else
                {
                    node.Icon = node.IsFolder ? GetFolderIcon(node.Folder) : node.IsAdhocNode ? node.AdhocData.Icon : GetObjectIcon(node.Object);
                }
            }

            // The decoration is applied on every refresh, so turning decorations off resets the
            // icon to Decoration.None.
            node.Icon = ShowIconDecorations ? node.Icon.Decorate(node.Decoration) : node.Icon.Decorate(Decoration.None);
            // Only icons with binary content are saved in the store, keyed by the node's object
            // or, if there is none, by its command target.
            if (node.Icon.Binary != null)
            {
                view.SaveInBinaryStore(node.Object ?? node.AsCommandTarget, node.Icon);
            }
        }

        /// <summary>
        /// Returns true if the node text contains the search text, false otherwise.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool MatchesFilter(TreeViewNode<ObjectType> node)
        {
            if (!PassesVisibilityFilter(node))
            {
                return false;
            }
            // Folders, model folders and references never match on their own name; they show only
            // through the ancestor, descendant or root rules.
            if (node.IsFolder || node.Object is AbstractModelFolder || node.Object is Reference)
            {
                return false;
            }
            // The match is a case-insensitive substring test, so a search for "cust" matches
            // "Customer".
            return node.DisplayName.ContainsIgnoreCase(filterText);
        }

        /// <summary>
        /// Returns the key of the node, or an empty string when there is no node
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        internal string GetNodeKey(TreeViewNode<ObjectType> node)
        {
            // A null node gives an empty key rather than an exception.
            return (node != null) ? objectKeyService.GetObjectKey(node) : string.Empty;
        }

        /// <summary>
        /// Returns a matched node or null if not found
        /// </summary>
        /// <param name="objectKeyToFind"></param>
        /// <returns></returns>
        private TreeViewNode<ObjectType> GetNodeByKey(string objectKeyToFind)
        {
            return objectKeyService.GetObject(objectKeyToFind);
        }

        /// <summary>
        /// Returns the resulting tree nodes
        /// </summary>
        /// <param name="treeNodes">Initial tree nodes</param>
        /// <returns>Resulting tree nodes</returns>
        private TreeNode[] ToViewNodes(IEnumerable<TreeViewNode<ObjectType>> treeNodes)
        {
            IList<TreeNode> output = new List<TreeNode>();
            if (treeNodes != null)
            {
                // The visible nodes are copied to an array before the loop, so the filter runs
                // once for each node.
                foreach (TreeViewNode<ObjectType> node in treeNodes.Where(DelegateCache.Shared.IsVisibleNode).ToArray())
                {
                    output.Add(new TreeNode
                    {
                        key = GetNodeKey(node),
                        name = node.DisplayName,
                        isLeaf = !node.HasChildren,
                        isExpanded = node.IsExpanded,
                        children = (node.HasChildren && node.IsExpanded) ? ToViewNodes(node.Children) : null,
                        isChecked = GetCheckBoxValue(node),
                        isCheckboxVisible = node.IsCheckBoxVisible,
                        isCheckboxEnabled = node.IsCheckBoxEnabled,
                        isReadOnly = node.IsReadOnly,
                        icon = node.Icon.ConvertToViewIcon(node.Object ?? node.AsCommandTarget, view),
                        supportsInPlaceTextEditing = node.SupportsInPlaceTextEditing,
                        isActive = node.IsBold,
                        hasError = node.ErrorState == ErrorState.Error,
                        hasWarning = node.ErrorState == ErrorState.Warning,
                        nodeType = GetNodeTypeDescription(node),
                        decorations = node.Decoration.ToView(),
                        interactionItems = GetInteractionItems2(node),
                    });
                }
            }
            return output.ToArray();
        }

        /// <summary>
        /// Returns the resulting tree nodes
        /// </summary>
        /// <returns>Resulting tree nodes</returns>
        private TreeNode[] BuildViewNodes()
        {
            IEnumerable<TreeViewNode<ObjectType>> treeNodes = null;
            {
                // Object nodes take priority; folder nodes are exported only when no object nodes
                // are registered, and if both are empty the result is an empty array.
                if (NodesByObject.Count() > 0)
                {
                    treeNodes = NodesByObject.Values;
                }
                else if (NodesByFolder.Count() > 0)
                {
                    treeNodes = NodesByFolder.Values;
                }
            }
            return ToViewNodes(treeNodes);
        }

        private void SyncInteractionItems(TreeViewNode<ObjectType> node)
        {
            InteractionItem[] sourceItems = GetInteractionItems(node).ToArray();

            for (int i = 0; i < sourceItems.Length; i++)
            {
                // Items are reconciled by position: an item that compares equal is updated in
                // place and a different one is replaced, so list entries the view already holds
                // are kept wherever they still match.
                if (node.InteractionItems.Count == i)
                {
                    node.InteractionItems.Add(sourceItems[i]);
                }
                else if (node.InteractionItems[i].Equals(sourceItems[i]))
                {
                    node.InteractionItems[i].Update(sourceItems[i]);
                }
                else
                {
                    node.InteractionItems[i] = sourceItems[i];
                }
            }

            // Trim from the end once the source list is shorter, so the node ends with exactly as
            // many items as the source, in the same order.
            while (node.InteractionItems.Count > sourceItems.Length)
            {
                node.InteractionItems.RemoveAt(node.InteractionItems.Count - 1);
            }
        }

        /// <summary>
        /// Creates the tree node for the given object and registers it
        /// </summary>
        /// <param name="objectToMatch"></param>
        /// <returns></returns>
        private TreeViewNode<ObjectType> GetOrCreateObjectNode(ObjectType objectToMatch)
        {
            // Object nodes go through PrepareNode, which sets checkbox visibility and subscribes
            // to events before the node is registered.
            TreeViewNode<ObjectType> retVal = PrepareNode(TreeViewNode<ObjectType>.ForObject(NodesByObject.Values.ToList(), objectToMatch, ObjectSupportsInPlaceEditing(objectToMatch), HasIndeterminateCheckbox(objectToMatch)));
            // Add throws if the object is already registered, so callers must only reach this for
            // an object that has no node yet.
            NodesByObject.Add(objectToMatch, retVal);
            return retVal;
        }

        /// <summary>
        /// Creates the tree node for the given folder, registers it and subscribes to its events
        /// </summary>
        /// <param name="folderToMatch"></param>
        /// <returns></returns>
        private TreeViewNode<ObjectType> GetOrCreateFolderNode(TreeFolder<ObjectType> folderToMatch)
        {
            // Folder nodes skip PrepareNode and subscribe directly, so checkbox visibility is
            // never set for them here.
            TreeViewNode<ObjectType> retVal = TreeViewNode<ObjectType>.ForFolder(NodesByObject.Values.ToList(), folderToMatch);
            NodesByFolder.Add(folderToMatch, retVal);
            SubscribeNodeEvents(retVal);
            return retVal;
        }

        /// <summary>
        /// Shows the node's checkbox when needed and subscribes to the node's events.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private TreeViewNode<ObjectType> PrepareNode(TreeViewNode<ObjectType> node)
        {
            if (IsCheckBoxVisibleNode(node))
            {
                node.IsCheckBoxVisible = true;
            }
            SubscribeNodeEvents(node);

            return node;
        }

        /// <summary>
        /// Removes the key of the node and unsubscribes from its events.
        /// </summary>
        /// <param name="node"></param>
        private void RemoveNode(TreeViewNode<ObjectType> node)
        {
            // Both the key and the event subscription are released, so a removed node neither
            // resolves by key nor keeps raising events.
            objectKeyService.RemoveObjectKey(node);
            UnsubscribeNodeEvents(node);
        }

        /// <summary>
        /// Recursively applies the given predicate to the node's branch.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="sameCheckBoxState"></param>
        private void RefreshNodeWhere(TreeViewNode<ObjectType> node, Func<TreeViewNode<ObjectType>, bool> sameCheckBoxState)
        {
            PerformChange(new ExpandMatchingContext { Node = node, ExpandPredicate = sameCheckBoxState, Presenter = this }.ExpandMatchingChildren, NodeChangedReason.PresenterAction);
        }

        /// <summary>
        /// Returns the closest node, starting at the given one, that holds an object.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns></returns>
        private static TreeViewNode<ObjectType> FindNearestObjectNode(TreeViewNode<ObjectType> node)
        {
            // Walks upward past folder and ad hoc nodes; returns null when no ancestor holds an
            // object.
            while (node != null && node.Object == null)
            {
                node = node.Parent;
            }


            return node;
        }

        /// <summary>
        /// Returns the identifier of the node, taken from its own object or from the closest enclosing one.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private long GetNodeId(TreeViewNode<ObjectType> node)
        {
            // Exceptions and model folders take their identifier from the parent, so they share
            // the generation of the enclosing object.
            if (node.Object is AbstractException)
            {
                return GetNodeId(node.Parent);
            }
            if (node.Object is AbstractModelFolder)
            {
                return GetNodeId(node.Parent);
            }
            if (node.IsFolder)
            {
                // A folder node uses the generation of the folder's parent.
                return GetChildCollectionsGeneration(node.Folder.Parent);
            }
            if (node.IsAdhocNode)
            {
                // Ad hoc nodes recurse on the nearest object node; that node has an object, so the
                // call ends in the object branches.
                return GetNodeId(FindNearestObjectNode(node));
            }
            return GetChildCollectionsGeneration(node.Object);
        }

        /// <summary>
        /// Returns true if every ancestor of the node lists it among its children.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool IsNodeReachable(TreeViewNode<ObjectType> node)
        {
            // The walk ends at a root, so a root always counts as reachable.
            while (node.Parent != null)
            {
                TreeViewNode<ObjectType> aux = node.Parent;

                if (!aux.HasChildren)
                {
                    return false;
                }

                // Collapsed parents are checked too, so a node under a collapsed branch is still
                // reachable when it is listed there.
                if (!SafeGetChildrenEvenWhenCollapsed(aux).Contains(node))
                {
                    return false;
                }

                node = aux;
            }

            return true;
        }

        /// <summary>
        /// Finds the child node that corresponds to the given object or, failing that, to the closest of its parents.
        /// </summary>
        /// <param name="nodeToMatch"></param>
        /// <param name="objectToFind"></param>
        private TreeViewNode<ObjectType> FindChildByObject(TreeViewNode<ObjectType> nodeToMatch, ObjectType objectToFind)
        {
            var context = new FindChildContext { Presenter = this, ObjectToFind = objectToFind };
            IList<TreeViewNode<ObjectType>> children = SafeGetChildrenEvenWhenCollapsed(nodeToMatch);

            // Each pass that finds nothing retries with the parent object, ending when the object
            // chain runs out.
            while (context.ObjectToFind != null)
            {
                var folderContext = new FindChildFallbackContext { Outer = context };
                folderContext.Folder = GetFolderOfObject(context.ObjectToFind);
                TreeViewNode<ObjectType> result = children.FirstOrDefault(folderContext.MatchesFolderScope);
                if (result == null && folderContext.Folder != null)
                {
                    // A fallback looks one level down under expandable children; a hit there
                    // returns its parent, the direct child.
                    result = children.Where(context.HasExpandableChildren)
                        .SelectMany(SafeGetChildrenEvenWhenCollapsed)
                        .FirstOrDefault(folderContext.IsNodeInFolderScope);
                    if (result != null)
                    {
                        result = result.Parent;
                    }
                    else
                    {
                        // A second fallback looks two levels down through folders; a hit there
                        // returns the grandparent, the direct child.
                        result = children.Where(DelegateCache.Shared.IsExpandableFolder)
                            .SelectMany(SafeGetChildrenEvenWhenCollapsed)
                            .Where(DelegateCache.Shared.HasFolderChildren)
                            .SelectMany(SafeGetChildrenEvenWhenCollapsed)
                            .FirstOrDefault(folderContext.IsChildInFolderScope);
                        if (result != null)
                        {
                            result = result.Parent.Parent;
                        }
                    }
                }
                if (result != null)
                {
                    return result;
                }
                context.ObjectToFind = GetParentObject(context.ObjectToFind);
            }
            return null;
        }

        /// <summary>
        /// Returns true if the node is a folder node for the given folder.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        private bool IsInFolder(TreeViewNode<ObjectType> node, TreeFolder<ObjectType> folder)
        {
            if (!node.IsFolder)
            {
                return false;
            }
            // Nodes for which IsFakeFolderNode returns true match by name only; other folder nodes
            // need full equality.
            if (IsFakeFolderNode(node))
            {
                return node.Folder.NameEquals(folder);
            }
            return node.Folder.Equals(folder);
        }

        #endregion private methods
    }
}
