/*
 * Exception type for an unusable WSDL location, offering the standard three constructors that
 * forward to System.Exception.
 */
using System;
namespace ServiceStudio.Plugin.SOAP.Exceptions {
    public class InvalidWsdlLocationException : Exception {
        public InvalidWsdlLocationException() : base() { }

        public InvalidWsdlLocationException(string message) : base(message) { }

        public InvalidWsdlLocationException (string message, Exception inner) : base(message, inner) { }
    }
}
