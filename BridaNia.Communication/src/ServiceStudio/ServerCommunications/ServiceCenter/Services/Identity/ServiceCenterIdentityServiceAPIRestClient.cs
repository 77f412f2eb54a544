/*
 * Identity service client that reads all per-environment settings from a server API
 * handshake-properties list. That list is fetched once per host name and cached. The service URL,
 * client id, username claims and scopes are each looked up by key in that list. The base class
 * combines them, fetching the OpenID configuration from the well-known path at the service URL
 * root because the base URL is empty. A separate unauthenticated call checks platform health. The
 * scope list is one instance-wide field that each scope lookup may replace, whichever host it came
 * from.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;
using Newtonsoft.Json;
using BridaNia.Communication;
using BridaNia.Communication.Exceptions;
using BridaNia.Communication.RESTServices;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.Communication.RESTServices.Identity;
using BridaNia.Communication.Rest;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.ServerCommunications.ServiceCenter.Services.Identity
{
    public class ServiceCenterIdentityServiceAPIRestClient : API.Services.Identity.AbstractIdentityServiceAPIRestClient
    {
        /// <summary>
        /// These segments are combined with the host name by GetUriForUnauthenticatedOperation into
        /// an https URL for the health and handshake-properties calls.
        /// </summary>
        private const string IdentityServiceMonitoringBaseUrl = "server.api/v1";
        private const string IdentityServiceMonitoringHealth = "health";
        private const string IdentityServiceMonitoringEnvironmentHandshakeProperties = "environment/handshake-properties";

        /// <summary>
        /// Keys are matched case-sensitively against HandshakeProperty.Name in
        /// FetchHandshakeProperty.
        /// </summary>
        private const string IdentityServiceUrlConfigKey = "IdentityService_ServiceURL";
        private const string IdentityServiceClientIdConfigKey = "IdentityService_ClientId";
        private const string IdentityServiceUsernameClaimConfigKey = "IdentityService_UsernameClaim";
        private const string IdentityServiceScopesConfigKey = "IdentityService_Scopes";

        private const string IdentityServiceOpenIdConfiguration = ".well-known/openid-configuration";

        // Supported scopes by this client
        private static readonly string[] Scopes = {
            OpenIdConnectScopeValues.Profile,
            OpenIdConnectScopeValues.OfflineAccess,
            OpenIdConnectScopeValues.Email,
            OpenIdConnectScopeValues.Developer
        };

        /// <summary>
        /// Keyed by host name. A fetch that throws stores nothing, so the next call retries;
        /// concurrent first calls may each run the fetch, but only one result is kept.
        /// </summary>
        private readonly ConcurrentDictionary<string, IEnumerable<HandshakeProperty>> HandshakePropertiesCache =
            new ConcurrentDictionary<string, IEnumerable<HandshakeProperty>>();

        /// <summary>
        /// Starts as the four client scopes and is replaced whenever a server sends a non-empty
        /// scopes property.
        /// </summary>
        private string[] _supportedScopes = Scopes;

        public ServiceCenterIdentityServiceAPIRestClient(IRestService service, TimeSpan timeout) : base(service, timeout)
        {
        }

        public override string[] RequiredScopeSupport
        {
            get => _supportedScopes;
            set => _supportedScopes = value;
        }

        protected override string IdentityServiceBaseUrl => string.Empty;

        protected override string IdentityServiceConfigurationEndpoint => IdentityServiceOpenIdConfiguration;

        // This method clears everything from cache
        public override void InvalidateCache() => HandshakePropertiesCache.Clear();

        public override bool CheckPlatformHealth(HostInfo hostInfo)
        {
            try {
                var uri = GetUriForUnauthenticatedOperation(hostInfo.HostName, IdentityServiceMonitoringBaseUrl, IdentityServiceMonitoringHealth);
                var response = Service.Get(new HttpRequestParameters(new Uri(uri), timeout: RequestTimeout, sendEmptyAccessToken: true, getBaseRestServiceError: true)).GetStringResult();
                // A blank body counts as unhealthy rather than as an error.
                if (string.IsNullOrWhiteSpace(response))
                {
                    return false;
                }
                var responseJson = JsonConvert.DeserializeObject<HealthStatus>(response, new NestedJsonPathConverter());
                // The comparison ignores case, so "healthy" passes and any other status returns
                // false.
                return responseJson.Value.Equals("Healthy", StringComparison.InvariantCultureIgnoreCase);
            }
            catch (Exception e)
            {
                // An AuthenticationException anywhere below the caught exception is rethrown
                // unchanged; every other failure becomes a FailedToCheckServerApiHealthStatus
                // error.
                if (GetInnerExceptions(e).OfType<AuthenticationException>().Any())
                    throw;
                else
                    throw new IdentityServiceException(IdentityService.OperationFailType.FailedToCheckServerApiHealthStatus, e);
            }
        }

        /// <summary>
        /// The caught exception itself is never yielded, only its descendants, so an
        /// AuthenticationException thrown directly still gets wrapped.
        /// </summary>
        private static IEnumerable<Exception> GetInnerExceptions(Exception exception)
        {
            while (exception.InnerException != null)
            {
                exception = exception.InnerException;
                yield return exception;

                if (exception is AggregateException aggregateException)
                {
                    foreach (var innerException in aggregateException.Flatten().InnerExceptions)
                    {
                        // The first inner exception is skipped here because the enclosing while
                        // loop visits it on its next pass.
                        if (innerException == exception.InnerException)
                            continue;

                        yield return innerException;

                        foreach (var nestedException in GetInnerExceptions(innerException))
                            yield return nestedException;
                    }
                }
            }
        }

        public override bool EnvironmentSupportsIdentityServiceAuthentication(HostInfo hostInfo)
        {
            try {
                // True only when the cached properties hold a non-blank service URL; a failed
                // fetch throws instead.
                return !GetIdentityServiceUrlForEnvironment(hostInfo).IsNullOrEmpty();
            } catch (IdentityServiceException e) when (e.IsServerAPINotFoundError()) {
                // API support .well-known handshake-properties, but a specific environment might not have support for it, e.g. old service packs.
                return false;
            }

            // Can't check for every exception, since we still want to fail with a user-friendly message when other network errors occur.
        }

        public override string GetIdentityServiceUrlForEnvironment(HostInfo hostInfo) =>
            FetchHandshakeProperty(hostInfo, IdentityServiceUrlConfigKey);

        protected override string GetIdentityServiceClientIdForEnvironment(HostInfo hostInfo) =>
            FetchHandshakeProperty(hostInfo, IdentityServiceClientIdConfigKey);

        /// <summary>
        /// A value of "name,email" gives two claims; entries are not trimmed, and a missing
        /// property yields null.
        /// </summary>
        protected override string[] GetIdentityServiceUsernameClaimsForEnvironment(HostInfo hostInfo) =>
            FetchHandshakeProperty(hostInfo, IdentityServiceUsernameClaimConfigKey)?.Split(',');

        public override void GetIdentityServiceScopes(HostInfo hostInfo)
        {
            var scopesProperty = FetchHandshakeProperty(hostInfo, IdentityServiceScopesConfigKey);
            if (!string.IsNullOrEmpty(scopesProperty))
            {
                // A value of "openid profile" gives two required scopes; a missing or blank
                // property keeps the previous list.
                RequiredScopeSupport = scopesProperty.Split(' ');
            }
        }

        /// <summary>
        /// Searches the cache first for the required environment. If no records are found, it calls the environment properties API to fetch all properties.
        /// </summary>
        /// <param name="hostInfo">Environment to retrieve information from.</param>
        /// <param name="key">Property name to retrieve.</param>
        /// <returns>The found property value or null if no property was found.</returns>
        private string FetchHandshakeProperty(HostInfo hostInfo, string key)
        {
            var properties = GetHandshakeProperties(hostInfo);

            // Null here comes from the server sending a JSON null list, which stays cached for
            // that host.
            if (properties is null)
                return null;

            // Entries with blank values are skipped, so a later entry with the same name and a
            // real value is used.
            var property = properties.FirstOrDefault(g => g.Name.Equals(key) && !string.IsNullOrWhiteSpace(g.Value));

            // the server didn't send a valid value for this handshake
            return property is null ? null : property.Value;
        }

        private IEnumerable<HandshakeProperty> GetHandshakeProperties(HostInfo hostInfo)
        {
            ValidateCommonMandatoryParameters(hostInfo);
            // The host name must be set before it is used as the cache key; the factory ignores
            // its argument and uses the captured hostInfo.
            return HandshakePropertiesCache.GetOrAdd(hostInfo.HostName, h => FetchHandshakeProperties(hostInfo));
        }

        private IEnumerable<HandshakeProperty> FetchHandshakeProperties(HostInfo envInfo)
        {
            try
            {
                var uri = GetUriForUnauthenticatedOperation(envInfo.HostName, IdentityServiceMonitoringBaseUrl, IdentityServiceMonitoringEnvironmentHandshakeProperties);
                var response = Service.Get(new HttpRequestParameters(new Uri(uri), timeout: RequestTimeout, sendEmptyAccessToken: true, getBaseRestServiceError: true)).GetStringResult();
                if (!string.IsNullOrWhiteSpace(response))
                {
                    // An empty JSON array is cached as-is, and every later lookup for that host
                    // then returns null.
                    return JsonConvert.DeserializeObject<IEnumerable<HandshakeProperty>>(response, new NestedJsonPathConverter());
                }
            }
            catch (Exception e)
            {
                // Network and deserialization failures alike become
                // FailedToFetchEnvironmentHandshakeProperties errors.
                throw new IdentityServiceException(IdentityService.OperationFailType.FailedToFetchEnvironmentHandshakeProperties, e);
            }

            // Reached only for a blank body, which throws so that nothing is cached and a later
            // call retries.
            throw new IdentityServiceException(IdentityService.OperationFailType.FailedToFetchEnvironmentHandshakeProperties, Constants.EmptyPlatformResponse);
        }
    }
}
