/*
 * Declares the contract for a flow canvas. It covers events for loading the flow, moving and
 * selecting nodes, double clicks and label changes, check-then-act pairs for linking and dropping,
 * AI suggestion events, a stars animation key and comment interactions. Its commands refresh the
 * flow, selection, scroll and zoom, start editing or animation, handle AI suggestions, focus the
 * canvas, read pending edits and export the canvas content as an image.
 */
namespace ServiceStudio.View
{
    public interface IFlowViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IFlowView View { get; }
        
        event FlowViewGetFlowEventHandler GetFlow;
        event FlowViewNodesMovedEventHandler NodesMoved;
        event FlowViewSelectForwardNodesEventHandler SelectForwardNodes;
        event FlowViewFlowObjectDoubleClickedEventHandler FlowObjectDoubleClicked;
        event FlowViewFlowObjectLabelChangedEventHandler FlowObjectLabelChanged;
        /// <summary>
        /// Each drop or link action has a Can event paired with the acting event: drop link over
        /// node, create link and drop node over link.
        /// </summary>
        event FlowViewCanDropLinkOverNodeEventHandler CanDropLinkOverNode;
        event FlowViewDropLinkOverNodeEventHandler DropLinkOverNode;
        event FlowViewCanCreateLinkEventHandler CanCreateLink;
        event FlowViewCreateLinkEventHandler CreateLink;
        event FlowViewCanDropNodeOverLinkEventHandler CanDropNodeOverLink;
        event FlowViewDropNodeOverLinkEventHandler DropNodeOverLink;
        /// <summary>
        /// AI suggestions have separate prepare, request, cancel-prepare and
        /// cancel-request-or-close events, plus a query for an automatic suggestion link.
        /// </summary>
        event FlowViewAiPrepareSuggestionsEventHandler AiPrepareSuggestions;
        event FlowViewAiRequestSuggestionsEventHandler AiRequestSuggestions;
        event FlowViewAiCancelPrepareSuggestionsEventHandler AiCancelPrepareSuggestions;
        event FlowViewAiCancelRequestOrCloseSuggestionsEventHandler AiCancelRequestOrCloseSuggestions;
        event FlowViewAiSuggestionGetAutoSuggestionLinkEventHandler AiSuggestionGetAutoSuggestionLink;
        /// <summary>
        /// The node key for the stars animation is queried by event, and the animation is started
        /// by StartStarsAnimation.
        /// </summary>
        event FlowViewGetNodeKeyForStarsAnimationEventHandler GetNodeKeyForStarsAnimation;
        event FlowViewEmptyFlowDocLinkClickedEventHandler EmptyFlowDocLinkClicked;
        event FlowViewCommentHyperlinkClickedEventHandler CommentHyperlinkClicked;
        /// <summary>
        /// Comment text selection has separate start and end events.
        /// </summary>
        event FlowViewCommentTextSelectionStartedEventHandler CommentTextSelectionStarted;
        event FlowViewCommentTextSelectionEndedEventHandler CommentTextSelectionEnded;

        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        void RefreshFlow();
        void RefreshFlowSelection();
        void RefreshScrollPosition();
        void RefreshZoom();
        void StartInPlaceTextEditing();
        void StartStarsAnimation();
        /// <summary>
        /// The link is identified by the keys of the nodes before and after it.
        /// </summary>
        void AiDismissSuggestionsForLink(string nodeKeyBefore, string nodeKeyAfter);
        void AvailableAiAutoSuggestionsForLink();
        void FocusCanvas();
        /// <summary>
        /// Pending changes of the object being edited are returned as a value rather than raised as
        /// an event.
        /// </summary>
        FlowObjectPendingChanges GetFlowObjectInEditionPendingChanges();
        /// <summary>
        /// Content image export follows the same request, try-get and cancel sequence as
        /// IExportableToImageView.
        /// </summary>
        void RequestContentImage(ImageFileType imageFileType);
        string TryGetContentImage();
        void CancelContentImageRequest();
    }
}
