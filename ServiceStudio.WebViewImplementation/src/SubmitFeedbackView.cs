/*
 * Connects the submit-feedback script to .NET. The module holds six settings as plain properties
 * and hands them to its base class as named pairs through PropertiesValues. In the other
 * direction, the script's calls reach the Properties native object, which raises the module's five
 * events. The view control builds its module in its constructor and forwards every event and
 * setting to it. Adapters from either class expose the module through ISubmitFeedbackView. The
 * module's property values and event handlers are the state all of these share.
 */
namespace ServiceStudio.WebViewImplementation
{
    using System.Collections.Generic;
    using ReactViewControl;
    using ServiceStudio.View;
    using ServiceStudio.WebViewImplementation.Framework;

    /// <summary>
    /// Implementation of <see cref="IViewModule"/>
    /// </summary>
    public class SubmitFeedbackView : ExtendedReactView, ServiceStudio.View.ISubmitFeedbackViewModule
    {
        #region Properties
        private ServiceStudio.View.ISubmitFeedbackView view;

        public ServiceStudio.View.ISubmitFeedbackView View
        {
            // Built on first read and cached; wraps the control, not the module.
            get { return view ?? (view = new SubmitFeedbackViewAdapter(this)); }
        }
        #endregion

        /// <summary>
        /// Every control starts with its own fresh module, so settings are not shared between
        /// controls.
        /// </summary>
        public SubmitFeedbackView() : base(new SubmitFeedbackViewModule()) { }

        protected new SubmitFeedbackViewModule MainModule
        {
            // Returns the constructor's module typed as SubmitFeedbackViewModule.
            get { return (SubmitFeedbackViewModule)base.MainModule; }
        }

        public event SubmitFeedbackViewSendFeedbackEventHandler SendFeedback
        {
            // Handlers are kept on the module's event; the control stores none.
            add { MainModule.SendFeedback += value; }
            remove { MainModule.SendFeedback -= value; }
        }
        public event SubmitFeedbackViewOpenSupportCaseEventHandler OpenSupportCase
        {
            add { MainModule.OpenSupportCase += value; }
            remove { MainModule.OpenSupportCase -= value; }
        }
        public event SubmitFeedbackViewCopyReportToClipboardEventHandler CopyReportToClipboard
        {
            add { MainModule.CopyReportToClipboard += value; }
            remove { MainModule.CopyReportToClipboard -= value; }
        }
        public event SubmitFeedbackViewCancelEventHandler Cancel
        {
            add { MainModule.Cancel += value; }
            remove { MainModule.Cancel -= value; }
        }
        /// <summary>
        /// GetInitialSubmitFeedbackInfo returns a value. The last attached handler's result wins,
        /// and with no handler the script gets a default.
        /// </summary>
        public event SubmitFeedbackViewGetInitialSubmitFeedbackInfoEventHandler GetInitialSubmitFeedbackInfo
        {
            add { MainModule.GetInitialSubmitFeedbackInfo += value; }
            remove { MainModule.GetInitialSubmitFeedbackInfo -= value; }
        }
        public FeedbackType FeedbackType
        {
            // Reads and writes go straight to the module, which is where PropertiesValues picks
            // the values up.
            get { return MainModule.FeedbackType; }
            set { MainModule.FeedbackType = value; }
        }
        public bool IsError
        {
            get { return MainModule.IsError; }
            set { MainModule.IsError = value; }
        }
        public bool IsIssueReport
        {
            get { return MainModule.IsIssueReport; }
            set { MainModule.IsIssueReport = value; }
        }
        public bool AcceptedAutomaticExperience
        {
            get { return MainModule.AcceptedAutomaticExperience; }
            set { MainModule.AcceptedAutomaticExperience = value; }
        }
        public bool IsOMLAttachable
        {
            get { return MainModule.IsOMLAttachable; }
            set { MainModule.IsOMLAttachable = value; }
        }
        public bool IsFeedbackDisabled
        {
            get { return MainModule.IsFeedbackDisabled; }
            set { MainModule.IsFeedbackDisabled = value; }
        }
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ISubmitFeedbackViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ISubmitFeedbackViewModule
    {
    }

    /// <summary>
    /// Implementation of <see cref="ISubmitFeedbackViewModuleReact"/>
    /// </summary>
    public class SubmitFeedbackViewModule : ViewModuleContainer, ISubmitFeedbackViewModuleReact
    {
        /// <summary>
        /// Cached adapter, set once by the first GetViewAdapter call.
        /// </summary>
        private ServiceStudio.View.ISubmitFeedbackView view;

        #region Constructors

        #endregion

        public virtual ISubmitFeedbackView View
        {
            // Asks with an empty view name; if GetViewAdapter already ran with another name, that
            // adapter comes back.
            get { return GetViewAdapter(""); }
        }

        internal ISubmitFeedbackView GetViewAdapter(string viewName)
        {
            // The first call builds and caches the adapter; the viewName from later calls is
            // ignored.
            return view ?? (view = new SubmitFeedbackViewAdapter(this, viewName));
        }

        public event SubmitFeedbackViewSendFeedbackEventHandler SendFeedback;
        public event SubmitFeedbackViewOpenSupportCaseEventHandler OpenSupportCase;
        public event SubmitFeedbackViewCopyReportToClipboardEventHandler CopyReportToClipboard;
        public event SubmitFeedbackViewCancelEventHandler Cancel;
        public event SubmitFeedbackViewGetInitialSubmitFeedbackInfoEventHandler GetInitialSubmitFeedbackInfo;

        /// <summary>
        /// Plain auto-properties: setting one only stores the value here, and it reaches the script
        /// through PropertiesValues.
        /// </summary>
        public FeedbackType FeedbackType { get; set; }
        public bool IsError { get; set; }
        public bool IsIssueReport { get; set; }
        public bool AcceptedAutomaticExperience { get; set; }
        public bool IsOMLAttachable { get; set; }
        public bool IsFeedbackDisabled { get; set; }

        protected override string MainJsSource
        {
            // Path of the generated script bundle; its stem matches ModuleName.
            get { return "/ServiceStudio.WebViewImplementation/Generated/SubmitFeedback.view.js"; }
        }

        protected override string NativeObjectName
        {
            get { return "SubmitFeedbackView"; }
        }

        protected override string ModuleName
        {
            get { return "SubmitFeedback.view"; }
        }

        protected override object CreateNativeObject()
        {
            // Builds a new Properties bound to this module on each call.
            return new Properties(this);
        }

        protected override string[] Events
        {
            // Five camelCase names, one per module event and per Properties method.
            get { return new[] { "sendFeedback", "openSupportCase", "copyReportToClipboard", "cancel", "getInitialSubmitFeedbackInfo" }; }
        }

        protected override KeyValuePair<string, object>[] PropertiesValues
        {
            get
            {
                // Built fresh on each read, so it always reflects current property values. Each
                // key is the camelCase form of its property; for example, IsOMLAttachable becomes
                // isOMLAttachable.
                return new[] {
                    new KeyValuePair<string, object>("feedbackType", FeedbackType),
                    new KeyValuePair<string, object>("isError", IsError),
                    new KeyValuePair<string, object>("isIssueReport", IsIssueReport),
                    new KeyValuePair<string, object>("acceptedAutomaticExperience", AcceptedAutomaticExperience),
                    new KeyValuePair<string, object>("isOMLAttachable", IsOMLAttachable),
                    new KeyValuePair<string, object>("isFeedbackDisabled", IsFeedbackDisabled)
                };
            }
        }

        private class Properties : IProperties
        {
            protected SubmitFeedbackViewModule Owner { get; }

            public Properties(SubmitFeedbackViewModule owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// Passes the four form values on unchanged; if nobody has subscribed, the call does
            /// nothing.
            /// </summary>
            public void SendFeedback(string email, string description, bool attachOML, bool attachScreenshot)
            {
                Owner.SendFeedback?.Invoke(email, description, attachOML, attachScreenshot);
            }

            public void OpenSupportCase(string email, string description, bool attachOML, bool attachScreenshot, bool isError)
            {
                // Same as SendFeedback plus isError, which arrives as an argument and is
                // independent of the module's IsError property.
                Owner.OpenSupportCase?.Invoke(email, description, attachOML, attachScreenshot, isError);
            }

            public void CopyReportToClipboard()
            {
                Owner.CopyReportToClipboard?.Invoke();
            }

            public void Cancel()
            {
                Owner.Cancel?.Invoke();
            }

            public SubmitFeedbackInfo GetInitialSubmitFeedbackInfo()
            {
                // With no handler returns default(SubmitFeedbackInfo); with several, returns the
                // last one's result.
                return Owner.GetInitialSubmitFeedbackInfo?.Invoke() ?? default(SubmitFeedbackInfo);
            }
        }

        /// <summary>
        /// Method set of the native object, matching the names in Events.
        /// </summary>
        internal interface IProperties
        {
            void SendFeedback(string email, string description, bool attachOML, bool attachScreenshot);
            void OpenSupportCase(string email, string description, bool attachOML, bool attachScreenshot, bool isError);
            void CopyReportToClipboard();
            void Cancel();
            SubmitFeedbackInfo GetInitialSubmitFeedbackInfo();
        }
    }

}
