/*
 * Wraps a single FlowViewModule, created in the constructor and handed to the ExtendedReactView
 * base, and exposes it as a control. The control does no work of its own for subscriptions or
 * commands: each event accessor and each method passes straight through MainModule. Apart from the
 * cached adapter, the control holds no state. The adapter returned by View is built from the
 * control itself, so code written against IFlowView reaches the same module as code that uses the
 * control directly. Because MainModule casts the base's module on every access, changing the
 * module type given in the constructor would break every member here.
 */
namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Implements IFlowViewModule only by delegation, as DialogView does for its module. A member
    /// added to that interface needs a matching forwarder here, or the class will not compile.
    /// </summary>
    public class FlowView : ServiceStudio.WebViewImplementation.Framework.ExtendedReactView, ServiceStudio.View.IFlowViewModule
    {
        /// <summary>
        /// Stays null until View is first read. Only the View getter assigns it, and it is never
        /// reset, so every later read returns the same adapter.
        /// </summary>
        private ServiceStudio.View.IFlowView view;

        /// <summary>
        /// Adapter built lazily and cached for the life of the view.
        /// </summary>
        public ServiceStudio.View.IFlowView View => this.view ?? (this.view = new FlowViewAdapter(this));

        /// <summary>
        /// Single main module; the MainModule cast depends on it being a FlowViewModule.
        /// </summary>
        public FlowView() : base(new FlowViewModule())
        {
        }

        /// <summary>
        /// The cast is evaluated on every forwarder call, and this class keeps no module reference
        /// of its own. Every event and method therefore follows whatever the base currently reports
        /// as its main module.
        /// </summary>
        protected FlowViewModule MainModule => (FlowViewModule)base.MainModule;

        /// <summary>
        /// Every event below only forwards to the main module, so handlers added here and on the
        /// module share one list.
        /// </summary>
        public event ServiceStudio.View.FlowViewGetFlowEventHandler GetFlow
        {
            add {
                // The handler is attached to the module immediately, even before the control is
                // shown, since the module exists from construction onward.
                this.MainModule.GetFlow += value;
            }
            remove {
                this.MainModule.GetFlow -= value;
            }
        }

        public event ServiceStudio.View.FlowViewNodesMovedEventHandler NodesMoved
        {
            add {
                this.MainModule.NodesMoved += value;
            }
            remove {
                this.MainModule.NodesMoved -= value;
            }
        }

        public event ServiceStudio.View.FlowViewSelectForwardNodesEventHandler SelectForwardNodes
        {
            add {
                this.MainModule.SelectForwardNodes += value;
            }
            remove {
                this.MainModule.SelectForwardNodes -= value;
            }
        }

        public event ServiceStudio.View.FlowViewFlowObjectDoubleClickedEventHandler FlowObjectDoubleClicked
        {
            add {
                this.MainModule.FlowObjectDoubleClicked += value;
            }
            remove {
                this.MainModule.FlowObjectDoubleClicked -= value;
            }
        }

        public event ServiceStudio.View.FlowViewFlowObjectLabelChangedEventHandler FlowObjectLabelChanged
        {
            add {
                this.MainModule.FlowObjectLabelChanged += value;
            }
            remove {
                this.MainModule.FlowObjectLabelChanged -= value;
            }
        }

        /// <summary>
        /// The Can* events are queries answered by the handler's return value; their paired events
        /// perform the action.
        /// </summary>
        public event ServiceStudio.View.FlowViewCanDropLinkOverNodeEventHandler CanDropLinkOverNode
        {
            add {
                this.MainModule.CanDropLinkOverNode += value;
            }
            remove {
                this.MainModule.CanDropLinkOverNode -= value;
            }
        }

        public event ServiceStudio.View.FlowViewDropLinkOverNodeEventHandler DropLinkOverNode
        {
            // This class has no link between the CanDropLinkOverNode query and this action. Any
            // rule that a drop happens only after the query allowed it is kept outside this
            // control.
            add {
                this.MainModule.DropLinkOverNode += value;
            }
            remove {
                this.MainModule.DropLinkOverNode -= value;
            }
        }

        public event ServiceStudio.View.FlowViewCanCreateLinkEventHandler CanCreateLink
        {
            add {
                this.MainModule.CanCreateLink += value;
            }
            remove {
                this.MainModule.CanCreateLink -= value;
            }
        }

        public event ServiceStudio.View.FlowViewCreateLinkEventHandler CreateLink
        {
            add {
                this.MainModule.CreateLink += value;
            }
            remove {
                this.MainModule.CreateLink -= value;
            }
        }

        public event ServiceStudio.View.FlowViewCanDropNodeOverLinkEventHandler CanDropNodeOverLink
        {
            add {
                this.MainModule.CanDropNodeOverLink += value;
            }
            remove {
                this.MainModule.CanDropNodeOverLink -= value;
            }
        }

        public event ServiceStudio.View.FlowViewDropNodeOverLinkEventHandler DropNodeOverLink
        {
            add {
                this.MainModule.DropNodeOverLink += value;
            }
            remove {
                this.MainModule.DropNodeOverLink -= value;
            }
        }

        /// <summary>
        /// The Ai* events come in prepare, request and cancel pairs raised by the script side.
        /// </summary>
        public event ServiceStudio.View.FlowViewAiPrepareSuggestionsEventHandler AiPrepareSuggestions
        {
            add {
                // These accessors forward like the rest. Prepare, request and the two cancel
                // events are separate events, so a handler added to one is not called for the
                // others.
                this.MainModule.AiPrepareSuggestions += value;
            }
            remove {
                this.MainModule.AiPrepareSuggestions -= value;
            }
        }

        public event ServiceStudio.View.FlowViewAiRequestSuggestionsEventHandler AiRequestSuggestions
        {
            add {
                this.MainModule.AiRequestSuggestions += value;
            }
            remove {
                this.MainModule.AiRequestSuggestions -= value;
            }
        }

        public event ServiceStudio.View.FlowViewAiCancelPrepareSuggestionsEventHandler AiCancelPrepareSuggestions
        {
            add {
                this.MainModule.AiCancelPrepareSuggestions += value;
            }
            remove {
                this.MainModule.AiCancelPrepareSuggestions -= value;
            }
        }

        public event ServiceStudio.View.FlowViewAiCancelRequestOrCloseSuggestionsEventHandler AiCancelRequestOrCloseSuggestions
        {
            add {
                this.MainModule.AiCancelRequestOrCloseSuggestions += value;
            }
            remove {
                this.MainModule.AiCancelRequestOrCloseSuggestions -= value;
            }
        }

        public event ServiceStudio.View.FlowViewAiSuggestionGetAutoSuggestionLinkEventHandler AiSuggestionGetAutoSuggestionLink
        {
            add {
                this.MainModule.AiSuggestionGetAutoSuggestionLink += value;
            }
            remove {
                this.MainModule.AiSuggestionGetAutoSuggestionLink -= value;
            }
        }

        public event ServiceStudio.View.FlowViewGetNodeKeyForStarsAnimationEventHandler GetNodeKeyForStarsAnimation
        {
            add {
                this.MainModule.GetNodeKeyForStarsAnimation += value;
            }
            remove {
                this.MainModule.GetNodeKeyForStarsAnimation -= value;
            }
        }

        public event ServiceStudio.View.FlowViewEmptyFlowDocLinkClickedEventHandler EmptyFlowDocLinkClicked
        {
            add {
                this.MainModule.EmptyFlowDocLinkClicked += value;
            }
            remove {
                this.MainModule.EmptyFlowDocLinkClicked -= value;
            }
        }

        public event ServiceStudio.View.FlowViewCommentHyperlinkClickedEventHandler CommentHyperlinkClicked
        {
            add {
                this.MainModule.CommentHyperlinkClicked += value;
            }
            remove {
                this.MainModule.CommentHyperlinkClicked -= value;
            }
        }

        public event ServiceStudio.View.FlowViewCommentTextSelectionStartedEventHandler CommentTextSelectionStarted
        {
            add {
                this.MainModule.CommentTextSelectionStarted += value;
            }
            remove {
                this.MainModule.CommentTextSelectionStarted -= value;
            }
        }

        public event ServiceStudio.View.FlowViewCommentTextSelectionEndedEventHandler CommentTextSelectionEnded
        {
            add {
                this.MainModule.CommentTextSelectionEnded += value;
            }
            remove {
                this.MainModule.CommentTextSelectionEnded -= value;
            }
        }

        /// <summary>
        /// The calls from here down run on the main module, which forwards them to the script side.
        /// </summary>
        public void RefreshFlow()
        {
            // Like every void command below, this returns no result. The caller gets no sign from
            // this control of whether the script side has handled it.
            this.MainModule.RefreshFlow();
        }

        public void RefreshFlowSelection()
        {
            this.MainModule.RefreshFlowSelection();
        }

        public void RefreshScrollPosition()
        {
            // Scroll position and zoom are refreshed by separate calls. Calling one does not make
            // this control refresh the other.
            this.MainModule.RefreshScrollPosition();
        }

        public void RefreshZoom()
        {
            this.MainModule.RefreshZoom();
        }

        public void StartInPlaceTextEditing()
        {
            this.MainModule.StartInPlaceTextEditing();
        }

        public void StartStarsAnimation()
        {
            this.MainModule.StartStarsAnimation();
        }

        /// <summary>
        /// Both keys identify the link whose suggestions are dismissed.
        /// </summary>
        public void AiDismissSuggestionsForLink(string nodeKeyBefore, string nodeKeyAfter)
        {
            // Both keys are passed on in the order given, nodeKeyBefore first, with no check here.
            // An empty or unknown key reaches the module unchanged.
            this.MainModule.AiDismissSuggestionsForLink(nodeKeyBefore, nodeKeyAfter);
        }

        public void AvailableAiAutoSuggestionsForLink()
        {
            // Unlike AiDismissSuggestionsForLink, this takes no link keys, so this control passes
            // no link identity along with it.
            this.MainModule.AvailableAiAutoSuggestionsForLink();
        }

        public void FocusCanvas()
        {
            this.MainModule.FocusCanvas();
        }

        /// <summary>
        /// Returns the in-progress edits of the object being edited, as reported by the script
        /// side.
        /// </summary>
        public ServiceStudio.View.FlowObjectPendingChanges GetFlowObjectInEditionPendingChanges()
        {
            // The value comes back from the module unchanged. This control adds no check for the
            // case where nothing is being edited.
            return this.MainModule.GetFlowObjectInEditionPendingChanges();
        }

        /// <summary>
        /// Starts an asynchronous image capture; TryGetContentImage polls for the result and
        /// CancelContentImageRequest abandons it.
        /// </summary>
        public void RequestContentImage(ServiceStudio.View.ImageFileType imageFileType)
        {
            this.MainModule.RequestContentImage(imageFileType);
        }

        /// <summary>
        /// May return nothing while the requested image is not ready yet.
        /// </summary>
        public string TryGetContentImage()
        {
            // The control keeps no record of an outstanding request. Keeping request, poll and
            // cancel in order is therefore up to the caller and the module, and a poll after
            // CancelContentImageRequest is not blocked here.
            return this.MainModule.TryGetContentImage();
        }

        public void CancelContentImageRequest()
        {
            // Forwards immediately. The control holds no request state of its own that would need
            // clearing.
            this.MainModule.CancelContentImageRequest();
        }
    }
}
