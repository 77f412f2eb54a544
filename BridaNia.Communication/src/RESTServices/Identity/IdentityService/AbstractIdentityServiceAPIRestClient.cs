using System;
using System.IO;
using Newtonsoft.Json;
using BridaNia.Communication.ServiceCenter;
using BridaNia.Communication.RESTServices.Phoenix;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.Communication.Exceptions;
using BridaNia.Communication.Debugging;
using System.Linq;

namespace BridaNia.Communication.RESTServices.Identity.IdentityService
{
	/// <summary>
	/// Base for Identity Service clients: subclasses provide the paths and per-host lookups, while
	/// this class fetches and parses the OpenID configuration.
	/// </summary>
	public abstract class AbstractIdentityServiceAPIRestClient : IIdentityServiceAPI
	{
		/// <summary>
		/// The timeout used by the REST client.
		/// </summary>
		protected readonly TimeSpan requestTimeout;

		/// <summary>
		/// Array containing all the scopes the client requires to have in order to communicate successfully with the service.
		/// </summary>
		public abstract string[] RequiredScopeSupport { get; set; }

		/// <summary>
		/// Base URL the client uses to check if the platform supports the client.
		/// </summary>
		private protected abstract string IdentityServiceBaseUrl { get; }

		/// <summary>
		/// Endpoint of the Identity Service configuration, relative to the base URL.
		/// </summary>
		private protected abstract string IdentityServiceConfigurationEndpoint { get; }

		/// <summary>
		/// Creates a new AbstractIdentityServiceAPIRestClient object.
		/// </summary>
		/// <param name="timeout">The timeout used by the REST client.</param>
		public AbstractIdentityServiceAPIRestClient(TimeSpan timeout) => this.requestTimeout = timeout;

		/// <summary>
		/// Invalidates the cache for the Identity Service client entries for all environments.
		/// This should only be used to invalidate Identity Service client (timestamp based) caches.
		/// </summary>
		public abstract void InvalidateCache();

		/// <summary>
		/// Checks if the application server results in a positive status code response to the check call.
		/// Can be used as a means of checking if the Identity Service API is available and compatible.
		/// </summary>
		/// <param name="hostInfo">The target host information.</param>
		/// <returns>True if the platform answers and responds correctly to our call. False otherwise.</returns>
		public abstract bool CheckPlatformHealth(HostInfo hostInfo);

		/// <summary>
		/// Verifies if the provided environment supports the Identity Service authentication.
		/// </summary>
		/// <param name="hostInfo">The target environment host information.</param>
		/// <returns>True if the environment supports the Identity Service authentication. False otherwise.</returns>
		public abstract bool EnvironmentSupportsIdentityServiceAuthentication(HostInfo hostInfo);

		/// <summary>
		/// Gets the Identity Service url set in the given host.
		/// </summary>
		/// <param name="hostInfo">The target host information.</param>
		/// <returns>Identity Service url of the given host.</returns>
		public abstract string GetIdentityServiceUrlForEnvironment(HostInfo hostInfo);

		/// <summary>
		/// Gets the Identity Service client ID set in the given host.
		/// </summary>
		/// <param name="hostInfo">The target host information.</param>
		/// <returns>Identity Service Client ID of the given host.</returns>
		protected abstract string GetIdentityServiceClientIdForEnvironment(HostInfo hostInfo);

		/// <summary>
		/// Gets the list of the set of claims that contain personal identification information used to identify a user during authentication for an environment.
		/// </summary>
		/// <param name="hostInfo">The target host information.</param>
		/// <returns>The set of username claims.</returns>
		protected abstract string[] GetIdentityServiceUsernameClaimsForEnvironment(HostInfo hostInfo);

		/// <summary>
		/// Gets the list of scopes from the Identity Service.
		/// </summary>
		public abstract void GetIdentityServiceScopes(HostInfo hostInfo);

		#region private methods
		/// <summary>
		/// Checks if the list of scopes supported is unsupported by the client (if the list doesn't contain all the client's RequiredScopeSupportSet),
		/// meaning the client cannot communicate with the service correctly.
		/// </summary>
		/// <param name="supportedScopes">The list of the scopes supported by the service.</param>
		/// <returns>True if the list contains all the scopes needed by the client. False otherwise.</returns>
		public bool IsRequiredScopeSupported(string[] supportedScopes) => this.RequiredScopeSupport.All((ee) => supportedScopes.Contains(ee));

		/// <summary>
		/// Get Identity Service configuration from the the Identity Service's .well-known url.
		/// When using client authentication the endpoint will return the configuration if we can
		/// get it from application server with the provided setup.
		/// </summary>
		/// <param name="identityServiceHostname">The environment's (for external configuration) or application server's (otherwise) Identity Service URL.</param>
		/// <returns>IdentityServiceConfiguration configuration containing all endpoints, issuer and scopes, from the URL provided.</returns>
		protected DTO.OpenIdConfiguration GetIdentityServiceConfiguration(string identityServiceHostname)
		{
			// Every failure, including the exceptions thrown inside this block and JSON errors, is
			// rethrown as IdentityServiceException with FailedToFetchIdentityServiceConfiguration,
			// so callers catch only that type.
			try
			{
				if (Uri.TryCreate(identityServiceHostname, UriKind.Absolute, out var uri))
				{
					// Path.Combine uses the OS path separator, and a segment that starts with a
					// slash replaces the ones before it. For example, "/base" + "identity" +
					// ".well-known/openid-configuration" gives
					// "/base/identity/.well-known/openid-configuration" with forward slashes.
					var phoenixConfigurationUrl = Path.Combine(uri.AbsolutePath, this.IdentityServiceBaseUrl, this.IdentityServiceConfigurationEndpoint);
					// The combined path starts at the root, so it replaces the hostname URL's own
					// path rather than being appended to it.
					if (!Uri.TryCreate(new Uri(uri.AbsoluteUri), phoenixConfigurationUrl, out var configurationUri))
					{
						throw new IdentityServiceException(OperationFailType.FailedToFetchIdentityServiceConfiguration, $"{nameof(this.GetIdentityServiceConfiguration)} - URL {phoenixConfigurationUrl} should be formatted as a valid URL or IPv4/IPv6 adress.");
					}

					var idp = this.PerformGetServiceConfigurationRequest(configurationUri.AbsoluteUri);
					// An empty or whitespace-only body falls through to the exception after the
					// try block.
					if (!string.IsNullOrWhiteSpace(idp))
					{
						// NestedJsonPathConverter lets nested JSON paths map onto the DTO's
						// properties.
						return JsonConvert.DeserializeObject<DTO.OpenIdConfiguration>(idp, new NestedJsonPathConverter());
					}
				}
				else
				{
					throw new IdentityServiceException(OperationFailType.FailedToFetchIdentityServiceConfiguration, $"{nameof(this.GetIdentityServiceConfiguration)} - URL {identityServiceHostname} should be formatted as a valid URL or IPv4/IPv6 adress.");
				}
			}
			catch (Exception e)
			{
				throw new IdentityServiceException(OperationFailType.FailedToFetchIdentityServiceConfiguration, e);
			}

			// Reached only when the service answered with an empty or whitespace-only body.
			throw new IdentityServiceException(OperationFailType.FailedToFetchIdentityServiceConfiguration, $"{nameof(this.GetIdentityServiceConfiguration)} - The identity service didn't return a configuration response.");
		}

		/// <summary>
		/// Gets the environment's Identity Service configuration model used to authenticate.
		/// </summary>
		/// <param name="hostInfo">The target host information.</param>
		/// <returns>IdentityServiceConfiguration configuration containing all endpoints, issuer and scopes, from the provided host URL.</returns>
		public IdentityServiceConfiguration GetIdentityServiceConfigurationForEnvironment(HostInfo hostInfo)
		{
			// The client id and username claims are looked up before the configuration is fetched,
			// so a failure in those lookups happens before any network call.
			var clientId = this.GetIdentityServiceClientIdForEnvironment(hostInfo);
			var usernameClaims = this.GetIdentityServiceUsernameClaimsForEnvironment(hostInfo);

			return new IdentityServiceConfiguration(clientId, usernameClaims, this.GetIdentityServiceConfiguration(this.GetIdentityServiceUrlForEnvironment(hostInfo)));
		}

		/// <summary>
		/// Gets the environment's Identity Service configuration model used to authenticate with the updated configuration model that supports dynamic scopes.
		/// </summary>
		/// <param name="hostInfo">The target host information.</param>
		/// <returns>IdentityServiceConfiguration configuration containing all endpoints, issuer and scopes, from the provided host URL.</returns>
		public IdentityServiceConfiguration GetIdentityServiceConfigurationForEnvironmentScopeFlagEnabled(HostInfo hostInfo)
		{
			var clientId = this.GetIdentityServiceClientIdForEnvironment(hostInfo);
			var usernameClaims = this.GetIdentityServiceUsernameClaimsForEnvironment(hostInfo);
			// Scopes are fetched before the configuration request; this is the only difference
			// from GetIdentityServiceConfigurationForEnvironment.
			this.GetIdentityServiceScopes(hostInfo);

			return new IdentityServiceConfiguration(clientId, usernameClaims, this.GetIdentityServiceConfiguration(this.GetIdentityServiceUrlForEnvironment(hostInfo)));
		}
		#endregion

		#region un/authenticated
		/// <summary>
		/// Performs a GET request to retrieve the Identity Service configuration.
		/// </summary>
		/// <param name="uri">The service .well-known complete URI to perform the request.</param>
		/// <returns>The Identity Service Configuration response as a string.</returns>
		private protected virtual string PerformGetServiceConfigurationRequest(string uri) => RESTServiceBase.Instance.Get(new Uri(uri), this.requestTimeout);

		/// <summary>
		/// Gets the URL for a certain unauthenticated resource by joining it to the hostname and base URL.
		/// </summary>
		/// <param name="hostname">The hostname used in the first part of the URL (e.g. https://hostname).</param>
		/// <param name="baseUrl">The base URL to be used after the hostname (e.g. https://hostname/base/url).</param>
		/// <param name="resource">The resource URL (e.g. https://hostname/base/url/resource).</param>
		/// <param name="parameters">The parameters to apply to the URL (e.g. https://hostname/base/url/resource?params=params).</param>
		/// <returns>The complete URL for the resource.</returns>
		private protected string GetUriForUnauthenticatedOperation(string hostname, string baseUrl, string resource, params string[] parameters) => Utils.BuildUrl(Uri.UriSchemeHttps, hostname, baseUrl, resource, parameters);

		/// <summary>
		/// Ensures that all the common parameters are present and valid (not null or empty).
		/// </summary>
		/// <param name="hostInfo">The target host information.</param>
		/// <exception cref="ArgumentNullException">If the hostname is received as NULL.</exception>
		/// <exception cref="ArgumentException">If the hostname is received as empty.</exception>
		private protected void ValidateCommonMandatoryParameters(HostInfo hostInfo)
		{
			// Checks only HostName; hostInfo itself must be non-null, or this throws
			// NullReferenceException.
			DebugExtensions.MustBeSet(hostInfo.HostName, nameof(hostInfo.HostName));
		}
		#endregion
	}
}
