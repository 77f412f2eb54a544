/*
 * Exception pairing an HTTP status code with a message; subclasses in this namespace preset or
 * pass the code.
 */
using System;
using System.Net;

namespace BridaNia.Communication.Rest
{
    public class BaseHttpException : Exception
    {
        public HttpStatusCode StatusCode { get; }

        public BaseHttpException(HttpStatusCode statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }
    }
}
