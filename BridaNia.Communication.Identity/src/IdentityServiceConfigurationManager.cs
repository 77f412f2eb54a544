/*
 * Looks up identity settings for an environment. A REST client with a 60-second timeout first asks
 * for the identity service URL, and fetches the full configuration only when a URL comes back;
 * otherwise the method returns null.
 */
using System;
using ServiceStudio.ServerCommunications.ServiceCenter.Services.Identity;

using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Identity.IdentityService;
using BridaNia.Communication.RESTServices;

internal class IdentityServiceConfigurationManager : IIdentityServiceConfigurationManager
{
    private readonly TimeSpan timeout = TimeSpan.FromSeconds(60);

    public IdentityServiceConfiguration TryGetIdentityServiceConfiguration(HostInfo hostInfo)
    {
        ServiceCenterIdentityServiceAPIRestClient client =
            new ServiceCenterIdentityServiceAPIRestClient(RestServiceProvider.Instance, timeout);

        // A null or empty URL skips the second request and yields null.
        string identityProviderUrl = client.GetIdentityServiceUrlForEnvironment(hostInfo);
        return string.IsNullOrEmpty(identityProviderUrl)
            ? null
            : client.GetIdentityServiceConfigurationForEnvironment(hostInfo);
    }
}
