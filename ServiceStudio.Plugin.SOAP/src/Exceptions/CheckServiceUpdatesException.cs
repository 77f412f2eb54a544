/*
 * Exception type for failures while checking a SOAP service for updates;
 * CheckServiceUpdatesCommand catches it and shows its message as an error.
 */
using System;
namespace ServiceStudio.Plugin.SOAP.Exceptions {
    public class CheckServiceUpdatesException : Exception {
        public CheckServiceUpdatesException() : base() { }

        public CheckServiceUpdatesException(string message) : base(message) { }

        public CheckServiceUpdatesException(string message, Exception inner) : base(message, inner) { }
    }
}
