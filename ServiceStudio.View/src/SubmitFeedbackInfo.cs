/*
 * Feedback form setup: the email address and whether a screenshot can be attached.
 */
namespace ServiceStudio.View
{
    public struct SubmitFeedbackInfo
    {
        public string email { get; set; }
        public bool isScreenshotAttachable { get; set; }
    }
}
