/*
 * Messages to and from the remote client, plus a session id.
 */
namespace ServiceStudio.Embedded.RDPServer
{
    public interface IMessageService
    {
        string GetUID();
        void Start();
        void Stop();
        void SendMessage(string message);
        string LastMessageSent();
    }
}
