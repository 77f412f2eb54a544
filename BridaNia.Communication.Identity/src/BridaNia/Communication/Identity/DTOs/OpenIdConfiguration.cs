/*
 * Binds the fields of the OpenID Connect discovery document that the clients read, using their
 * standard snake_case JSON names; a field missing from the reply stays null.
 */
using Newtonsoft.Json;

namespace BridaNia.Communication.Identity.DTOs
{
    /// <summary>
    /// The identity service's OpenID Connect discovery document (.well-known/openid-configuration);
    /// only the endpoints the clients call are read.
    /// </summary>
    public class OpenIdConfiguration
    {
        [JsonProperty("issuer")]
        public string Issuer { get; set; }

        [JsonProperty("authorization_endpoint")]
        public string AuthorizationEndpoint { get; set; }

        [JsonProperty("token_endpoint")]
        public string TokenEndpoint { get; set; }

        [JsonProperty("userinfo_endpoint")]
        public string UserInfoEndpoint { get; set; }

        [JsonProperty("end_session_endpoint")]
        public string EndSessionEndpoint { get; set; }

        /// <summary>
        /// In this document the lists arrive as JSON arrays, unlike the scope of a token reply.
        /// </summary>
        [JsonProperty("scopes_supported")]
        public string[] SupportedScopes { get; set; }

        [JsonProperty("code_challenge_methods_supported")]
        public string[] SupportedCodeChallengeMethods { get; set; }

        /// <summary>
        /// The URL of the key set, whose reply has the shape of OpenIdPublicKeys.
        /// </summary>
        [JsonProperty("jwks_uri")]
        public string PublicKeysSetUri { get; set; }
    }
}
