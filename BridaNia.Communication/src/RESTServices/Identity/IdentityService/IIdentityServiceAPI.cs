/*
 * Contract for identity-service queries about an environment given its HostInfo: platform health,
 * identity-service authentication support, the service URL and configuration, and scopes. It also
 * checks required scope support and invalidates a cache.
 */
namespace BridaNia.Communication.RESTServices.Identity.IdentityService
{
	public interface IIdentityServiceAPI
	{
		string[] RequiredScopeSupport { get; set; }
		bool IsRequiredScopeSupported(string[] supportedScopes);

		bool CheckPlatformHealth(HostInfo hostInfo);

		bool EnvironmentSupportsIdentityServiceAuthentication(HostInfo hostInfo);

		string GetIdentityServiceUrlForEnvironment(HostInfo hostInfo);

		IdentityServiceConfiguration GetIdentityServiceConfigurationForEnvironment(HostInfo hostInfo);

		void InvalidateCache();

		void GetIdentityServiceScopes(HostInfo hostInfo);
	}
}
