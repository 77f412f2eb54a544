/*
 * Classifies server messages for the polling loop: which ones mark the end of a check, and whether
 * a batch leaves the process state unknown.
 */
#region Using Directives

using BridaNia.Communication;
using BridaNia.RuntimeCommon;

using ServiceStudio.ServerCommunications.Pipeline;

using System.Collections.Generic;
using System.Linq;

#endregion

namespace ServiceStudio.ServerCommunications.Pipeline
{
    public static class ServerProcessOrchestrationUtils
    {        
        public static bool IsFinishMessage(this IMessage message)
        {
            switch (message.Type)
            {
                // A Command message whose text is refresh_publish, ignoring case, ends a check.
                // Any other message ends it only when its Id is one of the two check-process
                // definitions.
                case MessageType.Command when message.Message.EqualsIgnoreCase("refresh_publish"):
                    return true;
                default:
                    return message.Id.IsOneOf(MessageDefinition.PositiveCheckProcess, MessageDefinition.NegativeCheckProcess);
            }
        }

        public static bool? CheckProcess(IEnumerable<IMessage> msgs)
        {
            // Returns null for no messages or for a leading check_process text. Otherwise the
            // result is true unless the first text is False, so "True" or any other text counts as
            // positive.
            if (msgs.IsEmpty()) return null;
            var check = msgs.First().Message;
            if (check.EqualsIgnoreCase("check_process")) return null;            
            return !check.EqualsIgnoreCase(bool.FalseString);
        }
        
        public static bool IsProcessInUnknownstate(IEnumerable<IMessage> msgs)
        {
            // Null or empty input counts as unknown, and so does a single check_process message.
            // Two or more messages of any text never count as unknown.
            if (msgs.IsNullOrEmpty())
            {
                return true;
            }
            if (msgs.IsSingle())
                return msgs.Single().Message.EqualsIgnoreCase("check_process");
            return false;
        }
    }
}
