/*
 * Converts between message forms. An IMessage becomes an HEMessage by copying its fields, and a
 * MessageDefinition becomes an IMessage by wrapping it in a private adapter that reads every value
 * from the definition.
 */
using BridaNia.RuntimeCommon;
using System;

namespace BridaNia.Communication
{
    public static class IMessageExtensions
    {
        public static HEMessage ToHEMessage(this BridaNia.Communication.IMessage msg)
        {
            // Submitable is taken from the message's MessageDefinition, not from the message
            // itself, and Type is converted with ToHEMessageType.
            return new HEMessage(msg.Id, msg.Message, msg.Detail, msg.HelpRef, msg.ExtraInfo, msg.Type.ToHEMessageType(), msg.MessageDefinition.Submitable);
        }

        /// <summary>
        /// Each call makes a new wrapper around the same definition.
        /// </summary>
        public static IMessage ToIMessage(this BridaNia.RuntimeCommon.MessageDefinition definition)
        {
            return new DefinitionMessage(definition);
        }

        /// <summary>
        /// The IMessageObject members are implemented explicitly, so they can be reached only
        /// through that interface, while Type and MessageDefinition stay public.
        /// </summary>
        private class DefinitionMessage : IMessage
        {
            private readonly MessageDefinition messageDefinition;

            string IMessageObject.Message => messageDefinition.Message;
            string IMessageObject.Detail => messageDefinition.Detail;
            string IMessageObject.Id => messageDefinition.Id;
            string IMessageObject.ExtraInfo => messageDefinition.ExtraInfo;
            int IMessageObject.HelpRef => messageDefinition.HelpRef;
            bool IMessageObject.Submitable => messageDefinition.Submitable;

            public DefinitionMessage(MessageDefinition messageDefinition)
            {
                this.messageDefinition = messageDefinition;
            }

            public MessageType Type
            {
                get
                {
                    return messageDefinition.Type;
                }
            }


            public MessageDefinition MessageDefinition
            {
                get
                {
                    return messageDefinition;
                }
            }

            public override string ToString()
            {
                return messageDefinition.ToString();
            }
        }
    }
}
