using BridaNia.Communication.Identity.DTOs;

namespace BridaNia.Communication.Identity.Identity.ServerIdentity;

/// <summary>
/// Replies of the platform's own identity server (/BridaNiaIdentityServer/connect/token).
/// </summary>
public static class ServerIdentityResponses
{
    /// <summary>A token endpoint reply: the same shape as the OpenID one.</summary>
    public class TokenInfo : OpenIdTokens
    {
    }
}
