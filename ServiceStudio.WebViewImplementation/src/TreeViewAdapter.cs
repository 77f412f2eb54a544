/*
 * Exposes a single tree as ITreeView by forwarding every event subscription, property access and
 * command to Component, which is the module typed as ITreeViewModuleReact. The adapter keeps no
 * state of its own. Flags such as IsDragEnabled or TreeType are read from and written to the
 * module, and event handlers are stored on the module's events. It can wrap a TreeView or take a
 * module directly, with an optional view name.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using System.Web;
namespace ServiceStudio.WebViewImplementation
{
    internal class TreeViewAdapter : ViewAdapter<ITreeViewModuleReact>, ITreeView
    {
        /// <summary>
        /// Takes the hosting view; the other constructor takes the module itself and an optional
        /// view name.
        /// </summary>
        public TreeViewAdapter(TreeView view)
            : base(view)
        {

        }

        public TreeViewAdapter(ITreeViewModuleReact module, string viewName = null)
            : base(module, viewName)
        {
        }


        /// <summary>
        /// Returns the adapter itself, so callers that expect an object exposing View get this same
        /// interface instance.
        /// </summary>
        public ITreeView View
        {
            get { return this; }
        }


        /// <summary>
        /// Subscriptions go straight to the module's event, so unsubscribing needs the same
        /// delegate instance that was added. A new lambda with the same body would leave the
        /// original handler attached.
        /// </summary>
        public event TreeViewNodeNameChangedEventHandler NodeNameChanged
        {
            add { Component.NodeNameChanged += value; }
            remove { Component.NodeNameChanged -= value; }
        }

        public event TreeViewNodeExpandedEventHandler NodeExpanded
        {
            add { Component.NodeExpanded += value; }
            remove { Component.NodeExpanded -= value; }
        }

        /// <summary>
        /// Expanding and collapsing are reported through separate events, so code that tracks
        /// expansion state must subscribe to both.
        /// </summary>
        public event TreeViewNodeCollapsedEventHandler NodeCollapsed
        {
            add { Component.NodeCollapsed += value; }
            remove { Component.NodeCollapsed -= value; }
        }

        public event TreeViewDoubleClickNodeEventHandler DoubleClickNode
        {
            add { Component.DoubleClickNode += value; }
            remove { Component.DoubleClickNode -= value; }
        }

        /// <summary>
        /// Like the other events here, the adapter only relays add and remove; the module decides
        /// when the handlers run and with what arguments.
        /// </summary>
        public event TreeViewGetTreeDataEventHandler GetTreeData
        {
            add { Component.GetTreeData += value; }
            remove { Component.GetTreeData -= value; }
        }

        public event TreeViewAnimateStarsFailureEventHandler AnimateStarsFailure
        {
            add { Component.AnimateStarsFailure += value; }
            remove { Component.AnimateStarsFailure -= value; }
        }

        public event TreeViewMouseEnterNodeEventHandler MouseEnterNode
        {
            add { Component.MouseEnterNode += value; }
            remove { Component.MouseEnterNode -= value; }
        }

        public event TreeViewMouseLeaveTreeEventHandler MouseLeaveTree
        {
            add { Component.MouseLeaveTree += value; }
            remove { Component.MouseLeaveTree -= value; }
        }

        public event TreeViewFilterChangedEventHandler FilterChanged
        {
            add { Component.FilterChanged += value; }
            remove { Component.FilterChanged -= value; }
        }

        public event TreeViewGetTelemetryInfoEventHandler GetTelemetryInfo
        {
            add { Component.GetTelemetryInfo += value; }
            remove { Component.GetTelemetryInfo -= value; }
        }

        public event TreeViewNodeCheckChangedEventHandler NodeCheckChanged
        {
            add { Component.NodeCheckChanged += value; }
            remove { Component.NodeCheckChanged -= value; }
        }

        public event TreeViewNodeInteractionItemClickedEventHandler NodeInteractionItemClicked
        {
            add { Component.NodeInteractionItemClicked += value; }
            remove { Component.NodeInteractionItemClicked -= value; }
        }

        /// <summary>
        /// GetButtonsGroupFilter, ButtonGroupFilterClicked and GetSelectedButtonGroupFilter are
        /// relayed like the rest; RefreshSelectedButtonGroupFilter near the end is a command sent
        /// to the same module.
        /// </summary>
        public event TreeViewGetButtonsGroupFilterEventHandler GetButtonsGroupFilter
        {
            add { Component.GetButtonsGroupFilter += value; }
            remove { Component.GetButtonsGroupFilter -= value; }
        }

        public event TreeViewButtonGroupFilterClickedEventHandler ButtonGroupFilterClicked
        {
            add { Component.ButtonGroupFilterClicked += value; }
            remove { Component.ButtonGroupFilterClicked -= value; }
        }

        public event TreeViewGetSelectedButtonGroupFilterEventHandler GetSelectedButtonGroupFilter
        {
            add { Component.GetSelectedButtonGroupFilter += value; }
            remove { Component.GetSelectedButtonGroupFilter -= value; }
        }

        public event TreeViewGetNodeKeyForStarsAnimationEventHandler GetNodeKeyForStarsAnimation
        {
            add { Component.GetNodeKeyForStarsAnimation += value; }
            remove { Component.GetNodeKeyForStarsAnimation -= value; }
        }

        /// <summary>
        /// Nothing is cached here. Each get reads the module and each set writes straight to it, so
        /// a value set through another reference to the module shows up here at once.
        /// </summary>
        public bool CanRootsCollapse
        {
            get { return Component.CanRootsCollapse; }
            set { Component.CanRootsCollapse = value; }
        }

        public bool IsMultipleSelectionEnabled
        {
            get { return Component.IsMultipleSelectionEnabled; }
            set { Component.IsMultipleSelectionEnabled = value; }
        }

        /// <summary>
        /// IsDragEnabled and IsDropEnabled are separate flags on the module and can be set
        /// independently of each other.
        /// </summary>
        public bool IsDragEnabled
        {
            get { return Component.IsDragEnabled; }
            set { Component.IsDragEnabled = value; }
        }

        public bool IsDropEnabled
        {
            get { return Component.IsDropEnabled; }
            set { Component.IsDropEnabled = value; }
        }

        public bool ShowFilter
        {
            get { return Component.ShowFilter; }
            set { Component.ShowFilter = value; }
        }

        /// <summary>
        /// The placeholder string is passed through as given, null included.
        /// </summary>
        public string FilterPlaceholder
        {
            get { return Component.FilterPlaceholder; }
            set { Component.FilterPlaceholder = value; }
        }

        public bool SearchAutoFocus
        {
            get { return Component.SearchAutoFocus; }
            set { Component.SearchAutoFocus = value; }
        }

        /// <summary>
        /// TreeType is passed through unchanged; the adapter does no range check on the enum value.
        /// </summary>
        public TreeType TreeType
        {
            get { return Component.TreeType; }
            set { Component.TreeType = value; }
        }

        public bool IsPadded
        {
            get { return Component.IsPadded; }
            set { Component.IsPadded = value; }
        }

        public bool FixShortcutsAfterTreeEdition
        {
            get { return Component.FixShortcutsAfterTreeEdition; }
            set { Component.FixShortcutsAfterTreeEdition = value; }
        }

        /// <summary>
        /// Commands return nothing and pass their arguments on unchanged. The adapter neither
        /// validates node keys nor checks that a node exists.
        /// </summary>
        public void NodesChanged(NodeChangedReason nodeChangedReason)
        {
            Component.NodesChanged(nodeChangedReason);
        }

        public void SelectedNodesChanged()
        {
            Component.SelectedNodesChanged();
        }

        public void SelectNode(string nodeKey)
        {
            Component.SelectNode(nodeKey);
        }

        public void BringNodeIntoView(string nodeKey)
        {
            Component.BringNodeIntoView(nodeKey);
        }

        public void RefreshScrollPosition()
        {
            Component.RefreshScrollPosition();
        }

        public void RefreshNodeInEdition()
        {
            Component.RefreshNodeInEdition();
        }

        public void HighlightNode(string nodeKey, DragDropDecoration decoration)
        {
            Component.HighlightNode(nodeKey, decoration);
        }

        /// <summary>
        /// Unlike the aggregator's version, this call takes no group id; it acts on the tree this
        /// adapter wraps.
        /// </summary>
        public void StartStarsAnimation()
        {
            Component.StartStarsAnimation();
        }

        public void FocusSelectedNode()
        {
            Component.FocusSelectedNode();
        }

        /// <summary>
        /// The message is forwarded and not kept here, and the adapter has no getter for it.
        /// </summary>
        public void SetEmptyMessage(string emptyMessage)
        {
            Component.SetEmptyMessage(emptyMessage);
        }

        public void SelectNextNode()
        {
            Component.SelectNextNode();
        }

        public void SelectPreviousNode()
        {
            Component.SelectPreviousNode();
        }

        public void RefreshSelectedButtonGroupFilter()
        {
            Component.RefreshSelectedButtonGroupFilter();
        }

        /// <summary>
        /// The explicit implementation lets callers that hold the adapter as IWebView read the base
        /// class's ViewName.
        /// </summary>
        string IWebView.ViewName
        {
            get { return ViewName; }
        }
    }
}
