/*
 * Dialog view for the second CSAT feedback step that owns a
 * CSATAutomaticFeedbackSecondStepViewModule. Score, InputPlaceholder and DisplayOptions read and
 * write the module's properties directly, so the view keeps no copies. The events likewise live on
 * the module. The module hands the three values to the script side through PropertiesValues and
 * raises InfoChanged and GetInitialCSATInfo from its Properties object.
 */
namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// CSAT Automatic Feedback - Second step
    /// </summary>
    public class CSATAutomaticFeedbackSecondStepView : global::ServiceStudio.WebViewImplementation.Framework.ExtendedReactView, global::ServiceStudio.View.ICSATAutomaticFeedbackSecondStepViewModule
    {
        
        /// <summary>
        /// Cached adapter; null until View is read.
        /// </summary>
        private global::ServiceStudio.View.ICSATAutomaticFeedbackSecondStepView view;
        
        /// <summary>
        /// CSAT Automatic Feedback - Second step
        /// </summary>
        public global::ServiceStudio.View.ICSATAutomaticFeedbackSecondStepView View
        {
            get
            {
                // Built on the first read and reused afterwards, so all callers share one adapter.
                return this.view ?? (this.view = new CSATAutomaticFeedbackSecondStepViewAdapter(this));
            }
        }
        
        /// <summary>
        /// CSAT Automatic Feedback - Second step
        /// </summary>
        public CSATAutomaticFeedbackSecondStepView() : 
                base(new CSATAutomaticFeedbackSecondStepViewModule())
        {
        }
        
        protected CSATAutomaticFeedbackSecondStepViewModule MainModule
        {
            get
            {
                // Expects base.MainModule to be the module that the constructor passed to the
                // base.
                return ((CSATAutomaticFeedbackSecondStepViewModule)(base.MainModule));
            }
        }
        
        public event global::ServiceStudio.View.CSATAutomaticFeedbackSecondStepViewInfoChangedEventHandler InfoChanged
        {
            add
            {
                // InfoChanged handlers receive the CSATState passed into the module's Properties
                // object.
                this.MainModule.InfoChanged += value;
            }
            remove
            {
                this.MainModule.InfoChanged -= value;
            }
        }
        
        public event global::ServiceStudio.View.CSATAutomaticFeedbackSecondStepViewGetInitialCSATInfoEventHandler GetInitialCSATInfo
        {
            add
            {
                // Handlers here supply the initial CSATInfo. With none attached, the module
                // answers with the type's default value; with several, only the last handler's
                // result is returned.
                this.MainModule.GetInitialCSATInfo += value;
            }
            remove
            {
                this.MainModule.GetInitialCSATInfo -= value;
            }
        }
        
        public global::ServiceStudio.View.CSATScoreValue Score
        {
            get
            {
                // Score, InputPlaceholder and DisplayOptions all read from and write to the
                // module, whose PropertiesValues sends them under the keys score, inputPlaceholder
                // and displayOptions.
                return this.MainModule.Score;
            }
            set
            {
                this.MainModule.Score = value;
            }
        }
        
        public string InputPlaceholder
        {
            get
            {
                return this.MainModule.InputPlaceholder;
            }
            set
            {
                // Stored on the module unchanged; no default text is filled in here.
                this.MainModule.InputPlaceholder = value;
            }
        }
        
        public global::ServiceStudio.View.CSATAutomaticFeedbackSecondStepDisplayOptions DisplayOptions
        {
            get
            {
                return this.MainModule.DisplayOptions;
            }
            set
            {
                // The whole options object is passed to the module as given.
                this.MainModule.DisplayOptions = value;
            }
        }
    }
}
