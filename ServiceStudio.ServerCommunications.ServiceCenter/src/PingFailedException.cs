/*
 * Turns a failed ping into a CommunicationException that reports the ConnectionPingError message.
 * Its message parameters come from the pinged URI and this exception's Message.
 */
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.RuntimeCommon;
using ServiceStudio.ServerCommunications.API;
using System;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    public class PingFailedException : CommunicationException
    {
        private Uri uri;
        public PingFailedException(Uri uri, Exception innerException)
            : base(innerException)
        {
            this.uri = uri;
        }
        #region CommunicationException overrides

        public override MessageId MessageId
        {
            get { return ServerCommunicationsMessageId.ConnectionPingError; }
        }

        public override string[] MsgParams
        {
            get
            {
                // The parameters are, in order: host, full URI, and Message. A null uri makes this
                // getter throw a NullReferenceException.
                return new string[] { this.uri.Host, this.uri.ToString(), this.Message };
            }
        }
        #endregion
    }
}
