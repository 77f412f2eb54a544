/*
 * HTTP error whose status code is always 500 Internal Server Error.
 */
using System.Net;

namespace BridaNia.Communication.Rest
{
    public class InternalServerErrorException : BaseHttpException
    {
        public InternalServerErrorException(string message) : base(HttpStatusCode.InternalServerError, message)
        {
        }
    }
}
