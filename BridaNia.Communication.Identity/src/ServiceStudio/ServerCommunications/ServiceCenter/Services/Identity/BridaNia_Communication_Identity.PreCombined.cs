/*
 * Talks to an environment's server API to learn how it handles sign-in through an identity
 * service, and turns that into host settings. The REST client gets the environment's handshake
 * properties over HTTPS and caches them per host name. Those properties supply the service URL,
 * client id, username claims and scopes. The base class then fetches the identity service's OpenID
 * configuration from that URL. An extension method fills a HostInfo from reported properties, and
 * that controls whether VersionedValueCodec encodes with the MD5-based helper or the versioned AES
 * form.
 */
namespace ServiceStudio.ServerCommunications.ServiceCenter.Services.Identity {
    using BridaNia.Communication.Identity.Exceptions;
    using BridaNia.Communication.Rest;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.ServerCommunications.API.Services.Identity;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;

    public class ServiceCenterIdentityServiceAPIRestClient : AbstractIdentityServiceAPIRestClient {
        /// <summary>
        /// Four scopes used until GetIdentityServiceScopes finds a non-empty scopes property; every
        /// instance starts out pointing at this same static array.
        /// </summary>
        private static readonly string[] DefaultRequiredScopes = new string[] { StringResources.GetString ( 32844 ), StringResources.GetString ( 32853 ), StringResources.GetString ( 32861 ), StringResources.GetString ( 32871 ) };
        private const string ServerApiBaseUrl = "server.api/v1";
        private const string HealthResource = "health";
        private const string HandshakePropertiesResource = "environment/handshake-properties";
        private const string IdentityServiceUrlProperty = "IdentityService_ServiceURL";
        private const string IdentityServiceClientIdProperty = "IdentityService_ClientId";
        private const string IdentityServiceUsernameClaimProperty = "IdentityService_UsernameClaim";
        private const string IdentityServiceScopesProperty = "IdentityService_Scopes";
        private const string OpenIdConfigurationEndpoint = ".well-known/openid-configuration";
        /// <summary>
        /// Maps a host name to its parsed handshake properties, so all the per-property getters for
        /// one host share a single HTTP fetch until InvalidateCache runs.
        /// </summary>
        private readonly ConcurrentDictionary<string, IEnumerable<BridaNia.Communication.Identity.DTOs.HandshakeProperty>> handshakePropertiesCache = new ConcurrentDictionary<string, IEnumerable<BridaNia.Communication.Identity.DTOs.HandshakeProperty>>();
        private String[] requiredScopeSupport = DefaultRequiredScopes;

        public ServiceCenterIdentityServiceAPIRestClient ( IRestService service, TimeSpan timeout ) : base ( service, timeout ) { }

        public override String[] RequiredScopeSupport {
            get { return requiredScopeSupport; }
            set { requiredScopeSupport = value; }
        }

        /// <summary>
        /// An empty segment is skipped by Path.Combine, so the configuration endpoint is appended
        /// straight to the identity service URL's path.
        /// </summary>
        protected override String IdentityServiceBaseUrl { get { return String.Empty; } }

        protected override String IdentityServiceConfigurationEndpoint { get { return StringResources.GetString ( 33080 ); } }

        /// <summary>
        /// Clearing it makes the next property lookup for each host fetch the handshake endpoint
        /// again.
        /// </summary>
        public override void InvalidateCache () {
            handshakePropertiesCache.Clear ();
        }

        /// <summary>
        /// Returns true only when the health response deserializes and its Value matches the
        /// expected status, ignoring case; a blank response gives false rather than an exception.
        /// </summary>
        public override Boolean CheckPlatformHealth ( BridaNia.Communication.Identity.HostInfo hostInfo ) {
            try {
                String address = GetUriForUnauthenticatedOperation ( hostInfo.HostName, StringResources.GetString ( 33127 ), StringResources.GetString ( 33129 ) );
                String response = Service.Get ( new HttpRequestParameters ( new Uri ( address ), null, null, RequestTimeout ) ).GetStringResult ();
                if (String.IsNullOrWhiteSpace ( response ))
                    return false;

                BridaNia.Communication.Identity.DTOs.HealthStatus status = Newtonsoft.Json.JsonConvert.DeserializeObject<BridaNia.Communication.Identity.DTOs.HealthStatus> ( response, new BridaNia.Communication.Identity.DTOs.NestedJsonPathConverter () );
                return status.Value.Equals ( StringResources.GetString ( 33138 ), StringComparison.InvariantCultureIgnoreCase );
            }
            catch ( Exception e ) when ( GetInnerExceptions ( e ).OfType<System.Security.Authentication.AuthenticationException> ().Any () ) {
                throw;
            }
            catch ( Exception e ) {
                throw new BridaNia.Communication.Identity.Exceptions.IdentityServiceException ( BridaNia.Communication.Identity.Identity.IdentityService.OperationFailType.FailedToCheckServerApiHealthStatus, e );
            }
        }

        /// <summary>
        /// Walks the InnerException chain without yielding the starting exception, so the filter
        /// above only matches nested authentication errors. When a link is an AggregateException,
        /// it is flattened and each sibling inner exception is yielded along with its own chain.
        /// The one equal to InnerException is skipped, because the outer loop yields it next.
        /// Example: wrapper, then Aggregate(A, B) with InnerException A, yields Aggregate, B, B's
        /// chain, then A and A's chain.
        /// </summary>
        private static IEnumerable<Exception> GetInnerExceptions ( Exception e ) {
            while (e.InnerException != null) {
                e = e.InnerException;
                yield return e;

                var aggregateException = e as AggregateException;
                if (aggregateException != null) {
                    aggregateException = aggregateException.Flatten ();
                    foreach (Exception e2 in aggregateException.InnerExceptions) {
                        if (e2 != e.InnerException) {
                            yield return e2;
                            foreach (var ie in GetInnerExceptions ( e2 ))
                                yield return ie;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any non-empty service URL property means support. An IdentityServiceException the
        /// exception itself classifies as server-API-not-found gives false, and every other failure
        /// propagates.
        /// </summary>
        public override Boolean EnvironmentSupportsIdentityServiceAuthentication ( BridaNia.Communication.Identity.HostInfo hostInfo ) {
            try {
                return GetIdentityServiceUrlForEnvironment ( hostInfo ).IsNullOrEmpty () == false;
            }
            catch ( BridaNia.Communication.Identity.Exceptions.IdentityServiceException e ) when ( e.IsServerAPINotFoundError () ) {
                return false;
            }
        }

        public override String GetIdentityServiceUrlForEnvironment ( BridaNia.Communication.Identity.HostInfo hostInfo ) {
            return GetHandshakeProperty ( hostInfo, StringResources.GetString ( 33151 ) );
        }

        protected override String GetIdentityServiceClientIdForEnvironment ( BridaNia.Communication.Identity.HostInfo hostInfo ) {
            return GetHandshakeProperty ( hostInfo, StringResources.GetString ( 33172 ) );
        }

        /// <summary>
        /// Splits on commas with no trimming: "a,b" gives two claims, "a, b" gives "a" and " b". A
        /// missing property yields null.
        /// </summary>
        protected override String[] GetIdentityServiceUsernameClaimsForEnvironment ( BridaNia.Communication.Identity.HostInfo hostInfo ) {
            return GetHandshakeProperty ( hostInfo, StringResources.GetString ( 33195 ) )?.Split ( ',' );
        }

        /// <summary>
        /// Updates RequiredScopeSupport as a side effect, splitting on single spaces, so "s1 s2"
        /// becomes two scopes. When the property is absent, the default or a previously loaded set
        /// stays in place.
        /// </summary>
        public override void GetIdentityServiceScopes ( BridaNia.Communication.Identity.HostInfo hostInfo ) {
            String scopes = GetHandshakeProperty ( hostInfo, StringResources.GetString ( 33229 ) );
            if (!String.IsNullOrEmpty ( scopes ))
                RequiredScopeSupport = scopes.Split ( ' ' );
        }

        /// <summary>
        /// Names are compared with ordinal, case-sensitive equality. An entry with a blank value is
        /// passed over, so a later duplicate with a real value wins.
        /// </summary>
        private String GetHandshakeProperty ( BridaNia.Communication.Identity.HostInfo hostInfo, String propertyName ) {
            IEnumerable<BridaNia.Communication.Identity.DTOs.HandshakeProperty> ret = GetHandshakeProperties ( hostInfo );
            if (ret == null)
                return null;
            BridaNia.Communication.Identity.DTOs.HandshakeProperty prop = ret.FirstOrDefault ( f => f.Name.Equals ( propertyName ) && !String.IsNullOrWhiteSpace ( f.Value ) );

            return (prop != null) ? prop.Value : null;
        }

        private IEnumerable<BridaNia.Communication.Identity.DTOs.HandshakeProperty> GetHandshakeProperties ( BridaNia.Communication.Identity.HostInfo hostInfo ) {
            ValidateCommonMandatoryParameters ( hostInfo );
            // The host name must be set before the cache is touched. Because GetOrAdd stores
            // nothing when the fetch throws, failures are not cached and are retried on the next
            // call.
            return handshakePropertiesCache.GetOrAdd ( hostInfo.HostName, g => FetchHandshakeProperties ( hostInfo ) );
        }

        /// <summary>
        /// Requests the handshake resource by unauthenticated HTTPS. Any transport or parsing error
        /// is wrapped as a handshake-fetch failure.
        /// </summary>
        private IEnumerable<BridaNia.Communication.Identity.DTOs.HandshakeProperty> FetchHandshakeProperties ( BridaNia.Communication.Identity.HostInfo info ) {
            try {
                String address = GetUriForUnauthenticatedOperation ( info.HostName, StringResources.GetString ( 33254 ), StringResources.GetString ( 33256 ) );
                String response = Service.Get ( new HttpRequestParameters ( new Uri ( address ), null, null, RequestTimeout ) ).GetStringResult ();
                if (!String.IsNullOrWhiteSpace ( response ))
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<IEnumerable<BridaNia.Communication.Identity.DTOs.HandshakeProperty>> ( response, new BridaNia.Communication.Identity.DTOs.NestedJsonPathConverter () );
            }
            catch ( Exception e ) {
                throw new BridaNia.Communication.Identity.Exceptions.IdentityServiceException ( BridaNia.Communication.Identity.Identity.IdentityService.OperationFailType.FailedToFetchEnvironmentHandshakeProperties, e );
            }
            // Reached only for a blank response. It sits outside the try, so it is not wrapped a
            // second time.
            throw new BridaNia.Communication.Identity.Exceptions.IdentityServiceException ( BridaNia.Communication.Identity.Identity.IdentityService.OperationFailType.FailedToFetchEnvironmentHandshakeProperties, StringResources.GetString ( 32791 ) );
        }
    }
}
namespace ServiceStudio.ServerCommunications.API.Services.Identity {
    using BridaNia.Communication.Identity;
    using BridaNia.Communication.Identity.DTOs;
    using BridaNia.Communication.Identity.Identity.IdentityService;
    using BridaNia.Communication.Rest;
    using BridaNia.RuntimeCommon;
    using System;
    using System.IO;
    using System.Linq;

    public abstract class AbstractIdentityServiceAPIRestClient : IIdentityServiceAPI {
        private readonly TimeSpan timeout;
        private readonly IRestService service;

        public abstract String[] RequiredScopeSupport { get; set; }

        protected abstract String IdentityServiceBaseUrl { get; }
        protected abstract String IdentityServiceConfigurationEndpoint { get; }

        public abstract void InvalidateCache ();
        public abstract Boolean CheckPlatformHealth ( HostInfo hostInfo );

        /// <summary>
        /// Every required scope must appear in supportedScopes. An empty required set is satisfied
        /// by any list.
        /// </summary>
        public Boolean IsRequiredScopeSupported ( String[] supportedScopes ) {
            return RequiredScopeSupport.All ( i => supportedScopes.Contains ( i ) );
        }

        public abstract void GetIdentityServiceScopes ( HostInfo hostInfo );

        public abstract Boolean EnvironmentSupportsIdentityServiceAuthentication ( HostInfo hostInfo );

        public abstract String GetIdentityServiceUrlForEnvironment ( HostInfo hostInfo );
        protected abstract String GetIdentityServiceClientIdForEnvironment ( HostInfo hostInfo );
        protected abstract String[] GetIdentityServiceUsernameClaimsForEnvironment ( HostInfo hostInfo );

        /// <summary>
        /// Builds the configuration address from the service URL's path plus the base URL and
        /// endpoint segments, then resolves it against the absolute URI. A rooted combined path
        /// therefore replaces the authority's path instead of being appended. Every failure,
        /// including the specific exceptions thrown inside the try, comes out wrapped once more as
        /// a configuration fetch failure.
        /// </summary>
        protected OpenIdConfiguration GetIdentityServiceConfiguration ( String identityServiceHostname ) {
            try {
                Uri uriAuthority;
                // A null or relative service URL, for example when the handshake lacks the URL
                // property, fails here.
                if (!Uri.TryCreate ( identityServiceHostname, UriKind.Absolute, out uriAuthority ))
                    throw new BridaNia.Communication.Identity.Exceptions.IdentityServiceException ( OperationFailType.FailedToFetchIdentityServiceConfiguration, StringResources.GetString ( 32872 ) + identityServiceHostname + StringResources.GetString ( 32882 ) );
                String fullPath = Path.Combine ( uriAuthority.AbsolutePath, IdentityServiceBaseUrl, IdentityServiceConfigurationEndpoint );
                if (!Uri.TryCreate ( new Uri ( uriAuthority.AbsoluteUri ), fullPath, out Uri requestUri ))
                    throw new BridaNia.Communication.Identity.Exceptions.IdentityServiceException ( OperationFailType.FailedToFetchIdentityServiceConfiguration, StringResources.GetString ( 32872 ) + fullPath + StringResources.GetString ( 32882 ) );

                OpenIdConfiguration openIdConfig = PerformGetOpenIdConfiguration ( requestUri.AbsoluteUri );
                if (openIdConfig == null)
                    throw new BridaNia.Communication.Identity.Exceptions.IdentityServiceException ( OperationFailType.FailedToFetchIdentityServiceConfiguration, StringResources.GetString ( 32920 ) );

                return openIdConfig;
            }
            catch ( Exception e ) {
                throw new BridaNia.Communication.Identity.Exceptions.IdentityServiceException ( OperationFailType.FailedToFetchIdentityServiceConfiguration, e );
            }
        }

        /// <summary>
        /// The first three calls are served from the cached handshake properties, so only one
        /// handshake request is made per host. GetIdentityServiceScopes must run here, because it
        /// refreshes RequiredScopeSupport before callers check scopes against the returned OpenID
        /// configuration.
        /// </summary>
        public IdentityServiceConfiguration GetIdentityServiceConfigurationForEnvironment ( HostInfo hostInfo ) {
            String clientId = GetIdentityServiceClientIdForEnvironment ( hostInfo );
            String[] usernameClaims = GetIdentityServiceUsernameClaimsForEnvironment ( hostInfo );
            GetIdentityServiceScopes ( hostInfo );
            return new IdentityServiceConfiguration ( clientId, usernameClaims, GetIdentityServiceConfiguration ( GetIdentityServiceUrlForEnvironment ( hostInfo ) ) );
        }

        /// <summary>
        /// Virtual so derived classes in the same assembly can replace the HTTP fetch of the
        /// configuration document.
        /// </summary>
        private protected virtual OpenIdConfiguration PerformGetOpenIdConfiguration ( String uri ) {
            return Service.Get<OpenIdConfiguration> ( new HttpRequestParameters ( uri, null, null, RequestTimeout ) );
        }

        /// <summary>
        /// The scheme is always HTTPS, whatever the host name.
        /// </summary>
        protected String GetUriForUnauthenticatedOperation ( String hostname, String baseUrl, String resource, params String[] parameters ) {
            return BridaNia.Communication.Identity.RESTUtils.Utils.BuildUrl ( Uri.UriSchemeHttps, hostname, baseUrl, resource, parameters );
        }

        protected void ValidateCommonMandatoryParameters ( HostInfo hostInfo ) {
            hostInfo.HostName.MustBeSet ( StringResources.GetString ( 33001 ) );
        }

        protected AbstractIdentityServiceAPIRestClient ( IRestService service, TimeSpan timeout ) {
            this.timeout = timeout;
            this.service = service;
        }

        protected TimeSpan RequestTimeout { get { return timeout; } }
        protected IRestService Service { get { return service; } }
    }
}
namespace BridaNia.Communication.Identity {
    using BridaNia.Communication.Identity.DTOs;
    using BridaNia.RuntimeCommon;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class Extensions {
        /// <summary>
        /// Leaves the HostInfo untouched when properties is null, after logging every key and value
        /// at debug level.
        /// </summary>
        public static void FillInfoFromProperties ( this HostInfo hostInfo, IDictionary<String, String> properties ) {
            OSTrace.Debug ( StringResources.GetString ( 33622 ), StringResources.GetString ( 33655 ) + (properties == null ? "" : String.Concat ( properties.Select ( o => String.Format ( StringResources.GetString ( 33438 ), o.Key, o.Value ) ) )) + StringResources.GetString ( 33653 ) );
            if (properties == null)
                return;

            if (properties.TryGetValue ( StringResources.GetString ( 33651 ), out String versionInfo )) {
                try {
                    // Only the text before the first space is parsed, so "11.2.3 build" becomes
                    // "11.2.3". The pos > 0 test leaves a string with a leading space whole, and
                    // that string then fails to parse.
                    int pos = versionInfo.IndexOf ( ' ' );
                    if (pos > 0)
                        versionInfo = versionInfo.Substring ( 0, pos );
                    hostInfo.Version = new System.Version ( versionInfo );
                }
                catch ( Exception e ) {
                    OSTrace.Info ( StringResources.GetString ( 33666 ), e );
                    // A version string that cannot be parsed becomes 0.0, which stays below the
                    // secure-algorithm threshold.
                    hostInfo.Version = new System.Version ();
                }
            }
            if (hostInfo.Version >= VersionedValueCodec.SecureAlgorithmMinVersion)
                hostInfo.ForceSecureAlgorithmsInAuthentication = true;

            if (properties.TryGetValue ( StringResources.GetString ( 33707 ), out string minimumPf )) {
                try {
                    //Validating min pf version
                    int pos = minimumPf.IndexOf ( ' ' );
                    if (pos > 0)
                        minimumPf = minimumPf.Substring ( 0, pos );
                    hostInfo.LowestPlatformFactoryVersion = new System.Version ( minimumPf );
                }
                catch ( Exception e ) {
                    OSTrace.Info ( StringResources.GetString ( 33742 ), e );
                    hostInfo.LowestPlatformFactoryVersion = new System.Version ();
                }
            }

            // Both properties must be present. This check runs after the version check so it can
            // clear the flag again. It clears it only when the decrypted value starts with the
            // given value, compared ordinally, and the rest equals "False" ignoring case, for
            // example prefix "P" with the decrypted value "Pfalse".
            if (properties.TryGetValue ( StringResources.GetString ( 33786 ), out string minimumStudio ) && properties.TryGetValue ( StringResources.GetString ( 33301 ), out string cache )) {
                try {
                    String cacheUnencrypted = EncryptionHelper.Decrypt ( cache );
                    if (minimumStudio != null && cacheUnencrypted.StartsWith ( minimumStudio, StringComparison.Ordinal ) && StringUtils.EqualsIgnoreCase ( cacheUnencrypted.Substring ( minimumStudio.Length ), bool.FalseString ))
                        hostInfo.ForceSecureAlgorithmsInAuthentication = false;
                }
                catch ( Exception e ) {
                    // A decryption failure is logged and the flag keeps whatever the version check
                    // set.
                    OSTrace.Error ( StringResources.GetString ( 33343 ), e );
                }
            }

            OSTrace.Debug ( StringResources.GetString ( 33358 ), hostInfo.Version, hostInfo.ForceSecureAlgorithmsInAuthentication );
        }
    }
}
namespace ServiceStudio.ServerCommunications {
}

internal sealed class VersionedValueCodec {
    private const System.String VERSION_ALGORITHM_SEPARATOR = "#";
    internal static readonly System.Version EmptyVersion = new System.Version ();
    internal static readonly System.Version SecureAlgorithmMinVersion = new System.Version ( 9, 0, 0, 52 );

    /// <summary>
    /// Uses the MD5-based helper with the settings literal when ForceSecureAlgorithm is true.
    /// Otherwise it uses the prefixed AES form that TryUnwrapVersioned recognises.
    /// </summary>
    public static System.String EncodeForVersion ( System.String valueToEncrypt, System.Version version ) {
        System.Boolean forceSecureAlgorithm = ForceSecureAlgorithm ( version );
        System.String result;
        if (forceSecureAlgorithm) {
            result = BridaNia.RuntimeCommon.Cryptography.Insecure.MD5PasswordHelper.HexDeriveUsingUTF16 ( valueToEncrypt, SettingsLiterals.GetLiteralC () );
            BridaNia.RuntimeCommon.OSTrace.Debug ( StringResources.GetString ( 33008 ) );
        }
        else {
            result = StringResources.GetString ( 33567 ) + EncryptionHelper.ApplyAlgorithm ( valueToEncrypt, BridaNia.RuntimeCommon.Cryptography.VersionedAlgorithms.SingletonVersionedCryptographyAlgorithm<EncryptionHelper.AesAlgorithm>.Instance );
        }
        return result;
    }

    /// <summary>
    /// Recognises a value only by its resource prefix followed by the algorithm-id separator. Just
    /// the prefix is stripped, so the separator is still present in what reaches Decrypt. On a
    /// missing prefix, a null input or a decryption error, it logs where relevant, returns false
    /// and outputs an empty string.
    /// </summary>
    public static System.Boolean TryUnwrapVersioned ( System.String encryptedStringIfPossible, out System.String decrypted ) {
        try {
            if (encryptedStringIfPossible.StartsWith ( StringResources.GetString ( 33565 ) + BridaNia.RuntimeCommon.Cryptography.VersionedAlgorithms.VersionedCryptographyAlgorithms<BridaNia.RuntimeCommon.Cryptography.VersionedAlgorithms.IVersionedEncryptAlgorithm>.DEFAULT_ALGORITHM_ID_SEPARATOR )) {
                System.String valueToUnprotect = encryptedStringIfPossible.Substring ( (StringResources.GetString ( 33565 )).Length );
                decrypted = EncryptionHelper.Decrypt ( valueToUnprotect );
                return true;
            }
        }
        catch ( System.Exception e ) {
            BridaNia.RuntimeCommon.OSTrace.Info ( StringResources.GetString ( 33563 ), e );
        }
        decrypted = System.String.Empty;
        return false;
    }

    private static System.Boolean ForceSecureAlgorithm ( System.Version version ) {
        if (version != null)
            if (version != EmptyVersion)
                if (version < SecureAlgorithmMinVersion)
                    return true;
        return false;
    }
}
