/*
 * Contract for fetching a host's IdentityServiceConfiguration; the nullable result means callers
 * must handle absence.
 */
using Newtonsoft.Json;

namespace BridaNia.Communication.Identity.Identity.IdentityService
{
	public interface IIdentityServiceConfigurationManager
    {
        IdentityServiceConfiguration? TryGetIdentityServiceConfiguration(HostInfo hostInfo);
    }
}
