/*
 * HTTP error whose status code is always 403 Forbidden.
 */
using System.Net;

namespace BridaNia.Communication.Rest
{
    public class ForbiddenException : BaseHttpException
    {
        public ForbiddenException(string message) : base(HttpStatusCode.Forbidden, message)
        {
        }
    }
}
