/*
 * Newtonsoft.Json fills these three string properties from the userinfo reply's "sub",
 * "preferred_username" and "email" fields.
 */
using Newtonsoft.Json;

namespace BridaNia.Communication.Identity.DTOs
{
    /// <summary>The identity service's userinfo reply (standard OpenID claims).</summary>
    public class OpenIdUserInfo
    {
        [JsonProperty("sub")]
        public string Subject { get; set; }

        /// <summary>
        /// UserName comes from "preferred_username", not from the "sub" claim above.
        /// </summary>
        [JsonProperty("preferred_username")]
        public string UserName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }
    }
}
