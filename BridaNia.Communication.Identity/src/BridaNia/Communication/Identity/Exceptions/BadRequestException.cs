/*
 * Exception type for HTTP 400 failures; the token manager fills it with the status text, the
 * response body and request details in Data.
 */
using System;

namespace BridaNia.Communication.Identity.Exceptions {

    [Serializable]
    public class BadRequestException : Exception {
  
        public BadRequestException() { }
        public BadRequestException(string message) : base(message) { }
        public BadRequestException(string message, Exception innerException) : base(message, innerException) { }
    }
}
