/*
 * Handles dragging nodes out of the tree and dropping onto it, and wires the view's events to the
 * presenter's handlers. While the user drags, the view asks CreateDragObject for what is being
 * dragged. As the pointer moves it asks CreateDropTargetInfo for a DragState, which holds the
 * hovered node's key and a Before, After or Over decoration. GetDropTarget and HighlightDropTarget
 * turn that state into a model drop target through ResolveDropTarget, and HighlightDropTarget and
 * HandleDrop may rewrite its Label and Decoration in place. Each subscription made in
 * SubscribeViewEvents is undone by UnsubscribeViewEvents under the same ShowFilter, AllowDrop and
 * button-group conditions, so those settings must read the same at both calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.View;

namespace ServiceStudio.Presenter 
{
    /// <summary>
    /// The presenter from the module pattern implementation for the Tree widget.
    /// </summary>
    public partial class TreePresenter<ObjectType> : ITreePresenter<ObjectType>, IBasePresenter, IDisposable
        where ObjectType : class, ICommandTarget
    {
        #region Methods

        /// <summary>
        /// Returns null when the key matches no node. A multi-node drag is built only when multiple
        /// drag is allowed, more than one node is selected and the dragged node is one of them. For
        /// example, with three nodes selected, dragging one of them drags all three, while dragging
        /// an unselected node drags just that node. If the combined object is not a
        /// MultipleSelectionDrag, the single node is dragged instead.
        /// </summary>
        internal IDraggableObject? CreateDragObject(string elementId)
        {
            TreeViewNode<ObjectType>? myNode = GetNodeByKey(elementId);
            if (myNode is not TreeViewNode<ObjectType> dragNode)
                return null;

            if (Parameters.AllowMultipleDrag && !SelectedNodes.IsEmptyOrSingle() && SelectedNodes.Contains(dragNode))
            {
                // Only draggable nodes that are not folders can be dragged together.
                if (!CanDragTogether(SelectedNodes))
                    return null;

                MultipleSelectionDrag? multipleSelectionDrag = GetDraggableObject(SelectedNodes.Select(node => node.AsDraggableObject)) as MultipleSelectionDrag;
                if (multipleSelectionDrag is not null)
                    return multipleSelectionDrag;
            }

            // Fall back to dragging the single node.
            return dragNode.AsDraggableObject;
        }

        /// <summary>
        /// Every node needs a draggable form and none may be a folder. An empty sequence passes,
        /// because All is true and Any is false on it.
        /// </summary>
        private bool CanDragTogether(IEnumerable<TreeViewNode<ObjectType>> nodes)
            => nodes.All(node => node.AsDraggableObject is not null) && !nodes.Any(node => node.IsFolder);

        /// <summary>
        /// Picks the decoration from where the pointer sits on the hovered node: Top gives Before,
        /// Bottom gives After, and anything else stays Over. The two unnamed parameters are not
        /// used for the decision here; they are passed to the drop checks and copied into the
        /// returned DragState.
        /// </summary>
        private object? CreateDropTargetInfo(DragInfo _, AllowedDropTypes __, IDragDropEventArgs args)
        {
            TreeViewNode<ObjectType>? myHoverNode = GetNodeByKey(args.ElementId);
            if (myHoverNode is not TreeViewNode<ObjectType> hoverNode)
                return null;

            DragDropDecoration decoration = DragDropDecoration.Over;

            if (IsDropBeforeOrAfterPossible(_, __, hoverNode))
            {
                switch (args.RelativePosition)
                {
                    case RelativePosition.Top:
                        decoration = DragDropDecoration.Before;
                        break;

                    case RelativePosition.Bottom:
                        // On an expanded node the bottom edge borders its first child, so After is
                        // only offered for collapsed nodes and an expanded node keeps Over.
                        if (!hoverNode.IsExpanded)
                            decoration = DragDropDecoration.After;
                        break;
                }
            }

            // Hovering in Over mode on a collapsed node starts a 600 ms timer that raises the
            // mouse-enter notification for that node. A new timer is built only when none exists,
            // or when the running one was started for a different node; otherwise the existing
            // timer is started again.
            if (!hoverNode.IsExpanded && decoration == DragDropDecoration.Over)
            {
                if (hoverTimer is null || (hoverTimer?.Enabled is true && this.hoverNode != hoverNode))
                {
                    hoverTimer?.Stop();
                    // A System.Timers.Timer raises Elapsed on a thread-pool thread and repeats
                    // every interval until stopped, because AutoReset defaults to true.
                    hoverTimer = new System.Timers.Timer(600);
                    hoverTimer.Elapsed += delegate
                    {
                        OnNodeMouseEnter(GetNodeKey(hoverNode));
                    };
                }
                this.hoverNode = hoverNode;
                hoverTimer.Start();
            }
            else
            {
                // Before or After, or an expanded node, cancels any pending hover notification.
                hoverTimer?.Stop();
            }

            // Dropping inside a node must be allowed by that node.
            if (decoration != DragDropDecoration.Over || IsDropInsidePossible(_, __, hoverNode))
            {
                // The node key travels in Label; every later handler finds the node again through
                // GetNodeByKey.
                return new DragState
                {
                    Label = args.ElementId,
                    Decoration = decoration,
                    DragInfo = _,
                    AllowedDropTypes = __
                };
            }
            
            // Null tells the view there is no valid drop at this position.
            return null;
        }

        /// <summary>
        /// The dragged object is not used; the drop target depends only on the DragState built by
        /// CreateDropTargetInfo.
        /// </summary>
        private Pair<IDropTarget, DropTargetRelativeLocation>? GetDropTarget(IDraggableObject _, object data)
        {
            return ResolveDropTarget(data);
        }

        /// <summary>
        /// Before and After become a drop on the hovered node's parent, with the hovered object as
        /// reference child and a flag for After. Over becomes a drop on the hovered node itself,
        /// and that pair carries a null target when the node has no drop-target form. A root node
        /// has no parent, so Before or After on it falls through to null.
        /// </summary>
        private Pair<IDropTarget, DropTargetRelativeLocation>? ResolveDropTarget(object data)
        {
            if (data is null)
                return null;

            // The cast throws if data is anything other than the DragState produced by
            // CreateDropTargetInfo.
            DragState args = (DragState)data;
            TreeViewNode<ObjectType>? viewNode = GetNodeByKey(args.Label);
            if (viewNode is null)
                return null;

            IDropTarget? dropTarget = viewNode.AsDropTarget;
            // Let's figure out what's the parent of this drop target.
            IDropTarget? parentTarget = null;
            if (viewNode.Parent is not null)
            {
                // Model objects report their own parent; otherwise the parent view node's drop
                // target is used.
                if (dropTarget is AbstractObject abstr)
                    parentTarget = abstr.GetParent();
                else
                    parentTarget = viewNode.Parent.AsDropTarget;
            }

            if (args.Decoration != DragDropDecoration.Over && dropTarget is not null && parentTarget is not null)
            {
                // Insert mode.
                return new Pair<IDropTarget, DropTargetRelativeLocation>(parentTarget,
                    new BeforeOrAfterChildDropTargetRelativeLocation(dropTarget, args.Decoration == DragDropDecoration.After));
            }

            if (args.Decoration == DragDropDecoration.Over && data is not null)
                return new Pair<IDropTarget, DropTargetRelativeLocation>(dropTarget, OverDropTargetRelativeLocation.Instance);

            return null;
        }

        /// <summary>
        /// Asks the drop-feedback logic, with the highlight flag set, whether the drop would land
        /// somewhere else, and adjusts the DragState to match before highlighting. The state object
        /// is changed in place, so the view's later drop-target and drop calls see the adjusted
        /// Label and Decoration.
        /// </summary>
        private void HighlightDropTarget(object data)
        {
            if (data is null)
            {
                return;
            }

            DragState cppData = (DragState)data;
            Pair<IDropTarget, DropTargetRelativeLocation>? dropTargetRelativeLocation = ResolveDropTarget(data);
            if (dropTargetRelativeLocation is null)
            {
                return;
            }

            // Allow DropFeedback to provide a drop target to highlight.
            DropFeedback? df = ComputeDragDropFeedback(cppData.DragInfo, dropTargetRelativeLocation.First,
                dropTargetRelativeLocation.Second,
                cppData.AllowedDropTypes, true, null);

            if (df is not null && (df.DropTargetOverride is not null || df.DropTargetRelativeLocationOverride is not null))
            {
                IDropTarget? parentTarget = df.DropTargetOverride ?? dropTargetRelativeLocation.First;
                DropTargetRelativeLocation? dropTargetRelativeLocationOverride = df.DropTargetRelativeLocationOverride ?? dropTargetRelativeLocation.Second;

                TreeViewNode<ObjectType>? myHoverNode = GetNodeByKey(cppData.Label);
                if (myHoverNode is null)
                {
                    return;
                }
                // An insert override is highlighted only when its reference child is the hovered
                // node's own object. Otherwise the method returns without changing the current
                // highlight.
                if (dropTargetRelativeLocationOverride is BeforeOrAfterChildDropTargetRelativeLocation bCL)
                {
                    // Only insert values.
                    if (!myHoverNode.Object.Equals(bCL.ReferenceChild))
                    {
                        return;
                    }

                    DragDropDecoration dragDropDecoration = bCL.After ? DragDropDecoration.After : DragDropDecoration.Before;
                    // Asserts that the decoration already agrees with the override rather than
                    // assigning it.
                    cppData.Decoration.MustBeEqualTo(dragDropDecoration);
                }
                else
                {
                    // This is over mode!
                    cppData.Decoration = DragDropDecoration.Over;

                    // Unless we're already on the correct node, grab the ID of the parent node and overwrite the hover node.
                    if (myHoverNode.Object != parentTarget)
                    {
                        // For example, if feedback redirects a drop over a child row to another
                        // target, the child's parent row is highlighted in Over mode instead of
                        // the child.
                        cppData.Label = GetNodeKey(myHoverNode.Parent);
                    }
                }
            }
            HighlightNodeByKey(cppData.Label, cppData.Decoration);
        }

        private void ClearDropHighlight()
        {
            // An empty key with None removes the highlight from all rows.
            HighlightNodeByKey("", DragDropDecoration.None);
        }

        /// <summary>
        /// If GetNewDropTargetAndDecoration returns a node, the state's Label and Decoration are
        /// replaced with that node's key and position. Otherwise the state keeps what the hover
        /// logic set.
        /// </summary>
        private void HandleDrop(object _, object e)
        {
            DragState tE = (DragState)e;
            TreeViewNode<ObjectType>? myViewNode = GetNodeByKey(tE.Label);
            if (myViewNode is not TreeViewNode<ObjectType> viewNode)
                return;

            (TreeViewNode<ObjectType>? parent, DragDropDecoration parentRelativePosition) = GetNewDropTargetAndDecoration(tE.Decoration, viewNode);
            if (parent is not null)
            {
                tE.Label = GetNodeKey(parent);
                tE.Decoration = parentRelativePosition;
            }
        }

        /// <summary>
        /// Reached both from the view and from the hover timer. The node is looked up only when
        /// there is a subscriber, and unknown keys are ignored.
        /// </summary>
        private void OnNodeMouseEnter(string nodeId)
        {
            if (MouseEnterNode is not null)
            {
                TreeViewNode<ObjectType>? myNode = GetNodeByKey(nodeId);
                if (myNode is TreeViewNode<ObjectType> node)
                    MouseEnterNode(node);
            }
        }

        private void OnTreeMouseLeave()
        {
            expandAllHandlers?.Invoke();
        }
        
        /// <summary>
        /// Runs only with the filter shown and at least one root node. The message is cleared when
        /// any root node is visible, and only root-node visibility is checked.
        /// </summary>
        private void UpdateEmptyMessage()
        {
            if (!view.ShowFilter || RootNodes.Any() is false)
            {
                return;
            }

            view.SetEmptyMessage(RootNodes.Any(node => node.IsVisible)  
                ? null
                : string.Format(StringResources.LookupString(85871), Parameters.ElementsName));
        }

        /// <summary>
        /// A null filter array and an empty one both count as no filters.
        /// </summary>
        private bool HasButtonGroupFilters()
        {
            return Parameters.ButtonGroupFilters is not null && Parameters.ButtonGroupFilters.Length>0;
        }
        
        /// <summary>
        /// Drag-and-drop handlers are attached for every tree. Drop, mouse-enter and mouse-leave
        /// handling are added only when dropping is allowed, filter changes only when the filter is
        /// shown, and button-group handlers only when filters are configured.
        /// </summary>
        private void SubscribeViewEvents()
        {
            view.GetTreeData += BuildViewNodes;
            view.NodeExpanded += SetNodeExpandedByKey;
            view.DoubleClickNode += ToggleNodeExpansionByKey;
            view.NodeCollapsed += SetNodeCheckedByKey;
            view.NodeNameChanged += ApplyToNodeByKey;
            view.AnimateStarsFailure += RecordTelemetryEvent;
            view.SelectionChanged += RaiseSelectionChanged;

            view.DragSourceRequested += CreateDragObject;
            view.PresenterDropTargetRequested += GetDropTarget;
            view.ViewDropTargetRequested += CreateDropTargetInfo;
            view.HighlightRequested += HighlightDropTarget;
            view.DragLeaveRequested += ClearDropHighlight;
            view.GetTelemetryInfo += BuildTelemetryInfo;

            // Validations that restrain the API usage
            if (view.ShowFilter is true)
            {
                view.FilterChanged += SetFilter;
            }

            if (Parameters.AllowDrop is true)
            {
                view.DropRequested += HandleDrop;
                view.MouseEnterNode += OnNodeMouseEnter;
                view.MouseLeaveTree += OnTreeMouseLeave;
            }

            view.NodeCheckChanged += ToggleNodeChecked;
            view.NodeInteractionItemClicked += OnInteractionItemClicked;
            if (HasButtonGroupFilters())
            {
                view.GetSelectedButtonGroupFilter += GetSelectedFilter;
                view.ButtonGroupFilterClicked += OnButtonGroupFilterClicked;
                view.GetButtonsGroupFilter += GetButtonGroupFilters;
            }

            view.GetNodeKeyForStarsAnimation += DequeueStarsAnimationKey;

            view.TooltipRequested += GetTooltip;
        }

        /// <summary>
        /// Must detach exactly what SubscribeViewEvents attached.
        /// </summary>
        private void UnsubscribeViewEvents()
        {
            view.GetTreeData -= BuildViewNodes;
            view.NodeExpanded -= SetNodeExpandedByKey;
            view.DoubleClickNode -= ToggleNodeExpansionByKey;
            view.NodeCollapsed -= SetNodeCheckedByKey;
            view.NodeNameChanged -= ApplyToNodeByKey;
            view.AnimateStarsFailure -= RecordTelemetryEvent;
            view.SelectionChanged -= RaiseSelectionChanged;

            view.DragSourceRequested -= CreateDragObject;
            view.PresenterDropTargetRequested -= GetDropTarget;
            view.ViewDropTargetRequested -= CreateDropTargetInfo;
            view.HighlightRequested -= HighlightDropTarget;
            view.DragLeaveRequested -= ClearDropHighlight;
            view.GetTelemetryInfo -= BuildTelemetryInfo;

            // Validations that restrain the API usage
            if (view.ShowFilter is true)
            {
                view.FilterChanged -= SetFilter;
            }

            if (Parameters.AllowDrop is true)
            {
                view.DropRequested -= HandleDrop;
                view.MouseEnterNode -= OnNodeMouseEnter;
                view.MouseLeaveTree -= OnTreeMouseLeave;
            }

            view.NodeCheckChanged -= ToggleNodeChecked;
            view.NodeInteractionItemClicked -= OnInteractionItemClicked;
            if (HasButtonGroupFilters())
            {
                view.GetSelectedButtonGroupFilter -= GetSelectedFilter;
                view.ButtonGroupFilterClicked -= OnButtonGroupFilterClicked;
                view.GetButtonsGroupFilter -= GetButtonGroupFilters;
            }

            view.GetNodeKeyForStarsAnimation -= DequeueStarsAnimationKey;
            view.TooltipRequested -= GetTooltip;
        }

        private TelemetryInfoLegacy BuildTelemetryInfo()
        {
            return new TelemetryInfoLegacy
            {
                area = Parameters.TelemetryArea,
                label = Parameters.TelemetryLabel
            };
        }

        /// <summary>
        /// Nodes with an indeterminate state cycle through three values, while others toggle
        /// between checked and unchecked. A null value counts as checked, so it goes to unchecked.
        /// Only the two-state path keeps treeViewCollection in step, by removing or appending
        /// entries matched through Object.Equals. NodeChecked is raised even when the key matches
        /// no node, and then it receives null.
        /// </summary>
        private void ToggleNodeChecked(string nodeId)
        {
            TreeViewNode<ObjectType>? node = GetNodeByKey(nodeId);
            if (node is TreeViewNode<ObjectType> treeViewNode)
            {
                bool? isChecked = treeViewNode.IsChecked;
                if (treeViewNode.HasIndeterminateState)
                {
                    // indeterminate -> unchecked -> checked -> indeterminate
                    if (isChecked == null)
                    {
                        treeViewNode.IsChecked = false;
                    }
                    else if (isChecked == true)
                    {
                        treeViewNode.IsChecked = null;
                    }
                    else
                    {
                        treeViewNode.IsChecked = true;
                    }
                }
                else if (isChecked != false)
                {
                    // was checked -> to unchecked, remove from the list
                    treeViewNode.IsChecked = false;
                    if (treeViewCollection.Any(n => n.Object.Equals(treeViewNode.Object)))
                    {
                        // Where and Append build new sequences over the previous one rather than
                        // changing it in place.
                        treeViewCollection = treeViewCollection.Where(n => !n.Object.Equals(treeViewNode.Object));
                    }
                }
                else
                {
                    // ticked has to be false -> turn checked and add to the list
                    treeViewNode.IsChecked = true;
                    if (!treeViewCollection.Any(n => n.Object.Equals(treeViewNode.Object)))
                    {
                        treeViewCollection = treeViewCollection.Append(treeViewNode);
                    }
                }

                // Recomputed from the model after each toggle, so the next click may follow a
                // different cycle.
                treeViewNode.HasIndeterminateState = HasIndeterminateCheckbox(treeViewNode.Object);
                RefreshView();
            }
            NodeChecked?.Invoke(node);
        }

        /// <summary>
        /// Maps null to Indeterminate, true to Checked and false to Unchecked.
        /// </summary>
        private CheckBoxValue GetCheckBoxValue(TreeViewNode<ObjectType> node)
        {
            if (node.IsChecked == null)
            {
                return CheckBoxValue.Indeterminate;
            }
            if (node.IsChecked == true)
            {
                return CheckBoxValue.Checked;
            }

            return CheckBoxValue.Unchecked;
        }

        /// <summary>
        /// Each id is the item's position in the full list, hidden items included, so it matches
        /// the index that OnInteractionItemClicked uses. For example, with items [A hidden, B
        /// visible], B is sent with id 1 and clicking it selects element 1, which is B.
        /// </summary>
        private ViewInteractionItem[] GetInteractionItems2(TreeViewNode<ObjectType> node)
        {
            List<ViewInteractionItem> items = new List<ViewInteractionItem>();
            int currentPosition = 0;

            if (node.InteractionItems != null)
            {
                foreach (InteractionItem item in node.InteractionItems)
                {
                    if (item.IsVisible)
                    {
                        items.Add(new ViewInteractionItem
                        {
                            id = currentPosition,
                            icon = PresenterExtensions.ConvertToViewIcon(item.Icon),
                            isEnabled = item.IsEnabled,
                            telemetryInfo = new TelemetryInfoLegacy
                            {
                                area = Parameters.TelemetryArea,
                                label = item.TelemetryLabel
                            },
                            tooltip = item.ToolTipOverride ?? item.Text.WithoutAccelerators(),
                        });
                    }
                    currentPosition++;
                }
            }
            return items.ToArray();
        }

        /// <summary>
        /// The index arrives as a double from the view and is truncated to an int. An unknown node,
        /// a node with no items, or an index at or past the end is ignored.
        /// </summary>
        private void OnInteractionItemClicked(string nodeId, double indexFromJS)
        {
            TreeViewNode<ObjectType>? myNode = GetNodeByKey(nodeId);
            int index = (int)indexFromJS;

            List<InteractionItem>? possibleInteractionItems = myNode?.InteractionItems?.ToList();
            if (possibleInteractionItems is null || index >= possibleInteractionItems.Count)
            {
                return;
            }

            interactionItemHandlers?.Invoke(possibleInteractionItems.ElementAt(index));
        }

        private bool IsTypeHierarchyRoot(TreeViewNode<ObjectType> node)
        {
            return node.Object is ITreeElementWithTypeHierarchyRoot;
        }
        
        /// <summary>
        /// Stores the chosen button before notifying the scroll handlers, so GetSelectedFilter
        /// already returns the new value.
        /// </summary>
        private void OnButtonGroupFilterClicked(double selectedButton)
        {            
            SelectedButtonGroupFilter = selectedButton;
            scrollHandlers?.Invoke(selectedButton);
        }

        private double GetSelectedFilter()
        {
            return SelectedButtonGroupFilter;
        }

        private ButtonGroupFilter[] GetButtonGroupFilters()
        {
            return Parameters.ButtonGroupFilters;
        }

        /// <summary>
        /// Hands out one queued key per call and removes it, or returns an empty string when none
        /// are left.
        /// </summary>
        private string DequeueStarsAnimationKey()
        {
            if (RefreshIdsQueued.Any())
            {
                return RefreshIdsQueued.Dequeue();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null for an unknown key or an empty tooltip. Otherwise the text is sent as a
        /// single Markdown block.
        /// </summary>
        private ViewTooltipData? GetTooltip(string id)
        {
            TreeViewNode<ObjectType>? myViewNode = GetNodeByKey(id);
            if (myViewNode is null)
                return null;

            var content = GetToolTip(myViewNode);
            if (string.IsNullOrEmpty(content))
                return null;

            return new ViewTooltipData
            {
                blocks = new[]
                {
                    new ViewTooltipBlock
                    {
                        type = ViewTooltipBlockType.Markdown,
                        value = content,
                    }
                }
            };
        }

        #endregion
    }
}
