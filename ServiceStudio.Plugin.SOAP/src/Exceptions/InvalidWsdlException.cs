/*
 * Exception type for a WSDL document judged invalid, with the usual empty, message and
 * message-plus-inner constructors.
 */
using System;
namespace ServiceStudio.Plugin.SOAP.Exceptions {
    public class InvalidWsdlException : Exception {
        public InvalidWsdlException() : base() { }

        public InvalidWsdlException(string message) : base(message) { }

        public InvalidWsdlException (string message, Exception inner) : base(message, inner) { }
    }
}
