using BridaNia.Communication;
using BridaNia.Communication.Exceptions;
using BridaNia.Communication.Rest;
using BridaNia.Communication.RESTServices;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.Communication.RESTServices.Identity;
using System;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace ServiceStudio.ServerCommunications.API.Services.Identity
{
    /// <summary>
    /// Base for identity service clients. Subclasses supply where the per-host settings come from,
    /// and this class builds the OpenID configuration request.
    /// </summary>
    public abstract class AbstractIdentityServiceAPIRestClient : IdentityService.IIdentityServiceAPI
    {
        private readonly TimeSpan _requestTimeout;
        private readonly BridaNia.Communication.Rest.IRestService _service;

        public abstract string[] RequiredScopeSupport { get; set; }

        /// <summary>
        /// Identity Service base relative URL is only served for enterprise deployments and thus should be left empty for cloud customers.
        /// </summary>
        protected abstract string IdentityServiceBaseUrl { get; }

        protected abstract string IdentityServiceConfigurationEndpoint { get; }

        public abstract void InvalidateCache();

        /// <summary>
        /// Makes an HTTP request to the server to verify the state of platform availability.
        /// </summary>
        /// <param name="hostInfo">The environment to check for.</param>
        /// <returns>True if the platform is healthy, false otherwise.</returns>
        /// <exception cref="IdentityServiceException"></exception>
        public abstract bool CheckPlatformHealth(HostInfo hostInfo);

        public abstract void GetIdentityServiceScopes(HostInfo hostInfo);

        /// <summary>
        /// Checks if a given environment supports identity service authentication. This fails if the platform is not available.
        /// </summary>
        /// <param name="hostInfo">The environment to check for.</param>
        /// <returns>True if the environment supports identity service authentication, false if not.</returns>
        /// <exception cref="IdentityServiceException"></exception>
        public abstract bool EnvironmentSupportsIdentityServiceAuthentication(HostInfo hostInfo);

        public abstract string GetIdentityServiceUrlForEnvironment(HostInfo hostInfo);

        protected abstract string GetIdentityServiceClientIdForEnvironment(HostInfo hostInfo);
        protected abstract string[] GetIdentityServiceUsernameClaimsForEnvironment(HostInfo hostInfo);

        protected AbstractIdentityServiceAPIRestClient(BridaNia.Communication.Rest.IRestService service, TimeSpan timeout)
        {
            _requestTimeout = timeout;
            _service = service;
        }

        protected TimeSpan RequestTimeout => _requestTimeout;
        protected BridaNia.Communication.Rest.IRestService Service => _service;

        public bool IsRequiredScopeSupported(string[] supportedScopes)
        {
            // Every required scope must appear in the given list. An empty required list is always
            // supported.
            return RequiredScopeSupport.All(j => supportedScopes.Contains(j));
        }

        protected OpenIdConfiguration GetIdentityServiceConfiguration(string identityServiceHostname)
        {
            try
            {
                // creating an Uri object that downstream code assumes is always valid
                if (!Uri.TryCreate(identityServiceHostname, UriKind.Absolute, out Uri result))
                {
                    throw new IdentityServiceException(IdentityService.OperationFailType.FailedToFetchIdentityServiceConfiguration, "Malformed base URI: " + identityServiceHostname);
                }

                // Path.Combine uses the platform's separator, so the joined path can contain
                // backslashes on Windows. Uri.TryCreate then normalises them for http URIs.
                string absolutePath = Path.Combine(result.AbsolutePath, IdentityServiceBaseUrl, IdentityServiceConfigurationEndpoint);
                // Because absolutePath is rooted, it replaces the base URI's path rather than
                // being appended to it.
                if (!Uri.TryCreate(new Uri(result.AbsoluteUri), absolutePath, out var openIdConfigurationUri))
                {
                    throw new IdentityServiceException(IdentityService.OperationFailType.FailedToFetchIdentityServiceConfiguration, "Malformed relative URI: " + absolutePath);
                }
                OpenIdConfiguration json = PerformGetOpenIdConfiguration(openIdConfigurationUri.AbsoluteUri);
                return json ?? throw new IdentityServiceException(IdentityService.OperationFailType.FailedToFetchIdentityServiceConfiguration, Constants.EmptyServerResponse);
            }
            catch (Exception ex)
            {
                // Errors raised above, including the deliberate ones, are wrapped once more, so
                // callers always receive this failure type.
                throw new IdentityServiceException(IdentityService.OperationFailType.FailedToFetchIdentityServiceConfiguration, ex);
            }
        }

        public IdentityService.IdentityServiceConfiguration GetIdentityServiceConfigurationForEnvironment(HostInfo hostInfo)
        {
            var clientId = GetIdentityServiceClientIdForEnvironment(hostInfo);
            var usernameClaims = GetIdentityServiceUsernameClaimsForEnvironment(hostInfo);
            // Runs for its side effect of updating RequiredScopeSupport from the host.
            GetIdentityServiceScopes(hostInfo);
            var openIdConfiguration = GetIdentityServiceConfiguration(GetIdentityServiceUrlForEnvironment(hostInfo));
            return new IdentityService.IdentityServiceConfiguration(clientId, usernameClaims, openIdConfiguration);
        }

        private protected virtual OpenIdConfiguration PerformGetOpenIdConfiguration(string uri) => _service.Get<OpenIdConfiguration>(new HttpRequestParameters(uri, timeout: RequestTimeout, sendEmptyAccessToken: true, getBaseRestServiceError: true));

        protected string GetUriForUnauthenticatedOperation(string hostname, string baseUrl, string resource, params string[] parameters) => Utils.BuildUrl(Uri.UriSchemeHttps, hostname, baseUrl, resource, parameters);

        protected void ValidateCommonMandatoryParameters(HostInfo hostInfo) => DebugExtensions.MustBeSet(hostInfo.HostName, nameof(hostInfo.HostName));
    }
}
