/*
 * Identity-service response carrying the OpenID tokens from a token request. The token manager
 * reads its status and may fill in a missing Tokens.Scope.
 */
using BridaNia.Communication.Identity.DTOs;

namespace BridaNia.Communication.Identity.Identity.IdentityService.Responses {

    public class TokensRenewalResponse : IdentityServiceResponse {

        private readonly OpenIdTokens tokens;

        public OpenIdTokens Tokens => tokens;

        public TokensRenewalResponse(HttpResponseMessage httpMessage, OpenIdTokens tokens, string? rawResponse)
            : base(httpMessage, rawResponse) {
            this.tokens = tokens;
        }
    }
}
