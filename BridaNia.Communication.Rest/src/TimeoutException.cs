/*
 * HTTP timeout error; the caller chooses which status code it carries.
 */
using System.Net;

namespace BridaNia.Communication.Rest
{
    public class TimeoutException : BaseHttpException
    {
        public TimeoutException(HttpStatusCode statusCode, string message) : base(statusCode, message)
        {
        }
    }
}
