/*
 * Adapts a flow module to the IFlowView interface that the rest of the application consumes. Each
 * event accessor and each refresh, editing and AI-suggestion method hands straight on to
 * Component, so the adapter keeps no handler lists or flow data of its own. The only state it owns
 * is the context-menu position, which the base class's open and close hooks set and clear around
 * each menu. Image export runs in two steps: a base-class override calls View, which is this same
 * adapter, and the IFlowView content-image method then forwards to Component.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using ImageFileType = ServiceStudio.View.ImageFileType;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Exposes the flow module as IFlowView. Every member forwards to Component.
    /// </summary>
    class FlowViewAdapter : ViewAdapter<IFlowViewModuleReact>, IFlowView
    {
        /// <summary>
        /// Wraps a whole view, unlike the module overload below, which binds a single module under
        /// a view name.
        /// </summary>
        public FlowViewAdapter(FlowView view)
            : base(view)
        {
        }

        /// <summary>
        /// Passes viewName to the base as given, so leaving it out hands null to the base adapter.
        /// </summary>
        public FlowViewAdapter(IFlowViewModuleReact module, string viewName = null)
            : base(module, viewName)
        {
        }

        /// <summary>
        /// Typed as IFlowView, so calls made through View reach this adapter's own interface
        /// members and not the component directly.
        /// </summary>
        public IFlowView View
        {
            get
            {
                // Returns the adapter itself, so no second object is created or cached.
                return this;
            }
        }

        /// <summary>
        /// Holds the open context menu's position, or null while no menu is open.
        /// </summary>
        public (int, int)? OpenedContextMenuPosition { get; private set; }

        /// <summary>
        /// Runs before the menu shows, so handlers called from the menu can read where it opened.
        /// </summary>
        protected override void OnBeforeContextMenuOpened(int x, int y)
        {
            // Stores x first and then y. For example, a menu opened at (120, 40) leaves (120, 40)
            // readable by menu handlers until the close hook runs.
            OpenedContextMenuPosition = (x, y);
        }

        /// <summary>
        /// Clearing here means a stale position never outlives its menu.
        /// </summary>
        protected override void OnAfterContextMenuClosed()
        {
            // Resetting to null lets callers tell that no menu is open.
            OpenedContextMenuPosition = null;
        }

        /// <summary>
        /// Overrides from the base ViewAdapter route generic image export to this view's
        /// content-image calls.
        /// </summary>
        public override void RequestImage(ImageFileType imageFileType)
        {
            // Takes two hops: View is this adapter, so the call lands in RequestContentImage
            // below, which forwards to Component.RequestContentImage.
            View.RequestContentImage(imageFileType);
        }

        public override string TryGetImage()
        {
            // Returns the component's string unchanged, with no waiting or caching added by the
            // adapter.
            return View.TryGetContentImage();
        }

        public override void CancelImageRequest()
        {
            // Follows the same two-hop path as RequestImage, ending at
            // Component.CancelContentImageRequest.
            View.CancelContentImageRequest();
        }

        /// <summary>
        /// Handlers are stored on the module, so removing one through the adapter removes it from
        /// the module too.
        /// </summary>
        public event FlowViewGetFlowEventHandler GetFlow
        {
            // The adapter keeps no invocation list of its own. Every adapter built over the same
            // component shares that component's handler list, and handlers fire when the component
            // raises the event.
            add { Component.GetFlow += value; }
            remove { Component.GetFlow -= value; }
        }
        public event FlowViewNodesMovedEventHandler NodesMoved
        {
            add { Component.NodesMoved += value; }
            remove { Component.NodesMoved -= value; }
        }
        public event FlowViewSelectForwardNodesEventHandler SelectForwardNodes
        {
            add { Component.SelectForwardNodes += value; }
            remove { Component.SelectForwardNodes -= value; }
        }
        public event FlowViewFlowObjectDoubleClickedEventHandler FlowObjectDoubleClicked
        {
            add { Component.FlowObjectDoubleClicked += value; }
            remove { Component.FlowObjectDoubleClicked -= value; }
        }
        public event FlowViewFlowObjectLabelChangedEventHandler FlowObjectLabelChanged
        {
            add { Component.FlowObjectLabelChanged += value; }
            remove { Component.FlowObjectLabelChanged -= value; }
        }
        /// <summary>
        /// The Can... and Drop/Create events come in pairs. Each one is forwarded on its own, and
        /// the adapter does not check or enforce any order between a query and its action.
        /// </summary>
        public event FlowViewCanDropLinkOverNodeEventHandler CanDropLinkOverNode
        {
            add { Component.CanDropLinkOverNode += value; }
            remove { Component.CanDropLinkOverNode -= value; }
        }
        public event FlowViewDropLinkOverNodeEventHandler DropLinkOverNode
        {
            add { Component.DropLinkOverNode += value; }
            remove { Component.DropLinkOverNode -= value; }
        }
        public event FlowViewCanCreateLinkEventHandler CanCreateLink
        {
            add { Component.CanCreateLink += value; }
            remove { Component.CanCreateLink -= value; }
        }
        public event FlowViewCreateLinkEventHandler CreateLink
        {
            add { Component.CreateLink += value; }
            remove { Component.CreateLink -= value; }
        }
        public event FlowViewCanDropNodeOverLinkEventHandler CanDropNodeOverLink
        {
            add { Component.CanDropNodeOverLink += value; }
            remove { Component.CanDropNodeOverLink -= value; }
        }
        public event FlowViewDropNodeOverLinkEventHandler DropNodeOverLink
        {
            add { Component.DropNodeOverLink += value; }
            remove { Component.DropNodeOverLink -= value; }
        }
        /// <summary>
        /// The AI suggestion events use the same pass-through pattern. Any prepare, request or
        /// cancel sequencing is left to the component and the subscribers.
        /// </summary>
        public event FlowViewAiPrepareSuggestionsEventHandler AiPrepareSuggestions
        {
            add { Component.AiPrepareSuggestions += value; }
            remove { Component.AiPrepareSuggestions -= value; }
        }
        public event FlowViewAiRequestSuggestionsEventHandler AiRequestSuggestions
        {
            add { Component.AiRequestSuggestions += value; }
            remove { Component.AiRequestSuggestions -= value; }
        }
        public event FlowViewAiCancelPrepareSuggestionsEventHandler AiCancelPrepareSuggestions
        {
            add { Component.AiCancelPrepareSuggestions += value; }
            remove { Component.AiCancelPrepareSuggestions -= value; }
        }
        public event FlowViewAiCancelRequestOrCloseSuggestionsEventHandler AiCancelRequestOrCloseSuggestions
        {
            add { Component.AiCancelRequestOrCloseSuggestions += value; }
            remove { Component.AiCancelRequestOrCloseSuggestions -= value; }
        }
        public event FlowViewAiSuggestionGetAutoSuggestionLinkEventHandler AiSuggestionGetAutoSuggestionLink
        {
            add { Component.AiSuggestionGetAutoSuggestionLink += value; }
            remove { Component.AiSuggestionGetAutoSuggestionLink -= value; }
        }
        public event FlowViewGetNodeKeyForStarsAnimationEventHandler GetNodeKeyForStarsAnimation
        {
            add { Component.GetNodeKeyForStarsAnimation += value; }
            remove { Component.GetNodeKeyForStarsAnimation -= value; }
        }
        public event FlowViewEmptyFlowDocLinkClickedEventHandler EmptyFlowDocLinkClicked
        {
            add { Component.EmptyFlowDocLinkClicked += value; }
            remove { Component.EmptyFlowDocLinkClicked -= value; }
        }
        public event FlowViewCommentHyperlinkClickedEventHandler CommentHyperlinkClicked
        {
            add { Component.CommentHyperlinkClicked += value; }
            remove { Component.CommentHyperlinkClicked -= value; }
        }
        public event FlowViewCommentTextSelectionStartedEventHandler CommentTextSelectionStarted
        {
            add { Component.CommentTextSelectionStarted += value; }
            remove { Component.CommentTextSelectionStarted -= value; }
        }
        public event FlowViewCommentTextSelectionEndedEventHandler CommentTextSelectionEnded
        {
            add { Component.CommentTextSelectionEnded += value; }
            remove { Component.CommentTextSelectionEnded -= value; }
        }

        /// <summary>
        /// Each refresh call goes straight to the component. Nothing is batched, deduplicated or
        /// deferred here, so two calls in a row reach the component twice.
        /// </summary>
        public void RefreshFlow()
        {
            Component.RefreshFlow();
        }

        public void RefreshFlowSelection()
        {
            Component.RefreshFlowSelection();
        }

        public void RefreshScrollPosition()
        {
            Component.RefreshScrollPosition();
        }

        public void RefreshZoom()
        {
            Component.RefreshZoom();
        }

        /// <summary>
        /// Starts editing on the component side. Unsaved edits can later be read through
        /// GetFlowObjectInEditionPendingChanges.
        /// </summary>
        public void StartInPlaceTextEditing()
        {
            Component.StartInPlaceTextEditing();
        }

        public void StartStarsAnimation()
        {
            Component.StartStarsAnimation();
        }

        /// <summary>
        /// Passes both node keys unchanged and keeps the order, before first and after second.
        /// </summary>
        public void AiDismissSuggestionsForLink(string nodeKeyBefore, string nodeKeyAfter)
        {
            Component.AiDismissSuggestionsForLink(nodeKeyBefore, nodeKeyAfter);
        }

        public void AvailableAiAutoSuggestionsForLink()
        {
            Component.AvailableAiAutoSuggestionsForLink();
        }

        public void FocusCanvas()
        {
            Component.FocusCanvas();
        }

        /// <summary>
        /// Returns the component's result object directly, without copying or checking it.
        /// </summary>
        public FlowObjectPendingChanges GetFlowObjectInEditionPendingChanges()
        {
            return Component.GetFlowObjectInEditionPendingChanges();
        }

        /// <summary>
        /// This is the method the RequestImage override reaches through View, so it is the one
        /// place where the request actually goes to the component.
        /// </summary>
        public void RequestContentImage(ImageFileType imageFileType)
        {
            Component.RequestContentImage(imageFileType);
        }

        /// <summary>
        /// Reached from the TryGetImage override, so both entry points return the same value.
        /// </summary>
        public string TryGetContentImage()
        {
            return Component.TryGetContentImage();
        }

        public void CancelContentImageRequest()
        {
            Component.CancelContentImageRequest();
        }
        /// <summary>
        /// Implemented explicitly so IWebView gets the view name kept by the base adapter.
        /// </summary>
        string IWebView.ViewName { get { return ViewName; } }
    }
}
