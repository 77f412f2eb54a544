using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Newtonsoft.Json;
using BridaNia.Communication.Exceptions;
using BridaNia.Communication.RESTServices.Identity.IdentityService;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.RuntimeCommon;

namespace BridaNia.Communication.RESTServices.Identity.IdentityService
{
    /// <summary>
    /// The Rest client for the <see cref="ServiceCenterIdentityServiceAPI"/>
    /// </summary>
    public class ServiceCenterIdentityServiceAPIRestClient : AbstractIdentityServiceAPIRestClient
    {
        private const string ROOT_ENDPOINT = "server.api/v1";
        private const string HEALTH_ENDPOINT = "health";
        private const string HANDSHAKE_PROPERTIES_ENDPOINT = "environment/handshake-properties";
        private const string IDENTITY_SERVICE_URL = "IdentityService_ServiceURL";
        private const string IDENTITY_SERVICE_CLIENT_ID = "IdentityService_ClientId";
        private const string IDENTITY_SERVICE_USERNAME_CLAIM = "IdentityService_UsernameClaim";
        private const string IDENTITY_SERVICE_SCOPES = "IdentityService_Scopes";
        private const string IDENTITY_SERVICE_CONFIGURATION_ENDPOINT = ".well-known/openid-configuration";

        private static ServiceCenterIdentityServiceAPIRestClient _instance;

        private readonly ConcurrentDictionary<string, IEnumerable<HandshakeProperty>> _cachedHostsHandshakeProperties =
            new ConcurrentDictionary<string, IEnumerable<HandshakeProperty>>();

        private static readonly string[] DefaultRequiredScopes = { "sys_odc_manage_apps", "profile", "sys_plat_environment_settings_edit", "sys_plat_appdeployment_all" };
        /// <summary>
        /// Starts with the defaults until GetIdentityServiceScopes overwrites it for a host. The
        /// value is shared instance state, so the last host queried decides it.
        /// </summary>
        private string[] requiredScopes = DefaultRequiredScopes;

        private ServiceCenterIdentityServiceAPIRestClient(TimeSpan timeout)
            : base(timeout)
        { }

        /// <inheritdoc />
        public override string[] RequiredScopeSupport { get => requiredScopes; set => requiredScopes = value; }

        /// <summary>
        /// Empty because the identity provider address is read per host from the handshake
        /// properties rather than being fixed.
        /// </summary>
        private protected override string IdentityServiceBaseUrl => string.Empty;

        private protected override string IdentityServiceConfigurationEndpoint => IDENTITY_SERVICE_CONFIGURATION_ENDPOINT;

        /// <summary>
        /// Gets an instance of this client to be used in the IdentityServiceAPIFactory.
        /// </summary>
        /// <param name="timeout">The expected timeout for a request with this client.</param>
        public static IIdentityServiceAPI GetInstance(TimeSpan timeout)
        {
            // The first caller's timeout is kept for the lifetime of the process; later timeout
            // arguments are ignored. The check is not locked, so concurrent first calls can each
            // build an instance.
            if (_instance == null)
            {
                _instance = new ServiceCenterIdentityServiceAPIRestClient(timeout);
            }

            return _instance;
        }

        /// <inheritdoc />
        public override void InvalidateCache()
        {
            // Forces the next property lookup for every host to query the server again.
            _cachedHostsHandshakeProperties.Clear();
        }

        /// <inheritdoc />
        /// <remarks>
        /// Checks Service Center's API health status.
        /// </remarks>
        public override bool CheckPlatformHealth(HostInfo hostInfo)
        {
            try
            {
                var statusUri = GetUriForUnauthenticatedOperation(hostInfo.HostName, ROOT_ENDPOINT, HEALTH_ENDPOINT);
                var status = RESTServiceBase.Instance.Get(
                    new Uri(statusUri),
                    requestTimeout);

                if (string.IsNullOrWhiteSpace(status))
                {
                    return false;
                }
                var healthStatus = JsonConvert.DeserializeObject<HealthStatus>(status, new NestedJsonPathConverter());
                return healthStatus.Value.Equals("ok", StringComparison.InvariantCultureIgnoreCase);
            }
            catch (Exception exception)
            {
                // An authentication failure anywhere in the chain, even inside an aggregate, is
                // rethrown unchanged so callers can tell a certificate or TLS failure apart from
                // an unhealthy server.
                if (GetInnerExceptions(exception).OfType<System.Security.Authentication.AuthenticationException>().Any())
                {
                    throw;
                }

                // Every other failure, including a malformed health payload, surfaces as one
                // IdentityServiceException with this fail type.
                throw new IdentityServiceException(OperationFailType.FailedToCheckServerApiHealthStatus, exception);
            }
        }

        /// <summary>
        /// Enumerates the inner exceptions of the provided exception, including the flattened
        /// inner exceptions of any aggregate exceptions found along the way.
        /// </summary>
        /// <param name="exception">The exception whose inner exceptions should be enumerated.</param>
        /// <returns>The inner exceptions.</returns>
        private static IEnumerable<Exception> GetInnerExceptions(Exception exception)
        {
            // Walks only the InnerException chain; the starting exception itself is never yielded.
            while (exception.InnerException != null)
            {
                exception = exception.InnerException;
                yield return exception;

                if (exception is AggregateException aggregateException)
                {
                    foreach (var innerException in aggregateException.Flatten().InnerExceptions)
                    {
                        // Skips the aggregate's own InnerException, which was already yielded as
                        // the next link of the outer while chain, so it is not reported twice.
                        if (innerException == exception.InnerException)
                        {
                            continue;
                        }

                        yield return innerException;

                        // Recurses into each extra branch of the aggregate so an exception buried
                        // under any of its children is still found, not only along the first
                        // chain.
                        foreach (var nestedException in GetInnerExceptions(innerException))
                        {
                            yield return nestedException;
                        }
                    }
                }
            }
        }

        /// <inheritdoc />
        /// <remarks>
        /// In Service Center, whether the environment supports Identity Service authentication depends on
        /// the environment being configured to use Identity Service
        /// </remarks>
        public override bool EnvironmentSupportsIdentityServiceAuthentication(HostInfo hostInfo)
        {
            try
            {
                // Any fetch failure other than the server API being missing propagates to the
                // caller instead of returning false.
                return !GetIdentityServiceUrlForEnvironment(hostInfo).IsNullOrEmpty();
            }
            catch (IdentityServiceException e) when (e.IsServerAPINotFoundError())
            {
                return false;
            }
        }

        /// <inheritdoc />
        public override string GetIdentityServiceUrlForEnvironment(HostInfo hostInfo)
        {
            return GetHostHandshakeProperty(hostInfo, IDENTITY_SERVICE_URL);
        }

        /// <inheritdoc />
        protected override string GetIdentityServiceClientIdForEnvironment(HostInfo hostInfo)
        {
            return GetHostHandshakeProperty(hostInfo, IDENTITY_SERVICE_CLIENT_ID);
        }

        /// <inheritdoc />
        protected override string[] GetIdentityServiceUsernameClaimsForEnvironment(HostInfo hostInfo)
        {
            // A comma-separated value such as "email,upn" becomes two claims; no whitespace is
            // trimmed around the parts.
            return GetHostHandshakeProperty(hostInfo, IDENTITY_SERVICE_USERNAME_CLAIM)?.Split(',');
        }

        public override void GetIdentityServiceScopes(HostInfo hostInfo)
        {
            var scopeClaims = GetHostHandshakeProperty(hostInfo, IDENTITY_SERVICE_SCOPES);
            // Missing scopes fall back to the defaults. A
            // value of "openid profile" gives two scopes; a double space yields an empty entry.
            this.RequiredScopeSupport = scopeClaims?.Split(' ') ?? DefaultRequiredScopes;
        }

        /// <summary>
        /// Gets a handshake property from Service Center Server API for the provided host.
        /// </summary>
        /// <remarks>
        /// The properties are cached in <see cref="_cachedHostsHandshakeProperties"/> so that we don't repeat
        /// the call to Service Center for the same data more than once per host.
        /// </remarks>
        /// <param name="hostInfo">The host to which we should query for the handshake property.</param>
        /// <param name="key">The key of the Handshake Property to query.</param>
        /// <returns>The Handshake Property's value.</returns>
        private string GetHostHandshakeProperty(HostInfo hostInfo, string key)
        {
            var properties = GetHostHandshakeProperties(hostInfo);
            if (properties == null)
            {
                return null;
            }

            // Entries with a blank value are skipped, so a blank first entry lets a later
            // non-blank one with the same name win; the name match is case-sensitive.
            var result = properties
                                .FirstOrDefault(x => x.Name.Equals(key) && !string.IsNullOrWhiteSpace(x.Value));

            return result?.Value;
        }

        /// <summary>
        /// Gets the list of handshake properties for the provided host.
        /// </summary>
        /// <param name="hostInfo">The host to which we should query for the handshake properties.</param>
        /// <returns>A list of handshake properties.</returns>
        private IEnumerable<HandshakeProperty> GetHostHandshakeProperties(HostInfo hostInfo)
        {
            ValidateCommonMandatoryParameters(hostInfo);
            // The cache is keyed by host name alone, so two HostInfo values with the same name
            // share one entry. If the fetch throws, nothing is stored and the next call tries
            // again; the factory may run more than once under concurrent first calls.
            return _cachedHostsHandshakeProperties.GetOrAdd(hostInfo.HostName, (_) =>
            {
                return GetEnvironmentHandshakeProperties(hostInfo);
            });
        }

        /// <summary>
        /// Gets the handshake properties for the given environment, without caching them.
        /// </summary>
        /// <param name="hostInfo">The host to query for the handshake properties.</param>
        /// <returns>A list of handshake properties.</returns>
        private IEnumerable<HandshakeProperty> GetEnvironmentHandshakeProperties(HostInfo hostInfo)
        {
            try
            {
                var statusUri = GetUriForUnauthenticatedOperation(hostInfo.HostName, ROOT_ENDPOINT, HANDSHAKE_PROPERTIES_ENDPOINT);
                var status = RESTServiceBase.Instance.Get(
                    new Uri(statusUri),
                    requestTimeout);
                if (!string.IsNullOrWhiteSpace(status))
                {
                    return JsonConvert.DeserializeObject<IEnumerable<HandshakeProperty>>(status, new NestedJsonPathConverter());
                }
            }
            catch (Exception exception)
            {
                throw new IdentityServiceException(OperationFailType.FailedToFetchEnvironmentHandshakeProperties, exception);
            }

            // Reached only when the response is empty or whitespace, so an empty body is treated
            // as a failure rather than as an empty property list.
            throw new IdentityServiceException(OperationFailType.FailedToFetchEnvironmentHandshakeProperties, "Failed to fetch the handshake properties");
        }
    }
}
