/*
 * Feedback dialog callbacks: the view pulls initial info, then reports a support case or plain
 * feedback with email, description and attachment flags, cancel, or a copy-to-clipboard request.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate SubmitFeedbackInfo SubmitFeedbackViewGetInitialSubmitFeedbackInfoEventHandler();

    /// <summary>
    /// Has one more flag, isError, than the send-feedback callback below.
    /// </summary>
    public delegate void SubmitFeedbackViewOpenSupportCaseEventHandler(
        string email,
        string description,
        bool attachOML,
        bool attachScreenshot,
        bool isError);

    public delegate void SubmitFeedbackViewSendFeedbackEventHandler(
        string email,
        string description,
        bool attachOML,
        bool attachScreenshot);

    public delegate void SubmitFeedbackViewCancelEventHandler();

    public delegate void SubmitFeedbackViewCopyReportToClipboardEventHandler();
}
