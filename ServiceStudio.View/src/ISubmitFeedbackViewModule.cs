/*
 * Contract for the submit-feedback module. It exposes its view and raises events to send feedback,
 * open a support case, copy the report to the clipboard, cancel and get the initial info. Callers
 * set the feedback type and boolean flags that describe the report.
 */
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface ISubmitFeedbackViewModule
    {
        ISubmitFeedbackView View { get; }

        //Events
        event SubmitFeedbackViewSendFeedbackEventHandler SendFeedback;
        event SubmitFeedbackViewOpenSupportCaseEventHandler OpenSupportCase;
        event SubmitFeedbackViewCopyReportToClipboardEventHandler CopyReportToClipboard;
        event SubmitFeedbackViewCancelEventHandler Cancel;
        event SubmitFeedbackViewGetInitialSubmitFeedbackInfoEventHandler GetInitialSubmitFeedbackInfo;

        //Properties
        FeedbackType FeedbackType { get; set; }
        bool IsError { set; get; }
        bool IsIssueReport { set; get; }
        bool AcceptedAutomaticExperience { set; get; }
        bool IsOMLAttachable { set; get; }
        bool IsFeedbackDisabled { set; get; }
    }
}
