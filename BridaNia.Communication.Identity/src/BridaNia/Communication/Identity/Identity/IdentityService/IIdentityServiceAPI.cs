#nullable enable
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using Newtonsoft.Json;

namespace BridaNia.Communication.Identity.Identity.IdentityService
{
	/// <summary>
	/// Nullable annotations are enabled for this file, so the ? markers below are part of the
	/// contract.
	/// </summary>
	public interface IIdentityServiceAPI
    {
        /// <summary>
        /// This can be both read and replaced, and it may be null, so readers must not assume a
        /// list is present.
        /// </summary>
        string[]? RequiredScopeSupport { get; set; }

        /// <summary>
        /// The argument may be null, so implementations must handle null without failing.
        /// </summary>
        bool IsRequiredScopeSupported(string[]? supportedScopes);

        /// <summary>
        /// Checks if the Identity Service is available
        /// </summary>
        /// <param name="hostInfo"><see cref="HostInfo"/> containing Phoenix Host and Port. If the given Host is
        /// null, the configured Host will be used for the call</param>
        /// <returns>If the Identity Service host is reachable or not</returns>
        bool CheckPlatformHealth(HostInfo hostInfo);

        /// <summary>
        /// Checks if the current host configured in Service Studio supports Identity Service authentication
        /// (Identity handshake tenant is not Classic Authentication)
        /// </summary>
        /// <param name="hostInfo"><see cref="HostInfo"/> for which to check if it supports Identity Service
        /// authentication. If the given Host is null, the configured Host will be used for the call</param>
        /// <returns><c>true</c> if the current environment configured in Service Studio supports
        /// Identity Service authentication or
        /// <c>false</c> if the current environment does not support Identity Service authentication</returns>
        bool EnvironmentSupportsIdentityServiceAuthentication(HostInfo hostInfo);

        /// <summary>
        /// Gets the url of the Identity Service configured in the Phoenix Environment
        /// </summary>
        /// <param name="hostInfo"><see cref="HostInfo"/> for which to get the Identity Service URL.
        /// If the given Host is null, the configured Host will be used for the call</param>
        /// <returns>The URL of the Identity Service configured in the Phoenix Environment</returns>
        string? GetIdentityServiceUrlForEnvironment(HostInfo hostInfo);

        /// <summary>
        /// Gets the configuration data of the Identity Service configured in the Phoenix Environment
        /// </summary>
        /// <param name="hostInfo"><see cref="HostInfo"/> for which to get the Identity Service configuration.
        /// If the <c>hostInfo</c> is null, the configured Host will be used for the call</param>
        /// <returns>The Identity Service configuration of the Identity Service configured in the Phoenix Environment</returns>
        IdentityServiceConfiguration? GetIdentityServiceConfigurationForEnvironment(HostInfo hostInfo);

        /// <summary>
        /// There is no return value, so the caller gets no confirmation that anything was cleared.
        /// </summary>
        void InvalidateCache();
        /// <summary>
        /// This returns void, so no scopes are handed back to the caller here.
        /// </summary>
        void GetIdentityServiceScopes(HostInfo hostInfo);
    }
}
