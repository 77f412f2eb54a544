/*
 * Reads one claim from a JWT payload without validating the token and returns null when the claim
 * is absent; text that is not a JWT makes ReadJwtToken throw.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Collections.Generic;

namespace BridaNia.Communication.Identity
{
    public static class TokenUtils
    {
        public static string ExtractValueFromJwtTokenPayload(string token, string payloadKey)
        {
            var handler = new JwtSecurityTokenHandler();
            var payload = handler.ReadJwtToken(token).Payload;

            if (!new Dictionary<string, object>(payload).TryGetValue(payloadKey, out object value))
            {
                return null;
            }

            return value.ToString();
        }
    }
}
