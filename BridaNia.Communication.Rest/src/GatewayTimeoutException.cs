/*
 * HTTP error for a gateway timeout; the caller supplies the status code.
 */
using System.Net;

namespace BridaNia.Communication.Rest
{
    public class GatewayTimeoutException : BaseHttpException
    {
        public GatewayTimeoutException(HttpStatusCode statusCode, string message) : base(statusCode, message)
        {
        }
    }
}
