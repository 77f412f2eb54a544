/*
 * Message identifiers that IServerCommunicationsProviderProxy.GetMessageId turns into a MessageId.
 */
namespace ServiceStudio.ServerCommunications.API
{
    public enum CommunicationsMessage
    {
        ServerApiModuleNotFound = 0
    }
}
