/*
 * Communication error types. CommunicationException carries only a message and reports no
 * MessageId or parameters. CommunicationExceptionWithMessageId takes its message from the Detail
 * of the MessageDefinition entry for the given id and parameters, and exposes both through the
 * overridden properties.
 */
using BridaNia.RuntimeCommon;
using System;

namespace BridaNia.Communication.Identity.Exceptions {

    public class CommunicationException : Exception {

        public virtual MessageId MessageId => null;

        public virtual string[] MsgParams => null;

        public CommunicationException(string message) : base(message) { }
        public CommunicationException(Exception innerException)
            : base(innerException.Message, innerException) {
            // Wrapping one CommunicationException in another is treated as a programming error,
            // and the outer exception copies the inner message.
            DebugExtensions.MustBeFalse(innerException is CommunicationException);
        }
        public CommunicationException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class CommunicationExceptionWithMessageId : CommunicationException {

        private readonly MessageId messageId;
        private readonly string[] msgParams;

        public override MessageId MessageId => messageId;

        public override string[] MsgParams => msgParams;

        public CommunicationExceptionWithMessageId(MessageId messageId, params string[] msgParams) 
            : base(MessageDefinition.GetMessage(messageId, msgParams).Detail) {
            this.messageId = messageId;
            // The params array is stored as passed, so changes a caller later makes to an explicit
            // array show through MsgParams.
            this.msgParams = msgParams;
        }

        public CommunicationExceptionWithMessageId(MessageId messageId, Exception innerException, params string[] msgParams) 
            : base(MessageDefinition.GetMessage(messageId, msgParams).Detail, innerException) {
            this.messageId = messageId;
            this.msgParams = msgParams;
        }
    }
}
