/*
 * Presents a first-step view or its module as ICSATAutomaticFeedbackFirstStepView. Each event
 * accessor casts the base class's Component to the module contract and forwards the subscription,
 * so the adapter holds no handlers of its own. If Component does not implement that contract,
 * subscribing throws an InvalidCastException.
 */
namespace ServiceStudio.WebViewImplementation
{
    internal class CSATAutomaticFeedbackFirstStepViewAdapter : ViewAdapter<ICSATAutomaticFeedbackFirstStepViewModuleReact>, global::ServiceStudio.View.ICSATAutomaticFeedbackFirstStepView
    {
        
        /// <summary>
        /// Used by CSATAutomaticFeedbackFirstStepView.View, which passes the view itself.
        /// </summary>
        public CSATAutomaticFeedbackFirstStepViewAdapter(CSATAutomaticFeedbackFirstStepView view) : 
                base(view)
        {
        }
        
        /// <summary>
        /// Used by the module's GetViewAdapter; viewName defaults to null here, while the module's
        /// View property passes an empty string.
        /// </summary>
        public CSATAutomaticFeedbackFirstStepViewAdapter(ICSATAutomaticFeedbackFirstStepViewModuleReact module, string viewName = null) : 
                base(module, viewName)
        {
        }
        
        public global::ServiceStudio.View.ICSATAutomaticFeedbackFirstStepView View
        {
            get
            {
                // The adapter is its own view, so reading View creates nothing new.
                return this;
            }
        }
        
        public event global::ServiceStudio.View.CSATAutomaticFeedbackFirstStepViewSaveScoreEventHandler SaveScore
        {
            add
            {
                ((global::ServiceStudio.View.ICSATAutomaticFeedbackFirstStepViewModule)(this.Component)).SaveScore += value;
            }
            remove
            {
                ((global::ServiceStudio.View.ICSATAutomaticFeedbackFirstStepViewModule)(this.Component)).SaveScore -= value;
            }
        }
        
        /// <summary>
        /// Unsubscribe is forwarded the same way; removal needs the same delegate instance that was
        /// added.
        /// </summary>
        public event global::ServiceStudio.View.CSATAutomaticFeedbackFirstStepViewUnsubscribeEventHandler Unsubscribe
        {
            add
            {
                ((global::ServiceStudio.View.ICSATAutomaticFeedbackFirstStepViewModule)(this.Component)).Unsubscribe += value;
            }
            remove
            {
                ((global::ServiceStudio.View.ICSATAutomaticFeedbackFirstStepViewModule)(this.Component)).Unsubscribe -= value;
            }
        }
        
        /// <summary>
        /// Explicit implementation that exposes the base class's ViewName through the IWebView
        /// contract.
        /// </summary>
        string global::ServiceStudio.View.IWebView.ViewName
        {
            get
            {
                return this.ViewName;
            }
        }
    }
}
