/*
 * Exception type for failed communication with the platform server, offering the standard three
 * constructors that forward to System.Exception.
 */
using System;

namespace ServiceStudio.Plugin.SOAP.Exceptions {
    public class PlatformServerCommunicationException : Exception {
        public PlatformServerCommunicationException() : base() { }

        public PlatformServerCommunicationException(string message) : base(message) { }

        public PlatformServerCommunicationException (string message, Exception inner) : base(message, inner) { }
    }
}
