/*
 * Connects the second CSAT feedback step's script module to .NET code. Outward, PropertiesValues
 * hands the script side Score, InputPlaceholder and DisplayOptions under camelCase keys. Inward,
 * the Properties object raises InfoChanged and GetInitialCSATInfo, matching the two names listed
 * in Events. GetInitialCSATInfo is the only one of the two with a return value, so its handler's
 * answer flows back out of Properties. The view adapter is built on first use and cached.
 */
namespace ServiceStudio.WebViewImplementation
{
    using System.Collections.Generic;
    
    
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ICSATAutomaticFeedbackSecondStepViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ICSATAutomaticFeedbackSecondStepViewModule
    {
    }

    /// <summary>
    /// CSAT Automatic Feedback - Second step
    /// </summary>
    public class CSATAutomaticFeedbackSecondStepViewModule : ReactViewControl.ViewModuleContainer, ICSATAutomaticFeedbackSecondStepViewModuleReact, global::ServiceStudio.View.ICSATAutomaticFeedbackSecondStepViewModule
    {
        
        /// <summary>
        /// Single cached adapter, shared by View and GetViewAdapter.
        /// </summary>
        private global::ServiceStudio.View.ICSATAutomaticFeedbackSecondStepView view;
        
        /// <summary>
        /// CSAT Automatic Feedback - Second step
        /// </summary>
        public virtual global::ServiceStudio.View.ICSATAutomaticFeedbackSecondStepView View
        {
            get
            {
                // Passes an empty name, which fixes the adapter's name if this runs before any
                // other GetViewAdapter call.
                return this.GetViewAdapter("");
            }
        }
        
        internal global::ServiceStudio.View.ICSATAutomaticFeedbackSecondStepView GetViewAdapter(string viewName)
        {
            // Only the first call creates an adapter. Later calls return it whatever viewName they
            // pass.
            return this.view ?? (this.view = new CSATAutomaticFeedbackSecondStepViewAdapter(this, viewName));
        }
        
        /// <summary>
        /// Raised only from the nested Properties class, with the state it receives.
        /// </summary>
        public event global::ServiceStudio.View.CSATAutomaticFeedbackSecondStepViewInfoChangedEventHandler InfoChanged;
        
        /// <summary>
        /// Delegate with a return value. If several handlers are attached, invoking it returns the
        /// last handler's result only.
        /// </summary>
        public event global::ServiceStudio.View.CSATAutomaticFeedbackSecondStepViewGetInitialCSATInfoEventHandler GetInitialCSATInfo;
        
        /// <summary>
        /// Auto-properties with no side effects on set. The values reach the script side through
        /// PropertiesValues.
        /// </summary>
        public global::ServiceStudio.View.CSATScoreValue Score
        {
            get;
            set;
        }
        
        public string InputPlaceholder
        {
            get;
            set;
        }
        
        public global::ServiceStudio.View.CSATAutomaticFeedbackSecondStepDisplayOptions DisplayOptions
        {
            get;
            set;
        }
        
        /// <summary>
        /// Script path, module name and native object name share the
        /// CSATAutomaticFeedbackSecondStep stem.
        /// </summary>
        protected override string MainJsSource
        {
            get
            {
                return "/ServiceStudio.WebViewImplementation/Generated/CSATAutomaticFeedbackSecondStep.view.js";
            }
        }
        
        protected override string NativeObjectName
        {
            get
            {
                return "CSATAutomaticFeedbackSecondStep";
            }
        }
        
        protected override string ModuleName
        {
            get
            {
                return "CSATAutomaticFeedbackSecondStep.view";
            }
        }
        
        protected override object CreateNativeObject()
        {
            // Returns a fresh Properties bound to this module on every call.
            return new Properties(this);
        }
        
        protected override string[] Events
        {
            get
            {
                // The same two names as the IProperties methods, in camelCase.
                return new string[] {
                        "infoChanged",
                        "getInitialCSATInfo"};
            }
        }
        
        protected override global::System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues
        {
            get
            {
                // A new array is built on each read, so it reflects the values at that moment. For
                // example, with Score never set it carries the default CSATScoreValue under
                // "score", and an unset InputPlaceholder goes out as null.
                return new global::System.Collections.Generic.KeyValuePair<string, object>[] {
                        new global::System.Collections.Generic.KeyValuePair<string, object>("score", this.Score),
                        new global::System.Collections.Generic.KeyValuePair<string, object>("inputPlaceholder", this.InputPlaceholder),
                        new global::System.Collections.Generic.KeyValuePair<string, object>("displayOptions", this.DisplayOptions)};
            }
        }
        
        /// <summary>
        /// Relays calls to the owner's events; its only state is the owner reference.
        /// </summary>
        private class Properties : IProperties
        {
            
            protected CSATAutomaticFeedbackSecondStepViewModule Owner { get; }
            
            public Properties(CSATAutomaticFeedbackSecondStepViewModule owner)
            {
                this.Owner = owner;
            }
            
            public void InfoChanged(global::ServiceStudio.View.CSATState state)
            {
                // The state is passed on unchanged; with no handler the call does nothing.
                if ((this.Owner.InfoChanged != null))
                {
                    this.Owner.InfoChanged(state);
                }
            }
            
            public global::ServiceStudio.View.CSATInfo GetInitialCSATInfo()
            {
                if ((this.Owner.GetInitialCSATInfo != null))
                {
                    // Invokes the multicast delegate; the result is the last subscriber's return
                    // value.
                    return this.Owner.GetInitialCSATInfo();
                }
                else
                {
                    // With no subscriber the caller receives default(CSATInfo), which is null if
                    // CSATInfo is a reference type.
                    return default(global::ServiceStudio.View.CSATInfo);
                }
            }
        }
        
        /// <summary>
        /// Contract that Properties implements, one method per entry in Events.
        /// </summary>
        internal interface IProperties
        {
            
            void InfoChanged(global::ServiceStudio.View.CSATState state);
            
            global::ServiceStudio.View.CSATInfo GetInitialCSATInfo();
        }
    }
}
