/*
 * Connects the first CSAT feedback step's script module to .NET code. The container names the
 * script file, the module and the native object, and lists the two events the script side may
 * raise. It also supplies a Properties object whose SaveScore and Unsubscribe methods raise the
 * .NET events of the same names. Handlers attached through CSATAutomaticFeedbackFirstStepView or
 * its adapter end up on these events. The view adapter is built on first use and then kept.
 */
namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ICSATAutomaticFeedbackFirstStepViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ICSATAutomaticFeedbackFirstStepViewModule
    {
    }

    /// <summary>
    /// CSAT Automatic Feedback - First step
    /// </summary>
    public class CSATAutomaticFeedbackFirstStepViewModule : ReactViewControl.ViewModuleContainer, ICSATAutomaticFeedbackFirstStepViewModuleReact, global::ServiceStudio.View.ICSATAutomaticFeedbackFirstStepViewModule
    {
        
        /// <summary>
        /// Single cached adapter, shared by View and GetViewAdapter.
        /// </summary>
        private global::ServiceStudio.View.ICSATAutomaticFeedbackFirstStepView view;
        
        /// <summary>
        /// CSAT Automatic Feedback - First step
        /// </summary>
        public virtual global::ServiceStudio.View.ICSATAutomaticFeedbackFirstStepView View
        {
            get
            {
                // Passes an empty name; whichever of View and GetViewAdapter runs first fixes the
                // adapter's name.
                return this.GetViewAdapter("");
            }
        }
        
        internal global::ServiceStudio.View.ICSATAutomaticFeedbackFirstStepView GetViewAdapter(string viewName)
        {
            // Only the first call builds an adapter. Later calls return it and ignore their
            // argument, so GetViewAdapter("x") after a read of View still yields the adapter built
            // with "".
            return this.view ?? (this.view = new CSATAutomaticFeedbackFirstStepViewAdapter(this, viewName));
        }
        
        /// <summary>
        /// Raised only from the nested Properties class; with no subscriber, a score is dropped.
        /// </summary>
        public event global::ServiceStudio.View.CSATAutomaticFeedbackFirstStepViewSaveScoreEventHandler SaveScore;
        
        public event global::ServiceStudio.View.CSATAutomaticFeedbackFirstStepViewUnsubscribeEventHandler Unsubscribe;
        
        protected override string MainJsSource
        {
            get
            {
                // Script path, module name and native object name share the same
                // CSATAutomaticFeedbackFirstStep stem.
                return "/ServiceStudio.WebViewImplementation/Generated/CSATAutomaticFeedbackFirstStep.view.js";
            }
        }
        
        protected override string NativeObjectName
        {
            get
            {
                return "CSATAutomaticFeedbackFirstStep";
            }
        }
        
        protected override string ModuleName
        {
            get
            {
                return "CSATAutomaticFeedbackFirstStep.view";
            }
        }
        
        protected override object CreateNativeObject()
        {
            // Returns a new Properties bound to this module on each call; its methods are the .NET
            // side of the events listed below.
            return new Properties(this);
        }
        
        protected override string[] Events
        {
            get
            {
                // The same two names as the IProperties methods, in camelCase and in the same
                // order.
                return new string[] {
                        "saveScore",
                        "unsubscribe"};
            }
        }
        
        /// <summary>
        /// Relays calls to the owner's events; it holds no state beyond the owner reference.
        /// </summary>
        private class Properties : IProperties
        {
            
            protected CSATAutomaticFeedbackFirstStepViewModule Owner { get; }
            
            public Properties(CSATAutomaticFeedbackFirstStepViewModule owner)
            {
                this.Owner = owner;
            }
            
            public void SaveScore(global::ServiceStudio.View.CSATScoreValue score)
            {
                // With no subscriber the score is silently dropped instead of causing a
                // NullReferenceException.
                if ((this.Owner.SaveScore != null))
                {
                    this.Owner.SaveScore(score);
                }
            }
            
            public void Unsubscribe()
            {
                if ((this.Owner.Unsubscribe != null))
                {
                    // Same guard for Unsubscribe: the call does nothing when no handler is
                    // attached.
                    this.Owner.Unsubscribe();
                }
            }
        }
        
        /// <summary>
        /// Contract that Properties implements; its two methods match the entries in Events.
        /// </summary>
        internal interface IProperties
        {
            
            void SaveScore(global::ServiceStudio.View.CSATScoreValue score);
            
            void Unsubscribe();
        }
    }
}
