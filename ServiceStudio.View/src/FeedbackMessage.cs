namespace ServiceStudio.View
{
    /// <summary>
    /// A feedback message shown in the data set editor.
    /// </summary>
    public struct FeedbackMessage
    {
        public string message { get; set; }
        public FeedbackMessageType type { get; set; }
        public bool show { get; set; }
    }
}
