/*
 * Dialog view for the first CSAT feedback step. It owns a CSATAutomaticFeedbackFirstStepViewModule
 * and passes both of its events through to it. Callers can subscribe here or on the adapter
 * returned by View. Either way the handlers end up on the module's SaveScore and Unsubscribe
 * events, which the module's Properties object raises.
 */
namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// CSAT Automatic Feedback - First step
    /// </summary>
    public class CSATAutomaticFeedbackFirstStepView : global::ServiceStudio.WebViewImplementation.Framework.ExtendedReactView, global::ServiceStudio.View.ICSATAutomaticFeedbackFirstStepViewModule
    {
        
        /// <summary>
        /// Cached adapter; stays null until View is first read.
        /// </summary>
        private global::ServiceStudio.View.ICSATAutomaticFeedbackFirstStepView view;
        
        /// <summary>
        /// CSAT Automatic Feedback - First step
        /// </summary>
        public global::ServiceStudio.View.ICSATAutomaticFeedbackFirstStepView View
        {
            get
            {
                // The first read builds an adapter around this view and stores it, so every later
                // read returns that same instance.
                return this.view ?? (this.view = new CSATAutomaticFeedbackFirstStepViewAdapter(this));
            }
        }
        
        /// <summary>
        /// CSAT Automatic Feedback - First step
        /// </summary>
        public CSATAutomaticFeedbackFirstStepView() : 
                base(new CSATAutomaticFeedbackFirstStepViewModule())
        {
        }
        
        protected CSATAutomaticFeedbackFirstStepViewModule MainModule
        {
            get
            {
                // The constructor hands a CSATAutomaticFeedbackFirstStepViewModule to the base,
                // and this cast expects base.MainModule to be that object; both event accessors
                // below go through it.
                return ((CSATAutomaticFeedbackFirstStepViewModule)(base.MainModule));
            }
        }
        
        public event global::ServiceStudio.View.CSATAutomaticFeedbackFirstStepViewSaveScoreEventHandler SaveScore
        {
            add
            {
                // The handler is stored on the module's event rather than in this view, so the
                // matching removal must reach the same module event.
                this.MainModule.SaveScore += value;
            }
            remove
            {
                this.MainModule.SaveScore -= value;
            }
        }
        
        public event global::ServiceStudio.View.CSATAutomaticFeedbackFirstStepViewUnsubscribeEventHandler Unsubscribe
        {
            add
            {
                // Same pass-through for Unsubscribe, whose handlers take no arguments.
                this.MainModule.Unsubscribe += value;
            }
            remove
            {
                this.MainModule.Unsubscribe -= value;
            }
        }
    }
}
