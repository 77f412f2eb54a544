/*
 * Nested helper classes for the tree presenter, each holding the presenter and usually a node or
 * value, so that an operation can run later as a parameterless method or be passed as a predicate.
 * FilterState applies search text, rebuilds the selection and logs which search outcome occurred.
 * The expand, collapse, refresh and reinsert helpers set NodeSetChanged whenever they touch the
 * node set, and ChangeClosure later reads and clears that flag to notify the view. Delegate fields
 * assigned with ??= are created on first use and reused by later calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common.Observability;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;

namespace ServiceStudio.Presenter {
    public partial class TreePresenter<ObjectType> : ITreePresenter<ObjectType>, IBasePresenter, IDisposable where ObjectType : class, ICommandTarget {

        private sealed partial class FilterState {

            /// <summary>
            /// Rebuilds the search state from EventName. It clears the previous matches, stores the
            /// filter, deselects from the roots down, selects through ParentSelector when the text
            /// is non-null, then picks the final selection and logs one of four telemetry shapes.
            /// It ends by refreshing the view and invoking the collapse handlers.
            /// </summary>
            internal void ApplySearch() {
                Presenter.NodeSetChanged = true;
                Presenter.nodesMatchingFilter.Clear();
                // Empty text is stored as null, so the presenter's filterText never holds an empty
                // string.
                Presenter.filterText = StringUtils.IsEmpty(EventName) ? null : EventName;
                Presenter.DeselectNodes(Presenter.RootNodes);
                // A non-null but empty EventName passes this check, yet takes the unfiltered
                // branch below, because that branch tests IsEmpty rather than null.
                if (EventName != null) {
                    Presenter.SelectNodes(Presenter.nodesMatchingFilter.Select(DelegateCache.ParentSelector ??= DelegateCache.Shared.GetParent2));
                }

                // Selection outcomes: no text keeps the current selection; text with no matches
                // clears it; otherwise, selected nodes that are also matches are kept. For
                // example, with selected {A,B} and matches {B,C}, the selection becomes {B}; with
                // selected {A}, it falls back to the first match, B.
                if (StringUtils.IsEmpty(EventName)) {
                    Presenter.SetSelection(Presenter.SelectedNodes);
                    Presenter.logger.Log(LogLevel.Debug, "Search in Tree", ParametersFactory ??= CreateUnfilteredTelemetry);
                } else if (Presenter.nodesMatchingFilter.IsEmpty()) {
                    Presenter.SetSelection(Enumerable.Empty<TreeViewNode<ObjectType>>());
                    Presenter.logger.Log(LogLevel.Debug, "Search in Tree", NoMatchTelemetry ??= CreateNoMatchTelemetry);
                } else {
                    // Where is lazy, so the filter runs against SelectedNodes for the IsEmpty test
                    // and again when SetSelection enumerates it.
                    IEnumerable<TreeViewNode<ObjectType>> filteredSelection = Presenter.SelectedNodes.Where(NodeFilter ??= IsInFilteredSet);
                    if (filteredSelection.IsEmpty()) {
                        // Take(1) uses the first match in the order nodesMatchingFilter enumerates
                        // it.
                        Presenter.SetSelection(Presenter.nodesMatchingFilter.Take(1));
                        Presenter.logger.Log(LogLevel.Debug, "Search in Tree", MatchTelemetry ??= CreateSelectedTelemetry);
                    } else {
                        Presenter.SetSelection(filteredSelection);
                        Presenter.logger.Log(LogLevel.Debug, "Search in Tree", ResetTelemetry ??= CreateFilteredTelemetry);
                    }
                }

                Presenter.RefreshView();
                Presenter.collapseAllHandlers?.Invoke();
            }

            /// <summary>
            /// Telemetry for the no-text branch. HasSelection reads SelectedNodes when the factory
            /// runs, and a null collection counts as no selection.
            /// </summary>
            internal TelemetryParameters CreateUnfilteredTelemetry() {
                return new TelemetrySearchInTreeEvent {
                    TreePresenterId = Presenter.Id,
                    HasTextFilter = false,
                    HasFilteredResults = false,
                    HasSelection = Presenter.SelectedNodes?.Any() ?? false,
                    HasFilteredNodeInSelection = false
                }.ToTelemetryParameters();
            }

            /// <summary>
            /// Telemetry for text that matched nothing: only HasTextFilter is true.
            /// </summary>
            internal TelemetryParameters CreateNoMatchTelemetry() {
                return new TelemetrySearchInTreeEvent {
                    TreePresenterId = Presenter.Id,
                    HasTextFilter = true,
                    HasFilteredResults = false,
                    HasSelection = false,
                    HasFilteredNodeInSelection = false
                }.ToTelemetryParameters();
            }

            /// <summary>
            /// Predicate used by ApplySearch to keep only selected nodes that are also in the
            /// current match set.
            /// </summary>
            internal bool IsInFilteredSet(TreeViewNode<ObjectType> hnk) {
                return Presenter.nodesMatchingFilter.Contains(hnk);
            }

            /// <summary>
            /// Telemetry for the branch where no selected node matched and the selection moved to
            /// the first match. It reports a selection, with HasFilteredResults and
            /// HasFilteredNodeInSelection both false.
            /// </summary>
            internal TelemetryParameters CreateSelectedTelemetry() {
                return new TelemetrySearchInTreeEvent {
                    TreePresenterId = Presenter.Id,
                    HasTextFilter = true,
                    HasFilteredResults = false,
                    HasSelection = true,
                    HasFilteredNodeInSelection = false
                }.ToTelemetryParameters();
            }

            /// <summary>
            /// Telemetry for the branch where part of the existing selection matched; every flag is
            /// true.
            /// </summary>
            internal TelemetryParameters CreateFilteredTelemetry() {
                return new TelemetrySearchInTreeEvent {
                    TreePresenterId = Presenter.Id,
                    HasTextFilter = true,
                    HasFilteredResults = true,
                    HasSelection = true,
                    HasFilteredNodeInSelection = true
                }.ToTelemetryParameters();
            }
        }

        private sealed class ExpandNodeContext {
            public TreePresenter<ObjectType> Presenter;
            public TreeViewNode<ObjectType> Node;

            /// <summary>
            /// Expands Node only if it has children and, when roots may collapse, only if
            /// ShouldAutoExpandNode accepts it. The same predicate is then passed to
            /// RefreshNodeWhere for the descendants. NodeSetChanged is set before either early
            /// return, so a call that expands nothing still marks the node set changed.
            /// </summary>
            internal void ExpandIfCollapsible() {
                Presenter.NodeSetChanged = true;
                if (!Node.HasChildren)
                    return;
                if (Presenter.Parameters.CanRootsCollapse && !Presenter.ShouldAutoExpandNode(Node))
                    return;
                Node.IsExpanded = true;
                Presenter.RefreshNodeWhere(Node, Presenter.ShouldAutoExpandNode);
            }
        }

        private sealed class ExpandRootContext {
            public TreePresenter<ObjectType> Presenter;
            public TreeViewNode<ObjectType> Node;

            /// <summary>
            /// Applies the same rule as ExpandNodeContext.ExpandIfCollapsible: skip childless
            /// nodes, honour ShouldAutoExpandNode when roots can collapse, then refresh descendants
            /// with that predicate.
            /// </summary>
            internal void ExpandAncestorIfCollapsible() {
                Presenter.NodeSetChanged = true;
                if (!Node.HasChildren)
                    return;
                if (Presenter.Parameters.CanRootsCollapse && !Presenter.ShouldAutoExpandNode(Node))
                    return;
                Node.IsExpanded = true;
                Presenter.RefreshNodeWhere(Node, Presenter.ShouldAutoExpandNode);
            }
        }

        private sealed class ExpandFlagContext {
            public TreePresenter<ObjectType> Presenter;
            public TreeViewNode<ObjectType> Node;
            public bool ExpandedFlag;
            public Func<TreeViewNode<ObjectType>, bool> ExpansionPredicate;

            /// <summary>
            /// Expands Node unconditionally. It refreshes its children, decoration, icon and child
            /// visibility, then refreshes descendants with a predicate that gives every node the
            /// same answer, ExpandedFlag. NodeExpanded is raised before the node is marked as
            /// expanded at least once, so handlers still see the earlier state of that mark.
            /// </summary>
            internal void SetNodeExpansion() {
                Presenter.NodeSetChanged = true;
                Node.IsExpanded = true;
                Presenter.RefreshChildren(Node, Node.Children);
                Presenter.DecorateNode(Node);
                Presenter.RefreshNodeIcon(Node);
                Presenter.UpdateChildVisibility(Node);
                if (Node.HasChildren) {
                    Presenter.RefreshNodeWhere(Node, ExpansionPredicate ??= MatchesExpansionFlag);
                }
                Presenter.NodeExpanded?.Invoke(Node);
                Node.MarkAsExpandedAtLeastOnce();
            }

            /// <summary>
            /// Ignores its argument and returns the captured flag, making it a constant predicate
            /// for RefreshNodeWhere.
            /// </summary>
            internal bool MatchesExpansionFlag(TreeViewNode<ObjectType> hnl) {
                return ExpandedFlag;
            }
        }

        private sealed class CollapseNodeContext {
            public TreePresenter<ObjectType> Presenter;
            public TreeViewNode<ObjectType> Node;
            public bool IncludeDescendants;
            public Func<TreeViewNode<ObjectType>, bool> SelectedDescendantPredicate;

            /// <summary>
            /// Collapses Node and redraws its decoration and icon. With IncludeDescendants, it
            /// first calls SetNodeChecked on each child that DelegateCache's IsExpandedNode filter
            /// accepts, passing IncludeDescendants, which is true inside that branch.
            /// </summary>
            internal void CollapseNodeAndDeselect() {
                Presenter.NodeSetChanged = true;
                if (Node.HasChildren && IncludeDescendants) {
                    foreach (TreeViewNode<ObjectType> child in Node.Children.Where(DelegateCache.EmptyVisibleLeafFilter ??= DelegateCache.Shared.IsExpandedNode)) {
                        Presenter.SetNodeChecked(child, IncludeDescendants);
                    }
                }
                Node.IsExpanded = false;
                Presenter.DecorateNode(Node);
                Presenter.RefreshNodeIcon(Node);
                // If any selected node lies under Node, the selection is replaced by Node itself,
                // so nothing selected stays inside the collapsed subtree.
                if (Presenter.SelectedNodes.Any(SelectedDescendantPredicate ??= IsDescendantOfNode)) {
                    Presenter.SelectSingleNode(Node);
                }
                Presenter.NodeCollapsed?.Invoke(Node);
            }

            /// <summary>
            /// Predicate for the check above, based on IsChildOf against the captured Node.
            /// </summary>
            internal bool IsDescendantOfNode(TreeViewNode<ObjectType> hnm) {
                return hnm.IsChildOf(Node);
            }
        }

        private sealed class SelectNodeContext {
            public TreePresenter<ObjectType> Presenter;
            public TreeViewNode<ObjectType> Node;

            /// <summary>
            /// Replaces the whole selection with this one node, rather than adding it.
            /// </summary>
            internal void SelectSingleNode() {
                Presenter.SetSelection(Node.ToEnumerable());
            }
        }

        private sealed class RefreshNodeContext {
            public TreePresenter<ObjectType> Presenter;
            public TreeViewNode<ObjectType> Node;

            internal void RemoveNodeObject() {
                Presenter.NodeSetChanged = true;
                // The result of the first mapping removal is handed to
                // DebugExtensions.AndCheckResult before the node itself is removed.
                DebugExtensions.AndCheckResult(Presenter.NodesByObject.Remove(Node.Object));
                Presenter.RemoveNode(Node);
                Presenter.NodesByObject.Remove(Node.Object);
            }
        }

        private sealed class NodeRefreshContext {
            public TreeViewNode<ObjectType> Node;
            public TreePresenter<ObjectType> Presenter;

            /// <summary>
            /// Refreshes one node's view state. The backing object depends on the node kind: the
            /// folder's parent, the nearest object node for ad hoc nodes, or the node's own object.
            /// When not forced, the refresh stops early if the presenter's generation for that
            /// object is not -1 and equals Node.Generation. For example, stored 5 and current 5
            /// skips the refresh; current 6 updates the node and stores 6; -1 always refreshes.
            /// </summary>
            internal void RefreshNodeView() {
                long oldGeneration = Node.ViewStateGeneration;
                if (Node.IsFolder) {
                    // A non-empty folder icon is copied before the generation check, so it is
                    // applied even when the rest of the refresh is skipped.
                    var folderIcon = Node.Folder.Icon;
                    if (!folderIcon.IsEmpty()) {
                        Node.Icon = Node.Folder.Icon;
                    }
                    long pgeneration = Presenter.GetGeneration(Node.Folder.Parent);
                    if (!Presenter.IsForcedRefresh && pgeneration != -1 && pgeneration == Node.Generation) {
                        return;
                    }
                    Node.Generation = pgeneration;
                    Node.DisplayName = Node.Folder.DisplayName;
                    Node.IsReadOnly = Presenter.IsReadOnlyObject(Node.Folder.Parent);
                } else if (Node.IsAdhocNode) {
                    long pgeneration = Presenter.GetGeneration(FindNearestObjectNode(Node).Object);
                    if (!Presenter.IsForcedRefresh && pgeneration != -1 && pgeneration == Node.Generation) {
                        return;
                    }
                    Node.Generation = pgeneration;
                    Node.Icon = Node.AdhocData.Icon;
                    Node.DisplayName = Node.AdhocData.DisplayName;
                    Node.IsReadOnly = Node.AdhocData?.IsReadOnly ?? true;
                } else {
                    long generation = Presenter.GetGeneration(Node.Object);
                    if (!Presenter.IsForcedRefresh && generation != -1 && generation == Node.Generation) {
                        return;
                    }
                    Node.Generation = generation;
                    Node.DisplayName = Presenter.GetDisplayName(Node.Object);
                    Node.IsReadOnly = Presenter.IsReadOnlyObject(Node.Object);
                }

                // Nodes refreshed during a forced refresh are recorded, so
                // ChildLoadClosure.ReinsertNodes skips them when the same pass refreshes children.
                if (Presenter.IsForcedRefresh) Presenter.RefreshedNodes.Add(Node);

                bool hasChildren = Presenter.HasChildNodes(Node);
                // A node that had children but no longer does has them removed, from Children if
                // it is expanded or from the collapsed store otherwise.
                if (Node.HasChildren && !hasChildren) {
                    (Node.IsExpanded ? Node.Children : Node.GetChildrenWhenCollapsed()).Apply(Presenter.RemoveNode);
                }

                Node.HasChildren = hasChildren;
                Node.IsBold = Presenter.IsBoldNode(Node);

                // Expanded nodes refresh their children now. Collapsed nodes under a forced
                // refresh only reset both child generations to -1, marking the child lists stale
                // instead of loading them.
                if (Node.IsExpanded) Presenter.RefreshChildren(Node, Node.Children);
                else if (Presenter.IsForcedRefresh) {
                    Node.ChildrenGeneration = -1;
                    Node.ChildCollectionsGeneration = -1;
                }
                // Check state and checkbox enablement are recomputed only for nodes whose checkbox
                // is shown.
                if (Node.IsCheckBoxVisible) {
                    Node.IsChecked = Presenter.IsChecked(Node);
                    Node.IsCheckBoxEnabled = Presenter.IsCheckBoxEnabledNode(Node);
                }
                Presenter.DecorateNode(Node);
                Presenter.RefreshNodeIcon(Node);

                Node.OnToolTipChanged();
                Presenter.SyncInteractionItems(Node);
                Node.IsVisible = Presenter.IsNodeVisible(Node);
                Presenter.RefreshingNode?.Invoke(Node);

                // NodeSetChanged is only ORed here, so an earlier true is never cleared by this
                // method.
                Presenter.NodeSetChanged |= Node.ViewStateGeneration != oldGeneration;
            }
        }

        private sealed class ExpandMatchingContext {
            public TreeViewNode<ObjectType> Node;
            public Func<TreeViewNode<ObjectType>, bool> ExpandPredicate;
            public TreePresenter<ObjectType> Presenter;

            /// <summary>
            /// Walks Node's direct children and, for each one that has children and satisfies
            /// ExpandPredicate, expands it and refreshes it with the same predicate. This lets
            /// RefreshNodeWhere carry the rule down the subtree.
            /// </summary>
            internal void ExpandMatchingChildren() {
                foreach (TreeViewNode<ObjectType> child in Node.Children) {
                    if (!child.HasChildren)
                        continue;
                    if (!ExpandPredicate(child))
                        continue;
                    // A child that is already expanded is not touched, but it is still refreshed
                    // below so its own children are considered.
                    if (!child.IsExpanded) {
                        long oldGeneration = Node.ViewStateGeneration;
                        child.IsExpanded = true;
                        Presenter.NodeSetChanged |= Node.ViewStateGeneration != oldGeneration;
                    }
                    Presenter.RefreshNodeWhere(child, ExpandPredicate);
                }
            }
        }

        private sealed class FindChildContext {
            public TreePresenter<ObjectType> Presenter;
            public ObjectType ObjectToFind;
            public Func<TreeViewNode<ObjectType>, bool> SameObjectPredicate;
            public Func<TreeViewNode<ObjectType>, bool> ExpandableChildPredicate;

            /// <summary>
            /// ObjectType is constrained only to class, so == here compares references.
            /// </summary>
            internal bool IsSameObject(TreeViewNode<ObjectType> hnn) {
                return hnn.Object == ObjectToFind;
            }

            /// <summary>
            /// Only folder nodes and fake folder nodes report their HasChildren; any other node
            /// yields false.
            /// </summary>
            internal bool HasExpandableChildren(TreeViewNode<ObjectType> hno) {
                if (hno.IsFolder || Presenter.IsFakeFolderNode(hno))
                    return hno.HasChildren;
                return false;
            }
        }

        private sealed class FindChildFallbackContext {
            public TreeFolder<ObjectType> Folder;
            public FindChildContext Outer;

            /// <summary>
            /// Scope test for a search inside Folder. Folder nodes are checked with IsInFolder, and
            /// an object node matches by Equals. A Match wrapping an AbstractModelFolder matches
            /// when one of its children, loaded even if collapsed, is the same reference as
            /// ObjectToFind.
            /// </summary>
            internal bool MatchesFolderScope(TreeViewNode<ObjectType> hnp) {
                if (hnp.IsFolder)
                    return Outer.Presenter.IsInFolder(hnp, Folder);
                if (Equals(hnp.Object, Outer.ObjectToFind))
                    return true;
                if (hnp.Object is Match match && match.AnyObject is AbstractModelFolder) {
                    // The predicate is cached on Outer, so every fallback context sharing that
                    // Outer reuses one delegate.
                    return Outer.Presenter.SafeGetChildrenEvenWhenCollapsed(hnp).Any(Outer.SameObjectPredicate ??= Outer.IsSameObject);
                }
                return false;
            }

            /// <summary>
            /// Same IsInFolder test as IsChildInFolderScope, kept as a separate delegate target.
            /// </summary>
            internal bool IsNodeInFolderScope(TreeViewNode<ObjectType> hnq) {
                return Outer.Presenter.IsInFolder(hnq, Folder);
            }

            internal bool IsChildInFolderScope(TreeViewNode<ObjectType> hnr) {
                return Outer.Presenter.IsInFolder(hnr, Folder);
            }
        }

        private sealed class ChangeClosure {
            public TreePresenter<ObjectType> Presenter;
            public NodeChangedReason Reason;

            /// <summary>
            /// Notifies the view only if something flagged a change or a forced refresh is running.
            /// The flag is cleared before the call, so any change flagged while the view handles
            /// NodesChanged is kept for the next notification.
            /// </summary>
            internal void RaiseNodesChanged() {
                if (!Presenter.NodeSetChanged && !Presenter.IsForcedRefresh)
                    return;
                Presenter.NodeSetChanged = false;
                ((ITreeViewModule)Presenter.view).NodesChanged(Reason);
            }
        }

        private sealed class BusyFlagClosure {
            public bool HasSelectionChanged;
            public TreePresenter<ObjectType> Presenter;

            /// <summary>
            /// Raises SelectedNodesChanged on the view only when the captured flag says the
            /// selection changed.
            /// </summary>
            internal void NotifySelectionChanged() {
                if (HasSelectionChanged) {
                    ((ITreeViewModule)Presenter.view).SelectedNodesChanged();
                }
            }
        }

        private sealed class ChildLoadClosure {
            public TreePresenter<ObjectType> Presenter;
            public IViewBoundList<TreeViewNode<ObjectType>> Children;
            public TreeViewNode<ObjectType> Node;
            public bool ShouldSyncExpansion;
            public ChildrenSnapshot Snapshot;
            public Func<TreeViewNode<ObjectType>, bool> NotRefreshedFilter;

            /// <summary>
            /// Syncs the child list for Node, then refreshes each child's display. During a forced
            /// refresh, children already in RefreshedNodes are skipped because RefreshNodeView has
            /// handled them in this pass. Expansion is restored from Snapshot only when
            /// ShouldSyncExpansion is set.
            /// </summary>
            internal void ReinsertNodes() {
                Presenter.NodeSetChanged = true;
                Presenter.SyncChildNodes(Children, Node);
                IEnumerable<TreeViewNode<ObjectType>> nodesToRefresh = Presenter.IsForcedRefresh
                    ? Children.Where(NotRefreshedFilter ??= IsNotInSet)
                    : Children;
                foreach (TreeViewNode<ObjectType> child in nodesToRefresh) {
                    Presenter.RefreshNodeDisplay(child);
                }
                if (ShouldSyncExpansion) {
                    Presenter.SyncExpansion(Node, Snapshot);
                }
            }

            internal bool IsNotInSet(TreeViewNode<ObjectType> hns) {
                return !Presenter.RefreshedNodes.Contains(hns);
            }
        }

        private sealed class CheckStateClosure {
            public TreePresenter<ObjectType> Presenter;
            public bool? IsChecked;

            /// <summary>
            /// Passes the captured tri-state value, including null, to SetCheckedRecursive for the
            /// given node.
            /// </summary>
            internal void SetNodeChecked(TreeViewNode<ObjectType> hnt) {
                Presenter.SetCheckedRecursive(hnt, IsChecked);
            }
        }

        private sealed class ChildSyncClosure {
            public IViewBoundList<TreeViewNode<ObjectType>> Children;

            /// <summary>
            /// Forwards both indices to Children.Move in the order received.
            /// </summary>
            internal void MoveNode(int hnu, int hnv) {
                Children.Move(hnu, hnv);
            }
        }

        private sealed class NodeMatchClosure {
            public object Value;

            /// <summary>
            /// Static object.Equals is used, so a node with no folder matches when Value is also
            /// null.
            /// </summary>
            internal bool MatchesFolder(TreeViewNode<ObjectType> hnw) {
                return Equals(hnw.Folder, Value);
            }

            /// <summary>
            /// Same null-tolerant Equals comparison, applied to the node's ad hoc data.
            /// </summary>
            internal bool MatchesAdhocData(TreeViewNode<ObjectType> hnx) {
                return Equals(hnx.AdhocData, Value);
            }

            /// <summary>
            /// Compares the node itself with Value using object.Equals.
            /// </summary>
            internal bool MatchesNodeValue(TreeViewNode<ObjectType> hny) {
                return Equals(hny, Value);
            }
        }

        private sealed class ObjectMatchClosure {
            public ObjectType Target;

            /// <summary>
            /// Uses object.Equals, unlike FindChildContext.IsSameObject, which compares references.
            /// </summary>
            internal bool MatchesObject(TreeViewNode<ObjectType> hnz) {
                return Equals(hnz.Object, Target);
            }
        }

        private sealed class NodeKeyClosure {
            public TreePresenter<ObjectType> Presenter;
            public TreeViewNode<ObjectType> Node;
            public string NewName;

            /// <summary>
            /// Requires the presenter not to be in read-only mode, makes Node current, then runs
            /// the rename handlers. The name comparison happens after the handlers, so it reflects
            /// the display name they leave behind.
            /// </summary>
            internal void RenameNode() {
                DebugExtensions.MustBeFalse(Presenter.Parameters.ReadOnlyMode);
                Presenter.SetCurrentNode(Node);
                Presenter.renameHandlers?.Invoke(Node, NewName);
                Presenter.NodeSetChanged |= Node.DisplayName != NewName;
            }
        }

        private sealed partial class ExpandAncestorsContext {
            public IEnumerable<TreeViewNode<ObjectType>> Nodes;
            public TreePresenter<ObjectType> Presenter;
            public Action<TreeViewNode<ObjectType>> ExpandAncestorsAction;

            /// <summary>
            /// ToArray evaluates IsCollapsedNode for every node before any ExpandAncestors call
            /// runs, so expansions made along the way do not change which nodes were picked.
            /// </summary>
            internal void ApplyToFilteredNodes() {
                Nodes.Where(DelegateCache.CollapsedFilter ??= DelegateCache.Shared.IsCollapsedNode).ToArray()
                    .Apply(ExpandAncestorsAction ??= Presenter.ExpandAncestors);
            }
        }
    }
}
