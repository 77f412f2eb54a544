/*
 * Presents a submit-feedback module as ISubmitFeedbackView. Its five events and six settings are
 * all forwarded to Component. Reading a setting therefore returns whatever the module currently
 * holds, and subscribing adds the handler to the module's event; the adapter keeps no values of
 * its own.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ServiceStudio.WebViewImplementation.Framework;
    using ServiceStudio.View;
    using ReactViewControl;
    internal class  SubmitFeedbackViewAdapter : ViewAdapter<ISubmitFeedbackViewModuleReact>, ServiceStudio.View.ISubmitFeedbackView
    {
        /// <summary>
        /// Built from the view control by the control's own View property.
        /// </summary>
        public SubmitFeedbackViewAdapter(SubmitFeedbackView view) : base(view) {}

        /// <summary>
        /// Built by the module container with itself and a view name; the name defaults to null
        /// when omitted.
        /// </summary>
        public SubmitFeedbackViewAdapter(ISubmitFeedbackViewModuleReact module, string viewName = null) : base (module, viewName) { }

        public ServiceStudio.View.ISubmitFeedbackView View
        {
            get
            {
                // Returns itself, as it already implements the view contract.
                return this;
           }
        }

        #region ISubmitFeedbackViewModule

        public event SubmitFeedbackViewSendFeedbackEventHandler SendFeedback
        {
            // The subscription goes straight to Component's event.
            add { Component.SendFeedback += value; }
            remove { Component.SendFeedback -= value; }
        }
        public event SubmitFeedbackViewOpenSupportCaseEventHandler OpenSupportCase
        {
            add { Component.OpenSupportCase += value; }
            remove { Component.OpenSupportCase -= value; }
        }
        public event SubmitFeedbackViewCopyReportToClipboardEventHandler CopyReportToClipboard
        {
            add { Component.CopyReportToClipboard += value; }
            remove { Component.CopyReportToClipboard -= value; }
        }
        public event SubmitFeedbackViewCancelEventHandler Cancel
        {
            add { Component.Cancel += value; }
            remove { Component.Cancel -= value; }
        }
        public event SubmitFeedbackViewGetInitialSubmitFeedbackInfoEventHandler GetInitialSubmitFeedbackInfo
        {
            add { Component.GetInitialSubmitFeedbackInfo += value; }
            remove { Component.GetInitialSubmitFeedbackInfo -= value; }
        }
        /// <summary>
        /// Getter and setter both pass through to Component. Nothing is cached here, so two reads
        /// can differ if the module changed in between.
        /// </summary>
        public FeedbackType FeedbackType
        {
            get { return Component.FeedbackType; }
            set { Component.FeedbackType = value; }
        }
        public bool IsError
        {
            get { return Component.IsError; }
            set { Component.IsError = value; }
        }
        public bool IsIssueReport
        {
            get { return Component.IsIssueReport; }
            set { Component.IsIssueReport = value; }
        }
        public bool AcceptedAutomaticExperience
        {
            get { return Component.AcceptedAutomaticExperience; }
            set { Component.AcceptedAutomaticExperience = value; }
        }
        public bool IsOMLAttachable
        {
            get { return Component.IsOMLAttachable; }
            set { Component.IsOMLAttachable = value; }
        }
        public bool IsFeedbackDisabled
        {
            // IsFeedbackDisabled is forwarded the same way as the other five settings.
            get { return Component.IsFeedbackDisabled; }
            set { Component.IsFeedbackDisabled = value; }
        }

        #endregion
    }
}
