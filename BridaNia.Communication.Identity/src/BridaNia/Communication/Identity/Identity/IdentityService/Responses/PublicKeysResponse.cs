/*
 * Identity-service response carrying parsed JSON Web Keys with the HTTP message and raw body. The
 * key array is stored as given, not copied.
 */
using Microsoft.IdentityModel.Tokens;
using BridaNia.Communication.Identity.DTOs;

namespace BridaNia.Communication.Identity.Identity.IdentityService.Responses {

    public class PublicKeysResponse : IdentityServiceResponse {

        private readonly JsonWebKey[] keys;

        public JsonWebKey[] PublicKeys => keys;

        public PublicKeysResponse(HttpResponseMessage httpMessage, JsonWebKey[] keys, string? rawResponse)
            : base(httpMessage, rawResponse) {
            this.keys = keys;
        }
    }
}
