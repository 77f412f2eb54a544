/*
 * Turns a batch of step messages into one pass/fail result and forwards each relevant message to
 * an optional callback. Finish events and messages whose text is in the skip list are ignored. Any
 * remaining Error message makes the result false.
 */
using BridaNia.Common;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaNia.Pipeline
{
    public class ProcessOrchestrationMessageHandler
    {
        /// <summary>
        /// May be null; ProcessMessages then only classifies messages.
        /// </summary>
        private Action<MessageDefinition> processMessage;

        public ProcessOrchestrationMessageHandler()
            : this(null)
        {
        }

        public ProcessOrchestrationMessageHandler(Action<MessageDefinition> processMessage)
        {
            this.processMessage = processMessage;
        }

        /// <summary>
        /// An empty sequence returns true. An error does not stop the loop, so every later message
        /// still reaches the callback. Skip texts are matched by exact, case-sensitive comparison.
        /// </summary>
        public bool ProcessMessages(IEnumerable<IMessage> messages, params string[] skipMessages)
        {
            bool success = true;
            foreach (var msg in messages)
            {
                if (msg.IsFinishMessage())
                {
                    continue;
                }
                if (skipMessages != null && skipMessages.Contains(msg.MessageDefinition.Message))
                {
                    continue;
                }

                MessageDefinition msgDef = msg.MessageDefinition;
                if (msgDef.Type == MessageType.Error)
                {
                    success = false;
                }

                if (processMessage != null)
                {
                    processMessage(msgDef);
                }
            }
            return success;
        }
    }
}
