/*
 * Base for identity-service call results, pairing the HttpResponseMessage with the raw response
 * body, which may be null. Subclasses add the parsed payload.
 */
using BridaNia.Communication.Identity.DTOs;

namespace BridaNia.Communication.Identity.Identity.IdentityService.Responses {

    public abstract class IdentityServiceResponse {

        private readonly HttpResponseMessage httpMessage;
        private readonly string? rawResponse;

        public HttpResponseMessage HttpMessage => httpMessage;

        public string? RawResponse => rawResponse;

        public IdentityServiceResponse(HttpResponseMessage httpMessage, string? rawResponse) {
            this.httpMessage = httpMessage;
            this.rawResponse = rawResponse;
        }
    }
}
