/*
 * Base for identity service responses: it pairs the HTTP response message with the raw body text,
 * so callers can check the status and log the body.
 */
using System.Net.Http;

namespace BridaNia.Communication.RESTServices.Identity.IdentityService.Responses
{
    public abstract class IdentityServiceResponse
    {
        public HttpResponseMessage HttpMessage { get;  }
        public string RawResponse { get;  }

        public IdentityServiceResponse(HttpResponseMessage httpMessage, string rawResponse)
        {
            this.HttpMessage = httpMessage;
            this.RawResponse = rawResponse;
        }
    }
}
