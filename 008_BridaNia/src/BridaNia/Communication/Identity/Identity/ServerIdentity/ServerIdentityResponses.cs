using BridaNia.Communication.Identity.DTOs;
using Newtonsoft.Json;

namespace BridaNia.Communication.Identity.Identity.ServerIdentity;

/// <summary>
/// Replies of the platform's own identity server (/BridaNiaIdentityServer/connect/token).
/// </summary>
public static class ServerIdentityResponses
{
    /// <summary>A token endpoint reply; "scope" is one space-separated string.</summary>
    public class TokenInfo
    {
        [JsonProperty("id_token")]
        public string IdToken { get; set; }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("scope")]
        [JsonConverter(typeof(SpaceSeparatedScopesConverter))]
        public string[] Scope { get; set; }

        public static implicit operator IdentityTokenInfo(TokenInfo tokenInfo)
        {
            return tokenInfo == null ? null : new IdentityTokenInfo(tokenInfo.IdToken, tokenInfo.AccessToken, tokenInfo.ExpiresIn, tokenInfo.TokenType, tokenInfo.RefreshToken, tokenInfo.Scope, tokenInfo.ExpiresIn);
        }
    }
}
