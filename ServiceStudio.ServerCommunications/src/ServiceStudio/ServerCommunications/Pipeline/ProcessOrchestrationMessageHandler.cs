/*
 * Runs a batch of server messages through a caller-supplied callback and reports whether any of
 * them was an error. Finish messages and texts listed for skipping are passed over. Every other
 * message is stored as the last seen definition, so callers can read the latest outcome after
 * processing.
 */
#region Using Directives

using BridaNia.Communication;
using BridaNia.RuntimeCommon;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;

using IMessageObject = BridaNia.RuntimeCommon.IMessageObject;

#endregion

namespace ServiceStudio.ServerCommunications.Pipeline
{
    public class ProcessOrchestrationMessageHandler
    {
        public ProcessOrchestrationMessageHandler() : this(null)
        {
        }

        public ProcessOrchestrationMessageHandler(Action<MessageDefinition> processMessage)
        {
            // A null callback becomes a no-op, so ProcessMessages never has to test it.
            processMessage ??= def => { };
            messageProcessor = processMessage;
        }

        /// <summary>
        /// Returns true when no processed message has type Error, which includes an empty sequence.
        /// Errors are still forwarded to the callback and, when the recorder is active, logged, so
        /// the whole batch is processed rather than stopping at the first error.
        /// </summary>
        public bool ProcessMessages(IEnumerable<IMessage> messages, params string[] skipMessages)
        {
            var errors = false;
            foreach (var msgObj in messages
                .Where(message => !message.IsFinishMessage()))
            {
                if (skipMessages != null && skipMessages.Contains(msgObj.Message)) continue;
                var msg = msgObj.MessageDefinition;
                if (msg.Type == MessageType.Error)
                {
                    if (Runtime.Instance.Recorder.IsActive)
                    {
                        Runtime.Instance.Recorder.LogError(msg.ToString());
                    }
                    errors = true;
                }
                
                messageProcessor(msg);
                LastMessageDefinition = msg;

            }
            return !errors;
        }

        public MessageDefinition LastMessageDefinition { get => lastMessageDefinition; private set => lastMessageDefinition = value; }

        Action<MessageDefinition> messageProcessor;

        MessageDefinition lastMessageDefinition;
    }
}
