/*
 * HTTP error whose status code is always 404 Not Found.
 */
using System.Net;

namespace BridaNia.Communication.Rest
{
    public class NotFoundException : BaseHttpException
    {
        public NotFoundException(string message) : base(HttpStatusCode.NotFound, message)
        {
        }
    }
}
