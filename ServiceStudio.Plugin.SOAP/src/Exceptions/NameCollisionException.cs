/*
 * Exception type for name collisions, exposing the standard empty, message and message-plus-inner
 * constructors.
 */
using System;
namespace ServiceStudio.Plugin.SOAP.Exceptions {
    public class NameCollisionException : Exception {
        public NameCollisionException() : base() { }

        public NameCollisionException(string message) : base(message) { }

        public NameCollisionException (string message, Exception inner) : base(message, inner) { }
    }
}
