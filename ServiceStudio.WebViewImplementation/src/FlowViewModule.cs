/*
 * Bridges a flow diagram editor that runs as a script module to .NET code. Outgoing calls pass a
 * method name string and arguments to the execution engine: refreshes, focus, AI suggestion
 * updates and content-image requests. Incoming calls reach the nested Properties object returned
 * by CreateNativeObject. Properties raises the matching public event on the owning module, or
 * returns a default value when nothing is subscribed. The Events array lists the camel-case names
 * of those incoming calls, and View lazily wraps the module in one cached FlowViewAdapter.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IFlowViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IFlowViewModule
    {
    }

    public class FlowViewModule : ViewModuleContainer, IFlowViewModuleReact
    {
        /// <summary>
        /// Cached adapter; set once by GetViewAdapter and reused for the life of the module.
        /// </summary>
        private IFlowView view;
        public virtual IFlowView View
        {
            get
            {
                // Passes an empty view name, but if GetViewAdapter already ran with another name,
                // that earlier adapter is returned instead.
                return GetViewAdapter("");
            }
        }

        /// <summary>
        /// Builds the adapter on the first call only, so the view name matters only then:
        /// GetViewAdapter("a") followed by GetViewAdapter("b") returns the adapter made with "a"
        /// both times.
        /// </summary>
        internal IFlowView GetViewAdapter(string viewName)
        {
            return view ?? (view = new FlowViewAdapter(this, viewName));
        }

        /// <summary>
        /// One event per incoming script call. Each is raised only by the Properties method of the
        /// same name, and none has to be subscribed.
        /// </summary>
        public event FlowViewGetFlowEventHandler GetFlow;
        public event FlowViewNodesMovedEventHandler NodesMoved;
        public event FlowViewSelectForwardNodesEventHandler SelectForwardNodes;
        public event FlowViewFlowObjectDoubleClickedEventHandler FlowObjectDoubleClicked;
        public event FlowViewFlowObjectLabelChangedEventHandler FlowObjectLabelChanged;
        /// <summary>
        /// The Can... events act as queries: the handler's return value is the answer sent back.
        /// With several handlers attached, only the last one's result is returned, as with any
        /// multicast delegate.
        /// </summary>
        public event FlowViewCanDropLinkOverNodeEventHandler CanDropLinkOverNode;
        public event FlowViewDropLinkOverNodeEventHandler DropLinkOverNode;
        public event FlowViewCanCreateLinkEventHandler CanCreateLink;
        public event FlowViewCreateLinkEventHandler CreateLink;
        public event FlowViewCanDropNodeOverLinkEventHandler CanDropNodeOverLink;
        public event FlowViewDropNodeOverLinkEventHandler DropNodeOverLink;
        /// <summary>
        /// The four AI suggestion events are raised in whatever order the incoming calls arrive;
        /// nothing here checks or enforces a sequence between prepare, request and cancel.
        /// </summary>
        public event FlowViewAiPrepareSuggestionsEventHandler AiPrepareSuggestions;
        public event FlowViewAiRequestSuggestionsEventHandler AiRequestSuggestions;
        public event FlowViewAiCancelPrepareSuggestionsEventHandler AiCancelPrepareSuggestions;
        public event FlowViewAiCancelRequestOrCloseSuggestionsEventHandler AiCancelRequestOrCloseSuggestions;
        public event FlowViewAiSuggestionGetAutoSuggestionLinkEventHandler AiSuggestionGetAutoSuggestionLink;
        /// <summary>
        /// Also a query: the handler's string is returned to the caller, or null when no handler is
        /// attached.
        /// </summary>
        public event FlowViewGetNodeKeyForStarsAnimationEventHandler GetNodeKeyForStarsAnimation;
        public event FlowViewEmptyFlowDocLinkClickedEventHandler EmptyFlowDocLinkClicked;
        public event FlowViewCommentHyperlinkClickedEventHandler CommentHyperlinkClicked;
        public event FlowViewCommentTextSelectionStartedEventHandler CommentTextSelectionStarted;
        public event FlowViewCommentTextSelectionEndedEventHandler CommentTextSelectionEnded;

        /// <summary>
        /// The outgoing calls below take no reply. Each hands this module, a camel-case method name
        /// and any arguments to ExecutionEngine.ExecuteMethod. Renaming a C# method does not change
        /// the string that is sent.
        /// </summary>
        public void RefreshFlow()
        {
            this.ExecutionEngine.ExecuteMethod(this, "refreshFlow");
        }

        public void RefreshFlowSelection()
        {
            this.ExecutionEngine.ExecuteMethod(this, "refreshFlowSelection");
        }

        public void RefreshScrollPosition()
        {
            this.ExecutionEngine.ExecuteMethod(this, "refreshScrollPosition");
        }

        public void RefreshZoom()
        {
            this.ExecutionEngine.ExecuteMethod(this, "refreshZoom");
        }

        public void StartInPlaceTextEditing()
        {
            this.ExecutionEngine.ExecuteMethod(this, "startInPlaceTextEditing");
        }

        public void StartStarsAnimation()
        {
            this.ExecutionEngine.ExecuteMethod(this, "startStarsAnimation");
        }

        /// <summary>
        /// Both keys are sent positionally, before then after; the receiving side gets them by
        /// position, not by name.
        /// </summary>
        public void AiDismissSuggestionsForLink(string nodeKeyBefore, string nodeKeyAfter)
        {
            this.ExecutionEngine.ExecuteMethod(this, "aiDismissSuggestionsForLink", nodeKeyBefore, nodeKeyAfter);
        }

        public void AvailableAiAutoSuggestionsForLink()
        {
            this.ExecutionEngine.ExecuteMethod(this, "availableAiAutoSuggestionsForLink");
        }

        /// <summary>
        /// Like the refresh calls, this returns as soon as the engine call returns and reports
        /// nothing back.
        /// </summary>
        public void FocusCanvas()
        {
            this.ExecutionEngine.ExecuteMethod(this, "focusCanvas");
        }

        /// <summary>
        /// Unlike the void calls, this uses EvaluateMethod to get a result back, returned as
        /// FlowObjectPendingChanges.
        /// </summary>
        public FlowObjectPendingChanges GetFlowObjectInEditionPendingChanges()
        {
            return this.ExecutionEngine.EvaluateMethod<FlowObjectPendingChanges>(this, "getFlowObjectInEditionPendingChanges");
        }

        /// <summary>
        /// Returns nothing itself. Of the three content-image methods here, TryGetContentImage is
        /// the one that returns a string.
        /// </summary>
        public void RequestContentImage(ImageFileType imageFileType)
        {
            this.ExecutionEngine.ExecuteMethod(this, "requestContentImage", imageFileType);
        }

        /// <summary>
        /// Evaluated afresh on each call; the returned string is neither cached nor checked here.
        /// </summary>
        public string TryGetContentImage()
        {
            return this.ExecutionEngine.EvaluateMethod<string>(this, "tryGetContentImage");
        }

        /// <summary>
        /// Takes no arguments, so it refers to whatever request the script side holds rather than
        /// to a specific one.
        /// </summary>
        public void CancelContentImageRequest()
        {
            this.ExecutionEngine.ExecuteMethod(this, "cancelContentImageRequest");
        }

        /// <summary>
        /// Fixed strings supplied to the ViewModuleContainer base: the path of the generated script
        /// bundle, the native object name and the module name.
        /// </summary>
        protected override string MainJsSource { get { return "/ServiceStudio.WebViewImplementation/Generated/Flow.view.js"; } }
        protected override string NativeObjectName { get { return "FlowView"; } }
        protected override string ModuleName { get { return "Flow.view"; } }

        /// <summary>
        /// Returns a new Properties bound to this module, so incoming calls land on it and are
        /// turned into this module's events.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// Lists the 21 incoming call names in camel case, in the same order as the events and the
        /// IProperties methods. A new event needs an entry here as well as the event and the
        /// Properties method. A new array is built on every read.
        /// </summary>
        protected override string[] Events
        {
            get
            {
                return new string[] {
                    "getFlow",
                    "nodesMoved",
                    "selectForwardNodes",
                    "flowObjectDoubleClicked",
                    "flowObjectLabelChanged",
                    "canDropLinkOverNode",
                    "dropLinkOverNode",
                    "canCreateLink",
                    "createLink",
                    "canDropNodeOverLink",
                    "dropNodeOverLink",
                    "aiPrepareSuggestions",
                    "aiRequestSuggestions",
                    "aiCancelPrepareSuggestions",
                    "aiCancelRequestOrCloseSuggestions",
                    "aiSuggestionGetAutoSuggestionLink",
                    "getNodeKeyForStarsAnimation",
                    "emptyFlowDocLinkClicked",
                    "commentHyperlinkClicked",
                    "commentTextSelectionStarted",
                    "commentTextSelectionEnded",
                };
            }
        }

        /// <summary>
        /// Contract of the incoming calls. The nullable string returns mark the two queries whose
        /// answer may be null.
        /// </summary>
        internal interface IProperties
        {
            Flow GetFlow();
            void NodesMoved(FlowNodePosition[] changedNodes);
            void SelectForwardNodes(string nodeKey);
            void FlowObjectDoubleClicked(string nodeKey);
            void FlowObjectLabelChanged(string nodeKey, string label);
            bool CanDropLinkOverNode(string linkKey, string nodeKey, FlowLinkSelectionMark mark);
            void DropLinkOverNode(string linkKey, string nodeKey, FlowLinkSelectionMark mark);
            bool CanCreateLink(string sourceNodeKey, string targetNodeKey);
            void CreateLink(string sourceNodeKey, string targetNodeKey);
            bool CanDropNodeOverLink(string nodeKey, string linkKey, double dropPositionX, double dropPositionY);
            void DropNodeOverLink(string nodeKey, string linkKey, double dropPositionX, double dropPositionY);
            void AiPrepareSuggestions(string nodeKeyBefore, string nodeKeyAfter);
            void AiRequestSuggestions(string nodeKeyBefore, string nodeKeyAfter, double popupPositionX, double popupPositionY, double suggestionPositionX, double suggestionPositionY);
            void AiCancelPrepareSuggestions();
            void AiCancelRequestOrCloseSuggestions();
            string? AiSuggestionGetAutoSuggestionLink();
            string? GetNodeKeyForStarsAnimation();
            void EmptyFlowDocLinkClicked();
            void CommentHyperlinkClicked(string url);
            void CommentTextSelectionStarted();
            void CommentTextSelectionEnded();
        }

        /// <summary>
        /// Relays each incoming call to the owner's event. Void calls do nothing when the event has
        /// no subscriber. Value-returning calls then fall back to default: false for the Can...
        /// queries, null for the two string queries, and default(Flow) for GetFlow.
        /// </summary>
        private class Properties : IProperties
        {
            /// <summary>
            /// Owner is fixed at construction. Every method reads the owner's event at call time,
            /// so subscriptions made after the module was created still take effect.
            /// </summary>
            protected FlowViewModule Owner { get; }

            public Properties(FlowViewModule owner)
            {
                this.Owner = owner;
            }

            /// <summary>
            /// Without a handler, the caller gets default(Flow) rather than an exception.
            /// </summary>
            public Flow GetFlow()
            {
                return Owner.GetFlow != null
                    ? Owner.GetFlow()
                    : default(Flow);
            }

            public void NodesMoved(FlowNodePosition[] changedNodes)
            {
                if (Owner.NodesMoved != null)
                    Owner.NodesMoved(changedNodes);
            }

            public void SelectForwardNodes(string nodeKey)
            {
                if (Owner.SelectForwardNodes != null)
                    Owner.SelectForwardNodes(nodeKey);
            }

            public void FlowObjectDoubleClicked(string nodeKey)
            {
                if (Owner.FlowObjectDoubleClicked != null)
                    Owner.FlowObjectDoubleClicked(nodeKey);
            }

            public void FlowObjectLabelChanged(string nodeKey, string label)
            {
                if (Owner.FlowObjectLabelChanged != null)
                    Owner.FlowObjectLabelChanged(nodeKey, label);
            }

            /// <summary>
            /// Answering false when nobody listens means the query says no by default.
            /// </summary>
            public bool CanDropLinkOverNode(string linkKey, string nodeKey, FlowLinkSelectionMark mark)
            {
                return Owner.CanDropLinkOverNode != null
                    ? Owner.CanDropLinkOverNode(linkKey, nodeKey, mark)
                    : default(bool);
            }

            public void DropLinkOverNode(string linkKey, string nodeKey, FlowLinkSelectionMark mark)
            {
                if (Owner.DropLinkOverNode != null)
                    Owner.DropLinkOverNode(linkKey, nodeKey, mark);
            }

            public bool CanCreateLink(string sourceNodeKey, string targetNodeKey)
            {
                return Owner.CanCreateLink != null
                    ? Owner.CanCreateLink(sourceNodeKey, targetNodeKey)
                    : default(bool);
            }

            public void CreateLink(string sourceNodeKey, string targetNodeKey)
            {
                if (Owner.CreateLink != null)
                    Owner.CreateLink(sourceNodeKey, targetNodeKey);
            }

            /// <summary>
            /// The drop coordinates are passed to the handler unchanged; no conversion happens
            /// here.
            /// </summary>
            public bool CanDropNodeOverLink(string nodeKey, string linkKey, double dropPositionX, double dropPositionY)
            {
                return Owner.CanDropNodeOverLink != null
                    ? Owner.CanDropNodeOverLink(nodeKey, linkKey, dropPositionX, dropPositionY)
                    : default(bool);
            }

            public void DropNodeOverLink(string nodeKey, string linkKey, double dropPositionX, double dropPositionY)
            {
                if (Owner.DropNodeOverLink != null)
                    Owner.DropNodeOverLink(nodeKey, linkKey, dropPositionX, dropPositionY);
            }

            public void AiPrepareSuggestions(string nodeKeyBefore, string nodeKeyAfter)
            {
                if (Owner.AiPrepareSuggestions != null)
                    Owner.AiPrepareSuggestions(nodeKeyBefore, nodeKeyAfter);
            }

            public void AiRequestSuggestions(string nodeKeyBefore, string nodeKeyAfter, double popupPositionX, double popupPositionY, double suggestionPositionX, double suggestionPositionY)
            {
                if (Owner.AiRequestSuggestions != null)
                    Owner.AiRequestSuggestions(nodeKeyBefore, nodeKeyAfter, popupPositionX, popupPositionY, suggestionPositionX, suggestionPositionY);
            }

            public void AiCancelPrepareSuggestions()
            {
                if (Owner.AiCancelPrepareSuggestions != null)
                    Owner.AiCancelPrepareSuggestions();
            }

            public void AiCancelRequestOrCloseSuggestions()
            {
                if (Owner.AiCancelRequestOrCloseSuggestions != null)
                    Owner.AiCancelRequestOrCloseSuggestions();
            }

            /// <summary>
            /// Declared as string here against string? in IProperties; null comes back when no
            /// handler is attached.
            /// </summary>
            public string AiSuggestionGetAutoSuggestionLink()
            {
                return Owner.AiSuggestionGetAutoSuggestionLink != null
                    ? Owner.AiSuggestionGetAutoSuggestionLink()
                    : default(string);
            }

            public string GetNodeKeyForStarsAnimation()
            {
                return Owner.GetNodeKeyForStarsAnimation != null
                    ? Owner.GetNodeKeyForStarsAnimation()
                    : default(string);
            }

            public void EmptyFlowDocLinkClicked()
            {
                if (Owner.EmptyFlowDocLinkClicked != null)
                    Owner.EmptyFlowDocLinkClicked();
            }

            public void CommentHyperlinkClicked(string url)
            {
                if (Owner.CommentHyperlinkClicked != null)
                    Owner.CommentHyperlinkClicked(url);
            }

            public void CommentTextSelectionStarted()
            {
                if (Owner.CommentTextSelectionStarted != null)
                    Owner.CommentTextSelectionStarted();
            }

            public void CommentTextSelectionEnded()
            {
                if (Owner.CommentTextSelectionEnded != null)
                    Owner.CommentTextSelectionEnded();
            }
        }
    }

}
