/*
 * Holds identity settings: a client id, the claim names used for a username and the OpenID
 * configuration, each assigned once in the constructor and never reassigned afterwards.
 */
namespace BridaNia.Communication.Identity.Identity.IdentityService
{
    public class IdentityServiceConfiguration
    {
        public readonly string ClientId;
        public readonly string[] UsernameClaims;
        public readonly DTOs.OpenIdConfiguration OpenIdConfig;

        public IdentityServiceConfiguration(string clientId, string[] usernameClaims,
            DTOs.OpenIdConfiguration openIdConfig)
        {
            ClientId = clientId;
            UsernameClaims = usernameClaims;
            OpenIdConfig = openIdConfig;
        }
    }
}
