/*
 * HTTP error whose status code is always 401 Unauthorized.
 */
using System.Net;

namespace BridaNia.Communication.Rest
{
    public class UnauthorizedException : BaseHttpException
    {
        public UnauthorizedException(string message) : base(HttpStatusCode.Unauthorized, message)
        {
        }
    }
}
