using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;

namespace BridaNia.Communication.Identity.DTOs
{
    /// <summary>The identity service's JSON Web Key Set (jwks_uri).</summary>
    public class OpenIdPublicKeys
    {
        [JsonProperty("keys")]
        public JsonWebKey[] Keys { get; set; }
    }
}
