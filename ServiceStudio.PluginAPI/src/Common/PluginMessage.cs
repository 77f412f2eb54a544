/*
 * Exposes a MessageDefinition through the IMessageObject members, each property reading the
 * wrapped definition. The constructor is private, so instances come only from Get, which looks the
 * definition up by id with its arguments.
 */
using BridaNia.RuntimeCommon;


namespace ServiceStudio.PluginAPI.Common {

    public class PluginMessage : IMessageObject {

        private readonly MessageDefinition messageDefinition;

        private PluginMessage(MessageDefinition messageDefinition) {
            this.messageDefinition = messageDefinition;
        }

        public string Id { get { return messageDefinition.Id; } }
        public MessageType Type { get { return messageDefinition.Type; } }
        public string Message { get { return messageDefinition.Message; } }
        public string Detail { get { return messageDefinition.Detail; } }
        public string ExtraInfo { get { return messageDefinition.ExtraInfo; } }
        public int HelpRef { get { return messageDefinition.HelpRef; } }
        public bool Submitable { get { return messageDefinition.Submitable; } }

        /// <summary>
        /// The arguments are forwarded unchanged to MessageDefinition.GetMessage along with the id.
        /// </summary>
        public static PluginMessage Get(MessageId messageId, params string[] args) {
            var messageDefinition = MessageDefinition.GetMessage(messageId, args);
            return new PluginMessage(messageDefinition);
        }
    }
}
