/*
 * Adds events to the messages view: it pulls a Message array from a subscriber and raises continue
 * without passing data.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    public partial interface IMessages
    {
        /// VIEW REQUESTS GETTER
        event MessagesContinueButtonClickedEventHandler ContinueButtonClicked;
        event MessagesGetMessagesEventHandler GetMessages;
    }

    public delegate void MessagesContinueButtonClickedEventHandler();
    public delegate Message[] MessagesGetMessagesEventHandler();
}
