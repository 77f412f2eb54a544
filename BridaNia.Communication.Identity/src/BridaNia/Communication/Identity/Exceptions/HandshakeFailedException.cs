/*
 * Communication failure for a handshake, built from a reason text or by wrapping a
 * non-communication exception.
 */
using System;

namespace BridaNia.Communication.Identity.Exceptions {

    public class HandshakeFailedException : CommunicationException {

        public HandshakeFailedException(string reason)
            : base(reason) {
        }

        public HandshakeFailedException(Exception innerException)
            : base(innerException) {
        }
    }
}
