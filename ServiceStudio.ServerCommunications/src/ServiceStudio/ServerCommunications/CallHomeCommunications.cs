using BridaNia.RuntimeCommon;
using System;
using System.ServiceModel;
using BridaNia.Communication.WebServices;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.Common;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.ServerCommunications.Versioning;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using static ServiceStudio.CrashAPI.CrashesApi;
using static BridaNia.RuntimeCommon.StringUtils;
using static BridaNia.RuntimeCommon.CollectionsExtensions;
using CommonVersioning = ServiceStudio.Common.Versioning;

namespace ServiceStudio.ServerCommunications
{
    /// <summary>
    /// Utility class to build the URLs that refer to features and
    /// documentation on the vendor's website, based on the website
    /// environment configured in the settings.
    /// </summary>
    public static class CallHomeCommunications
    {
        private const string omCom = ".devplatform.example";
        private const string wwwBridaniaCom = "www.devplatform.example";
        public static readonly string BridaNiaStartPageUrl;
        private static string? bridaNiaBaseUrl;
        public static readonly string CommunityResourceUrlPrefix;
        public static readonly string StandardFreeTrialUrl;
        public static readonly string BridaNiaPortalUrl;

        static CallHomeCommunications()
        {
            // These four URLs are built once, when the type is first used. The first read of
            // BridaNiaBaseUrl caches the domain, so a later change to the website setting does not
            // reach them.
            BridaNiaStartPageUrl = BridaNiaBaseUrl + StringResolver.GetString(6729);
            CommunityResourceUrlPrefix = BridaNiaBaseUrl + StringResolver.GetString(6724);
            StandardFreeTrialUrl = BridaNiaBaseUrl + StringResolver.GetString(6751);
            BridaNiaPortalUrl = BridaNiaBaseUrl + StringResolver.GetString(6758);
        }

        // Uses the host of the configured website setting, or the www variant when there is none.
        private static string getDomain()
        {
            // The domain is resolved once and cached for the life of the process. Every later call
            // returns the cached value, even if Settings.Instance.BridaNiaUrl changes.
            if (bridaNiaBaseUrl.IsNullOrEmpty())
            {
                string url = Settings.Instance.BridaNiaUrl;
                if (!url.IsNullOrEmpty())
                {
                    // UriBuilder also accepts a bare host such as "a.example" and keeps only the
                    // host part. Any scheme, port, path or trailing slash in the setting is
                    // dropped.
                    url = new UriBuilder(url).Host;
                }

                // An empty setting, or one whose host comes out empty, falls back to the www
                // domain. The cached value is therefore never empty after this block.
                if (url.IsNullOrEmpty()) // In case there's nothing on the IDE, use the www variant
                    url = wwwBridaniaCom;
                else
                    url = url.TrimEnd('/');

                bridaNiaBaseUrl = url;
            }
            
            return bridaNiaBaseUrl;
        }

        /// <summary>
        /// Gets the base URL of the website environment.
        /// </summary>
        public static string BridaNiaBaseUrl => $"https://{getDomain()}/";

        // Without any starting protocol. Used to exclude from cookies being sent
        public static string BridaNiaDomain => StringResolver.GetString(6984);

        /// <summary>
        /// Gets the base URL of the public API.
        /// </summary>
        public static string BridaNiaAPIBaseUrl => "https://api.bridania.com/v1/";

        /// <summary>
        /// Appends information about the platform (name, version) to an URL, for contextualizing purposes.
        /// </summary>
        /// <param name="url">The original URL.</param>
        /// <param name="version">The particular version to use, if necessary. (the default, when null or empty, is to use the running version)</param>
        /// <returns>The URL with platform information appended.</returns>
        public static string AppendPlatformInfoToUrl(string url, string version = null)
        {
            #region Generic URL info
            // A null or empty version falls back to the running IDE version.
            if (version.IsNullOrEmpty())
            {
                version = CommonVersioning.Version.VersionString();
            }
            // The separator depends on whether the URL already contains the resource 7012 marker.
            // Only one of the two resource separators is inserted before the version parameter.
            url = url + (url.Contains(StringResolver.GetString(7012)) ? StringResolver.GetString(7034) : StringResolver.GetString(7012))
                  + StringResolver.GetString(7032) + version;
            // The session parameters always start with "?", whatever the URL built so far
            // contains.
            url = AppendPlatformSessionInfoToUrl(url);

            // The activation code is appended only when it differs from resource 7031, and it is
            // escaped so that reserved characters cannot split the query.
            url += EnvironmentInfo.LastActivationCode != StringResolver.GetString(7031)
                ? StringResolver.GetString(6935) + Uri.EscapeDataString(EnvironmentInfo.LastActivationCode)
                : string.Empty;
            #endregion
            return url;
        }

        /// <summary>
        /// Generates the session URL information string based on the platform values.
        /// </summary>
        /// <remarks>The service studioId is required since we are going to the client for the platform too.</remarks>
        /// <param name="url">The specified URL.</param>
        public static string AppendPlatformSessionInfoToUrl(string url)
        {
            // The installer id is escaped, but the session id is not. When the telemetry provider
            // or its context is missing, Adv_SessionId is sent with an empty value.
            return $"{url}?{TelemetryExtensions.ServiceStudioId}={GetServiceStudioId()}&" +
                   $"{SSEnvironment.InstallationId}={Uri.EscapeDataString(BridaNiaInstallation.InstallerId)}&" +
                   $"Adv_SessionId={SSTelemetry.Instance.TelemetryProvider?.GetServiceStudioContext()?.SessionId}";
        }

        /// <summary>
        /// Generates the registration URL information string based on the installerId and version values.
        /// </summary>
        /// <param name="url">The specified URL.</param>
        public static string AppendInstallerIdRegistrationInfoToUrl(string url)
        {
            return $"{url}?{SSEnvironment.InstallationId}={Uri.EscapeDataString(BridaNiaInstallation.InstallerId)}" +
                   $"&Adv_PlatformVersion={CommonVersioning.Version.ToString(4)}";
        }

        /// <summary>
        /// Gets the ServiceStudioId information string.
        /// </summary>
        /// <returns>ServiceStudioId or the all-zero identifier if the desired information is not found or can't be fetch</returns>
        public static string GetServiceStudioId()
        {
            // Any missing link in the chain (provider, context or id) yields null, which leads to
            // the all-zero fallback below.
            var serviceStudioID = SSTelemetry.Instance.TelemetryProvider?.GetServiceStudioContext()?.ServiceStudioId ??
                                  null;

            return !string.IsNullOrEmpty(serviceStudioID) ? serviceStudioID : "00000000-0000-0000-0000-000000000000";
        }
        #region New Version Checks

        /// <summary>
        /// Returns (null, null) when no newer version is reported or when the call fails; hadErrors
        /// tells the two apart. Exceptions never escape this method: every failure is logged and
        /// turned into hadErrors = true.
        /// </summary>
        public static (Version?, Uri?) CheckForNewerVersion(string baseUrl, out bool hadErrors)
        {
            var hadErrors1 = false;
            Version? result = null;
            Uri? resultURL = null;
            try
            {
                using (var client = CreateClient(baseUrl))
                {
                    // A short timeout is used so that a slow or unreachable update service does
                    // not hold up the caller for long.
                    client.SetTimeoutInSeconds(Settings.Instance.ServerCommunicationShortTimeoutInSeconds,
                        Settings.Instance.ServerCommunicationShortTimeoutInSeconds);

                    // .Result blocks the calling thread. A fault in the task surfaces here as an
                    // AggregateException and is handled by the catch below.
                    CheckForNewerVersionResponse response = client.CheckForNewerVersionAsync(
                        CommonVersioning.Version.Major + ".00", // majorVersion
                        SystemInformation.GetIDEVersion(), // ideVersion
                        BridaNia.MetaModel.LastUpgradeVersion.Value.ToString(), // lastUpgradeVersion (e.g. 7.9.15064.0)
                        "SERVICESTUDIO", // IDE2
                        BridaNiaInstallation.InstallerId, // registeredUUID (e.g. 01dc3b3f-c7cd-409a-98c0-dad784248d3d)
                        "5444", // platformVersion
                        null,// baseUrl
                        null,// newVersion
                        null // newVersionURL
                    ).Result;

                    string urlPath = response.Body.NewVersionURL;
                    string newVersion = response.Body.NewVersion;
                    // An empty NewVersion means that no newer release exists. In that case
                    // hadErrors stays false and both results stay null.
                    if (!StringUtils.IsEmpty(newVersion))
                    {
                        // new Version throws on a malformed string, which is reported through
                        // hadErrors. If only the Uri constructor fails, the version is still
                        // returned with a null URL and hadErrors set to true.
                        result = new Version(newVersion);
                        // urlPath is appended directly after the base URL, which already ends with
                        // "/".
                        resultURL = new Uri(AppendPlatformInfoToUrl(CallHomeCommunications.BridaNiaBaseUrl + urlPath));
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged, not rethrown, so the update check can never break its
                // caller.
                Providers.Instance.GetGeneralLogger().LogException(ex);
                hadErrors1 = true;
            }

            hadErrors = hadErrors1;
            return (result, resultURL);
        }
        #endregion

        /// <summary>
        /// Creates the web service client for the Versioning web service
        /// </summary>
        /// <returns>The web service client to use for communication.</returns>
        public static VersioningSoapClient CreateClient(string baseUrl)
        {
            // All quotas are raised to Int32.MaxValue so that large responses are not rejected by
            // the default WCF limits.
            BasicHttpBinding binding = new BasicHttpBinding {
                Name = "VersionSoapBinding",
                MaxBufferPoolSize = Int32.MaxValue,
                MaxBufferSize = Int32.MaxValue,
                MaxReceivedMessageSize = Int32.MaxValue,
                ReaderQuotas = { MaxArrayLength = Int32.MaxValue, MaxStringContentLength = Int32.MaxValue },
                Security = { Mode = BasicHttpSecurityMode.Transport }
            };

            // baseUrl must end with "/", because the service path is concatenated onto it
            // directly.
            EndpointAddress endpoint = new EndpointAddress(baseUrl + "Versioning/Versioning.asmx");

            VersioningSoapClient client = new VersioningSoapClient(binding, endpoint);
            return client;
        }
    }
}
