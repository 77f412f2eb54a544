/*
 * Holds the content of one user-facing message: main text, a link URL with its label, a
 * description, further detail, the message kind and a custom icon.
 */
namespace ServiceStudio.View
{
    public struct MessagesInfo
    {
        public string message { get; set; }
        public string messageUrl { get; set; }
        public string messageUrlText { get; set; }
        public string description { get; set; }
        public string moreInformation { get; set; }
        public MessageViewType messageType { get; set; }
        public string customIcon { get; set; }
    }
}
