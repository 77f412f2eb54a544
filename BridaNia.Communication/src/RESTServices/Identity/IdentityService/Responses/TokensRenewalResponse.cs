/*
 * Identity service response that carries the OpenID tokens from a token request, next to the HTTP
 * message and raw body from the base.
 */
using System.Net.Http;

using BridaNia.Communication.RESTServices.DTO;

namespace BridaNia.Communication.RESTServices.Identity.IdentityService.Responses
{
    public class TokensRenewalResponse : IdentityServiceResponse
    {
        public OpenIdTokens Tokens { get; }

        public TokensRenewalResponse(HttpResponseMessage httpMessage, OpenIdTokens tokens, string rawResponse) : base(httpMessage, rawResponse)
        {
            this.Tokens = tokens;
        }
    }
}
