/*
 * Binds a token endpoint reply and converts it into the IdentityTokenInfo used by the identity
 * code. The scope field goes through SpaceSeparatedScopesConverter, so either wire form reads into
 * a string array.
 */
using BridaNia.Communication.Identity.Identity;
using Newtonsoft.Json;

namespace BridaNia.Communication.Identity.DTOs
{
    /// <summary>
    /// A token endpoint reply (RFC 6749 section 5.1 plus the OpenID id_token). "scope" travels as one
    /// space-separated string.
    /// </summary>
    public class OpenIdTokens
    {
        [JsonProperty("id_token")]
        public string IdToken { get; set; }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// The token lifetime in seconds, as in the OAuth reply; a missing field reads as 0.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("scope")]
        [JsonConverter(typeof(SpaceSeparatedScopesConverter))]
        public string[] Scope { get; set; }

        /// <summary>
        /// A null reply converts to a null IdentityTokenInfo instead of throwing.
        /// </summary>
        public static implicit operator IdentityTokenInfo(OpenIdTokens tokens)
        {
            return tokens == null ? null : new IdentityTokenInfo(tokens.IdToken, tokens.AccessToken, tokens.ExpiresIn, tokens.TokenType, tokens.RefreshToken, tokens.Scope, tokens.ExpiresIn);
        }
    }

    /// <summary>Reads and writes a scope list as the space-separated string of the OAuth wire format.</summary>
    public class SpaceSeparatedScopesConverter : JsonConverter<string[]>
    {
        public override string[] ReadJson(JsonReader reader, Type objectType, string[] existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON array is read as is, so both forms are accepted.
            if (reader.TokenType == JsonToken.StartArray)
            {
                return serializer.Deserialize<string[]>(reader);
            }
            var text = reader.Value as string;
            // Splitting drops empty entries: "openid  profile" gives ["openid", "profile"].
            return text == null ? null : text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        }

        public override void WriteJson(JsonWriter writer, string[] value, JsonSerializer serializer)
        {
            // Writes a single-space-joined string, or JSON null for a null list.
            writer.WriteValue(value == null ? null : string.Join(" ", value));
        }
    }
}
