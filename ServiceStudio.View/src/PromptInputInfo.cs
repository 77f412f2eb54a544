/*
 * Sets up a text prompt: the question, a default answer and a custom button label.
 */
namespace ServiceStudio.View
{
    public struct PromptInputInfo
    {
        public string customButtonLabel { get; set; }
        public string defaultValue { get; set; }
        public string prompt { get; set; }
    }
}
