/*
 * Holds the read-only settings an identity service needs: a client ID, the claim names that may
 * carry a username, and the OpenID configuration, all set once.
 */
using BridaNia.Communication.RESTServices.DTO;

namespace BridaNia.Communication.RESTServices.Identity.IdentityService
{
    public class IdentityServiceConfiguration{
        public readonly string ClientId;
        public readonly string[] UsernameClaims;
        public readonly OpenIdConfiguration OpenIdConfig;
        
        public IdentityServiceConfiguration(string clientId, string[] usernameClaims, OpenIdConfiguration openIdConfig){
            this.ClientId = clientId;
            this.UsernameClaims = usernameClaims;
            this.OpenIdConfig = openIdConfig;
        }

    }
}
