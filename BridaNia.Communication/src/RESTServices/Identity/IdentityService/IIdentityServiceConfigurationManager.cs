/*
 * Looks up the identity service configuration for a given host.
 */
using BridaNia.Communication.RESTServices.DTO;

namespace BridaNia.Communication.RESTServices.Identity.IdentityService
{
	public interface IIdentityServiceConfigurationManager
	{
		IdentityServiceConfiguration TryGetIdentityServiceConfiguration(HostInfo hostInfo);
	}
}
