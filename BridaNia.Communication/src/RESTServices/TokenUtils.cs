/*
 * Reads one claim from a JWT payload as a string.
 */
using System.IdentityModel.Tokens.Jwt;

#nullable enable

namespace BridaNia.Communication.RESTServices
{

    public static class TokenUtils
    {
        public static string? ExtractValueFromJwtTokenPayload(string token, string payloadKey)
        {
            JwtSecurityToken jwtToken = new JwtSecurityTokenHandler().ReadJwtToken(token);
            // ReadJwtToken only parses, without checking the signature; a missing key returns null
            // instead of throwing.
            if (!jwtToken.Payload.TryGetValue(payloadKey, out object value))
            {
                return null;
            }

            return value.ToString();
        }
    }
}
