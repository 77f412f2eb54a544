/*
 * Stands in for the channel service under tests: nothing is opened or read, the id is always
 * empty, and sent messages are only remembered for LastMessageSent.
 */
using System;

namespace ServiceStudio.Embedded.RDPServer
{
    internal class MockMessageService : IMessageService
    {
        private string _lastMessage;

        public string GetUID()
        {
            return String.Empty;
        }

        public string LastMessageSent()
        {
            return _lastMessage;
        }

        public void Start()
        { }

        public void Stop()
        { }

        public void SendMessage(string message)
        {
            _lastMessage = message;
        }

        private void ReadMessages()
        { }
    }
}
