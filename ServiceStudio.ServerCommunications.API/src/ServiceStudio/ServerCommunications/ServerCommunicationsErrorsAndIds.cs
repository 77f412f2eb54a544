/*
 * Holds two lookup tables from error text to message id: ErrorsAndIds for connection, login and
 * endpoint failures, and HandshakeErrorsAndIds for a smaller handshake set. Keys are an exception
 * type's full name, names of WebExceptionStatus values or fixed message fragments, and each value
 * is a shared ServerCommunicationsMessageId instance.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.ServerCommunications
{
    /// <summary>
    /// Records all the known mappings from exceptions to message IDs
    /// When one of those exceptions is given into <code>FunctionalAssert.False(bool, Exeption)</code>
    /// the correct message ID will be displayed.
    /// </summary>
    public static class ServerCommunicationsErrorsAndIds
    {
        /// <summary>
        /// The Timeout and ConnectFailure keys are the same strings InnerMakeRequest passes to
        /// CommunicationException. Keys must be distinct, because a duplicate in this initializer
        /// throws when the class is first used.
        /// </summary>
        public static readonly IDictionary<string, MessageId> ErrorsAndIds = new Dictionary<string, MessageId>()
        {
            {typeof (TimeoutException).FullName, ServerCommunicationsMessageId.ConnectionTimeOut},
            {System.Net.WebExceptionStatus.Timeout.ToString(), ServerCommunicationsMessageId.ConnectionTimeOut},
            {System.Net.WebExceptionStatus.NameResolutionFailure.ToString(), ServerCommunicationsMessageId.ConnectionHostNotFound},
            {System.Net.WebExceptionStatus.ConnectFailure.ToString(), ServerCommunicationsMessageId.ConnectionFailed},
            {System.Net.WebExceptionStatus.ProtocolError.ToString(), ServerCommunicationsMessageId.ConnectionHostNotFound},
            {@"Maximum retry on the connection exceeded", ServerCommunicationsMessageId.ConnectionProxyError},
            {@"Invalid login", ServerCommunicationsMessageId.ConnectionLoginError},
            {@"Invalid username or password", ServerCommunicationsMessageId.ConnectionLoginError},
            {System.Net.WebExceptionStatus.MessageLengthLimitExceeded.ToString(), ServerCommunicationsMessageId.ConnectionMaxRequestLengthExceeded},
            {@"Too many failed login attempts. Please try again in a few minutes.", ServerCommunicationsMessageId.ConnectionFirstBackoffError},
            {@"Too many failed login attempts. Please try again in", ServerCommunicationsMessageId.ConnectionSecondBackoffError},
            {@"(503) Server Unavailable", ServerCommunicationsMessageId.ConnectionServerUnavailable},
            {@"Server did not recognize the value of HTTP Header SOAPAction", ServerCommunicationsMessageId.DeprecatedEndpoint},
            {@"DeprecatedEndpoint", ServerCommunicationsMessageId.DeprecatedEndpoint}
        };

        /// <summary>
        /// Both keys are message fragments rather than type or status names, and neither appears in
        /// ErrorsAndIds.
        /// </summary>
        public static readonly IDictionary<string, MessageId> HandshakeErrorsAndIds = new Dictionary<string, MessageId>()
        {
            {"(404) Not Found", ServerCommunicationsMessageId.ConnectionSCNotFound},
            {@"Loading the request into SoapReader failed", ServerCommunicationsMessageId.ConnectionSCError}
        };
    }
}
