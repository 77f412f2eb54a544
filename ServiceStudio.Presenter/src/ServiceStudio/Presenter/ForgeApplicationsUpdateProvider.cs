/*
 * Asks a remote marketplace service which installed applications have a newer published version,
 * and keeps the answer cached for an hour. GetUpdates, or GetUpdatesAsync running it on the task
 * runner, decides whether to reuse the cache or call GetUpdatesFromService. That method builds a
 * single request from the app keys and the current server's version and capabilities, posts it
 * with at most one retry, and keeps only the apps whose returned version parses as a larger
 * decimal. The cache fields are shared by both entry points and are cleared by InvalidateCache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter.Forge;
using ServiceStudio.Presenter.Forge.Json;
using ServiceStudio.Presenter.ForgeJSApi.Json;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using UnauthorizedException = BridaNia.Communication.Rest.UnauthorizedException;
using ForbiddenException = BridaNia.Communication.Rest.ForbiddenException;

namespace ServiceStudio.Presenter
{
    public class ForgeApplicationsUpdateProvider : IForgeApplicationsUpdateProvider
    {
        /// <summary>
        /// Shape of each element in the service's JSON response; the version arrives as text and is
        /// parsed only when compared.
        /// </summary>
        [Serializable]
        [DoNotObfuscate]
        // Disable BSG045  - Justification: Json deserialization.
        internal class ForgeAppUpdateInfoFromService
        {
            [JsonProperty("app_key")]
            public string Key { get; set; }

            [JsonProperty("forge_version")]
            public string ForgeVersion { get; set; }
        }

        /// <summary>
        /// Serves both as input, holding the installed version, and as output, holding the newer
        /// version the service reported.
        /// </summary>
        public class ForgeAppUpdateInfo
        {
            public ObjectKey Key { get; set; }

            public decimal ForgeVersion { get; set; }

            public ForgeAppUpdateInfo(ObjectKey key, decimal version)
            {
                this.Key = key;
                this.ForgeVersion = version;
            }
        }

        /// <summary>
        /// Counts failed posts, not retries: a first failure sets tries to 1 and sleeps, and a
        /// second failure reaches 2 and gives up, so there are at most two posts.
        /// </summary>
        private const int MaxTries = 2;
        private static readonly TimeSpan MaxTimeBetweenConsecutiveCalls = new(0, 0, 5);
        private static readonly TimeSpan CacheValidityTime = TimeSpan.FromHours(1);
        /// <summary>
        /// Holds the result of the last query, not filtered by the apps passed in later; stays null
        /// until a query has run.
        /// </summary>
        private ForgeAppUpdateInfo[] cachedUpdates;
        private DateTime lastConsultationTime = DateTime.MinValue;
        /// <summary>
        /// Forces the next GetUpdates call to query again even when the cache is less than an hour
        /// old.
        /// </summary>
        private bool lastConsultationFailed = false;
        private readonly IRestService restService;

        private static string _lastKnownForgeBaseUrl;
        private const string _defaultForgeBaseUrl = "https://api.bridania.com/marketplace/v4";
        private const string _forgeUpdateInfoMethodName = "forge_update_info";

        /// <summary>
        /// The base address is resolved once and kept in a static field, so later changes to the
        /// ForgeApi app setting are not seen; without that setting the built-in default is used.
        /// </summary>
        private static string GetForgeBaseUrl()
        {
            if (string.IsNullOrEmpty(_lastKnownForgeBaseUrl))
            {
                var configValue             = System.Configuration.ConfigurationManager.AppSettings["ForgeApi"];
                string updatedForgeApiUrl = null;

                if (configValue != null)
                {
                    // Only scheme, host and path are kept, so a configured port or query is
                    // dropped from the address.
                    var uriBuilder = new UriBuilder(configValue);
                    updatedForgeApiUrl = uriBuilder.Scheme + Uri.SchemeDelimiter + uriBuilder.Host + uriBuilder.Path;
                }

                _lastKnownForgeBaseUrl = updatedForgeApiUrl ?? _defaultForgeBaseUrl;
            }

            return _lastKnownForgeBaseUrl;
        }
        
        /// <summary>
        /// The method name sits between the base path and a trailing slash.
        /// </summary>
        private static string UpdateInfoUrl => $"{GetForgeBaseUrl()}/{_forgeUpdateInfoMethodName}/";

        public ForgeApplicationsUpdateProvider(IRestService restService)
        {
            this.restService = restService;
        }

        [DoNotObfuscate]
        // Disable BSG045  - Justification: Event handling
        public void InvalidateCache()
        {
            // MinValue makes the elapsed time exceed CacheValidityTime, so the next call with apps
            // queries the service.
            this.lastConsultationTime = DateTime.MinValue;
            this.cachedUpdates = null;
        }

        /// <summary>
        /// With an empty app list it neither queries nor touches the failure flag and returns
        /// whatever is cached, which may be null. The out flag is true only when a query ran in
        /// this call and failed.
        /// </summary>
        [DoNotObfuscate]
        // Disable BSG045  - Justification: Event handling
        public IEnumerable<ForgeAppUpdateInfo> GetUpdates(ITopLevelPresenter? topLevelPresenter, IEnumerable<ForgeAppUpdateInfo> appsUpdateInfo, out bool communicationError)
        {
            communicationError = false;

            if (appsUpdateInfo.Any())
            {
                // Which apps are requested is not part of the cache check, so within the hour a
                // different app list still gets the earlier answer.
                bool mustQueryServer = (DateTime.UtcNow - this.lastConsultationTime) > CacheValidityTime || this.lastConsultationFailed;
                if (mustQueryServer)
                {
                    var updates = GetUpdatesFromService(topLevelPresenter, appsUpdateInfo, out communicationError);
                    this.cachedUpdates = updates.ToArray();
                    this.lastConsultationTime = DateTime.UtcNow;
                }
                // A cache hit leaves communicationError false, which also clears the failure flag.
                this.lastConsultationFailed = communicationError;
            }

            return this.cachedUpdates;
        }

        /// <summary>
        /// Shares the cache fields with GetUpdates, so concurrent calls both read and write the
        /// same state.
        /// </summary>
        public Task<(IEnumerable<ForgeAppUpdateInfo> Updates, bool CommunicationError)> GetUpdatesAsync(
            ITopLevelPresenter? topLevelPresenter,
            IEnumerable<ForgeAppUpdateInfo> appsUpdateInfo)
        {
            return TaskRunnerProvider.Instance.Run(() =>
            {
                bool communicationError;
                IEnumerable<ForgeAppUpdateInfo> updates = 
                    this.GetUpdates(topLevelPresenter, appsUpdateInfo, out communicationError);

                return (updates, communicationError);
            });
        }

        /// <summary>
        /// Returns an empty list, never null, when the request fails or the service returns
        /// nothing, and communicationError tells these cases apart.
        /// </summary>
        private IEnumerable<ForgeAppUpdateInfo> GetUpdatesFromService(ITopLevelPresenter? topLevelPresenter, IEnumerable<ForgeAppUpdateInfo> appsUpdateInfo, out bool communicationError)
        {

            int    tries = 0;
            IGeneralLogger logger = topLevelPresenter.GetGeneralLogger();

            // Get the app keys
            var appKeys = appsUpdateInfo.Select(x => x.Key.DatabaseValue()).ToList();

            var orchestrator = topLevelPresenter?.GetOwnerAggregatorWindow().ServerPagePresenter.PackageOrchestrator;
            var supportedCapabilities = orchestrator?.GetSupportedCapabilitiesLegacy();
            var supportedCapabilitiesInfo = orchestrator?.GetSupportedCapabilitiesFullInfo();
            var serverCommunications = topLevelPresenter?.ServerCommunicationsProvider;
            // An empty version is sent when not logged in or when the server reports no version.
            var serverVersion = serverCommunications?.IsLoggedIn == true
                ? serverCommunications.ServerApplicationsInfo?.Version ?? string.Empty
                : string.Empty;
            communicationError = false;

            var updateRequest = new ForgeUpdateInfoRequest
            {
                AppKeys = appKeys,
                PlatformServerVersion = serverVersion,
                SupportedCapabilities = supportedCapabilities,
                SupportedCapabilitiesInfo = supportedCapabilitiesInfo
            };

            var headers = new Dictionary<string, string>
            {
                { ForgeAPIAuthentication.ApiKeyHeader.Key, ForgeAPIAuthentication.ApiKeyHeader.Value },
                { HttpHeaderParameters.USER_AGENT, BridaNia.MetaModel.LastUpgradeVersion.Value.ToString() }
            };

            // Send http request
            List<ForgeAppUpdateInfoFromService> appsNewForgeVersions = null;
            // Leaves the loop on the first successful post, or after the last allowed failure with
            // communicationError set.
            while (true)
            {
                try
                {
                    try
                    {
                        var httpRequestParameters = new HttpRequestParameters(
                            UpdateInfoUrl,
                            updateRequest,
                            headers,
                            TimeSpan.FromSeconds(Settings.Instance.ServerCommunicationShortTimeoutInSeconds));
                        httpRequestParameters.AddAuthenticationHeader(ForgeAPIAuthentication.Username, ForgeAPIAuthentication.Password);
                        appsNewForgeVersions = restService.Post<List<ForgeAppUpdateInfoFromService>>(httpRequestParameters);

                        break; // Break on success
                    }
                    catch (Exception exception) when (exception.GetAllExceptions().Any(ex => ex is UnauthorizedException or ForbiddenException))
                    {
                        SSTelemetry.SystemEvent.Generic("ForgeApplicationUpdateProvider - UnauthorizedException/ForbiddenException", null, null, null, null);
                        // Setting tries to MaxTries before rethrowing makes the outer catch reach
                        // 3, so authorization failures are logged at once and never retried.
                        tries = MaxTries;
                        throw;
                    }
                }
                catch (Exception exception)
                {
                    tries++;
                    // Log only after the last try, and retry after 5 seconds if failed
                    if (tries >= MaxTries)
                    {
                        string telemetryEvent = "ForgeApplicationsUpdateProvider - UpdateFailed";
                        var paramsData = new TelemetryParameters();
                        paramsData.Add("exception_msg", exception.ToString());
                        SSTelemetry.SystemEvent.Generic(telemetryEvent, null, null, null, paramsData);

                        logger.LogException(exception);
                        communicationError = true;
                        break; // Break on failure after not so many tries
                    }

                    // Blocks the calling thread for five seconds before the second attempt.
                    System.Threading.Thread.Sleep(MaxTimeBetweenConsecutiveCalls);
                }
            }

            List<ForgeAppUpdateInfo> updates = new List<ForgeAppUpdateInfo>();

            // Check return
            if (appsNewForgeVersions != null)
            {
                // Apps missing from the response, with an empty or unparsable version, or not
                // newer are left out, so the result follows input order and holds only real
                // upgrades.
                foreach (var appToUpdate in appsUpdateInfo)
                {
                    ForgeAppUpdateInfoFromService appNewForgeVersion =
                        appsNewForgeVersions.FirstOrDefault(x => x.Key == appToUpdate.Key.DatabaseValue());

                    decimal newForgeVersion;
                    // Parsing uses the invariant culture: a reply of "2.5" for an app installed at
                    // 2.4 gives 2.5 > 2.4 and the app is added with 2.5, while "2.4" gives no
                    // entry.
                    if (appNewForgeVersion != null && !appNewForgeVersion.ForgeVersion.IsEmpty()
                        && decimal.TryParse(appNewForgeVersion.ForgeVersion, NumberStyles.Number, CultureInfo.InvariantCulture, out newForgeVersion)
                        && newForgeVersion > appToUpdate.ForgeVersion)
                    {
                        updates.Add(new ForgeAppUpdateInfo(appToUpdate.Key, newForgeVersion));
                    }
                }
            }
            return updates;
        }
    }
}
