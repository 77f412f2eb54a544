/*
 * Exception for operations that need a login, with a default message when none is given.
 */
using System;

namespace ServiceStudio.ServerCommunications.Exceptions {
    public class NotLoggedInException : Exception {
        private const string DefaultMessage = "Login required to perform operation.";

        public NotLoggedInException(string msg = DefaultMessage) : base(msg) { }
    }
}
