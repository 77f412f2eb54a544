/*
 * Extension point that supplies a MessageQueue for a queue name and log type.
 */
using System.Messaging;

namespace BridaNia.Extensibility
{
    public abstract class AsynchronousMessage : BridaNiaExtensionPoint
    {
        public abstract MessageQueue GetMessageQueue(string queueName, LogType logType);
}
}
