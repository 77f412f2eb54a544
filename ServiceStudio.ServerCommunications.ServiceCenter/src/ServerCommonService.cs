/*
 * Provides the server-wide operations that other services share: certificate trust, fetching the
 * server's model features, apply-settings calls, building page URIs, pinging modules and
 * discovering the platform. FetchServerModelFeatures stores its result in ServerModelFeaturesInfo,
 * and GetPageUri then reads it to decide whether to look up an application URL. PingESpace builds
 * its ping addresses through GetPageUri and reads them through PingUri, which may whitelist the
 * address when untrusted certificates are allowed. Remote calls go through ServerCommunications
 * with the current LoginInfo, and several are wrapped in SafeDo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.Communication;
using BridaNia.Communication.ServiceCenter;
using BridaNia.Communication.Identity;
using BridaNia.Communication.WebServices;
using BridaNia.FrameworkExtensions;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.ModelFeatures;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using ServiceStudio.Telemetry.Data;
using Settings = ServiceStudio.UserSettings.Settings;
using TrustWhitelistCertificatePolicy = BridaNia.Communication.TrustWhitelistCertificatePolicy;
using BridaNia.Communication.Identity.Login;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    /// <summary>
    /// Call auto-generated Service Center services to get common server services.
    /// </summary>
    public class ServerCommonService : ServiceCenterService, IServerCommonService
    {
        /// <summary>
        /// Filled by FetchServerModelFeatures and read by GetPageUri to decide whether application
        /// URLs can be used.
        /// </summary>
        public ServerModelFeaturesInfo ServerModelFeaturesInfo { get; set; }

        public ServerCommonService(IServiceCenterCommunications serverCommunications) : base(serverCommunications)
        {
        }

        /// <summary>
        /// Asks the user (through the UI) for connection trust. This affects all future connections with platform server
        /// </summary>
        /// <returns>True if trust has been accepted, false otherwise</returns>
        public bool AskUserForConnectionTrustAndFollowUp()
        {
            // HostInfo may be null, which leaves hostName null for the whitelist check and for the
            // message.
            string hostName = LoginInfo.HostInfo?.HostName;

            // A host already on the whitelist is trusted without asking the user again, but the
            // API is still set to accept untrusted certificates.
            if (TrustWhitelistCertificatePolicy.HasAddress(hostName))
            {
                ServerCommunications.ServiceCenterApi.AllowUntrustedCertificates = true;
                return true;
            }

            var insecureConnectionMessage = new CommunicationExceptionWithMessageId(ServerCommunicationsMessageId.InsecureConnection, hostName)
                .ToMessageDefinition(new HostInfo { HostName = hostName });
            // The user's answer to the platform server message decides trust; declining leaves the
            // whitelist and the API setting unchanged.
            bool isTrusted = ServerCommunications.ShowPlatformServerMessage(insecureConnectionMessage);
            if (!isTrusted)
                return false;

            // Once the host is whitelisted, later calls for the same host take the early return
            // above.
            TrustWhitelistCertificatePolicy.AddAddress(hostName);
            ServerCommunications.ServiceCenterApi.AllowUntrustedCertificates = true;
            return true;
        }

        public void FetchServerModelFeatures()
        {
            // The feature request is made only when the server properties hold the exact string
            // "True" under this key; a missing key yields the default and counts as unsupported.
            var supportsServerModelFeaturesRequest = CollectionsExtensions.GetValueOrDefault(ServerCommunications.ServerProperties, "SupportsEnvironmentFeaturesAPI") == "True";

            if (supportsServerModelFeaturesRequest)
            {
                var modelFeatures = ServerCommunications.ServiceCenterRest.GetServerModelFeatures(LoginInfo, ServerCommunications.Protocol);
                // A null reply falls back to an empty feature set, so ServerModelFeaturesInfo is
                // not null after this method.
                ServerModelFeaturesInfo = modelFeatures ?? new ServerModelFeaturesInfo();
            } else
            {
                ServerModelFeaturesInfo = new ServerModelFeaturesInfo();
            }

            var eventName = "ServerModelFeatureInfo";
            // Telemetry records both whether the API was supported and the feature set that ended
            // up stored.
            var data = new TelemetryParameters
            {
                { "SupportsServerModelFeaturesAPI", supportsServerModelFeaturesRequest },
                { "ServerModelFeaturesInfo", ServerModelFeaturesInfo }
            };
            SSTelemetry.SystemEvent.Generic(eventName, null, null, null, data, false);
        }

        public ApplySettingsStatusServerResponse GetApplySettingsStatus(int operationId)
        {
            return ServerCommunications.SafeDo(() => ServerCommunications.ServiceCenterRest.GetApplySettingsStatus(LoginInfo, ServerCommunications.Protocol, operationId));
        }

        public StartApplySettingsServerResponse StartApplySettings(string applicationKey)
        {
            return ServerCommunications.SafeDo(() => ServerCommunications.ServiceCenterRest.StartApplySettings(LoginInfo, ServerCommunications.Protocol, applicationKey));
        }

        /// <summary>
        /// Gets the URL of the app with the provided key (<see cref="ModelFeatures.ModelFeatures.ALD"/>).
        /// Returns an empty string when no key is given.
        /// </summary>
        public string GetApplicationUrl(ObjectKey appKey, CancellationToken cancellationToken)
        {
            if (appKey != null)
            {
                return ServerCommunications.ServerApiService.GetApplicationUrl(LoginInfo, appKey, cancellationToken);
            }
            return string.Empty;
        }

        public Uri GetPageUri(string eSpaceName, bool inPTA, string page, bool forceRefresh, string extraParam, ObjectKey applicationKey = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            string path;
            string appUrl = null;
            // An application URL is looked up only when the ALD feature can be used on both the
            // server and this client; otherwise appUrl stays null and one of the other path forms
            // is used.
            if (ModelFeatures.ModelFeatures.CanBeUsedInServerAndServiceStudio(ModelFeatures.ModelFeatures.ALD, ServerModelFeaturesInfo))
            {
                appUrl = GetApplicationUrl(applicationKey, cancellationToken);
            }
            // Example: appUrl "sales" and eSpaceName "Orders" give "/sales/Orders", with page and
            // inPTA ignored in this branch. Without an app URL, inPTA gives
            // "/Orders/<PersonalAreaName>/page" and otherwise "/Orders/page".
            if (!appUrl.IsNullOrEmpty())
            {
                path = "/" + appUrl + "/"+ eSpaceName;
            }
            else if (inPTA)
            {
                path = $"/{eSpaceName}/{ServerCommunications.PersonalAreaName}/{page}";
            }
            else
            {
                path = "/" + eSpaceName + "/" + page;
            }

            // The current tick count gives the URI a query value that changes from call to call.
            if (forceRefresh)
            {
                path = path + "?_ts=" + System.DateTime.Now.Ticks;
            }

            // The extra parameter joins with "&" when the timestamp has already opened the query
            // and with "?" otherwise, for example "/Orders/page?_ts=123&x=1".
            if (!StringUtils.IsEmpty(extraParam))
            {
                if (forceRefresh)
                    path = path + "&" + extraParam;
                else
                    path = path + "?" + extraParam;
            }

            var baseHostUri = ServerCommunications.BaseHostUri;
            try
            {
                return new Uri(baseHostUri.AbsoluteUri.TrimEnd('/') + path);
            }
            catch (UriFormatException e)
            {
                // The rethrown exception names both the base URI and the path so the failing
                // combination is visible.
                throw new UriFormatException("Error creating URI with BaseHostUri='" + baseHostUri.OriginalString + "' and uri='" + path + "' \n" + e.Message);
            }
        }

        public bool PingESpace(string eSpaceName, PingESpaceMode mode)
        {
            return ServerCommunications.SafeDo(() =>
            {
                // With Both, the public area is pinged first, and a failure there returns false
                // without pinging the personal test area.
                if (mode == PingESpaceMode.Both || mode == PingESpaceMode.OnlyPublicArea)
                {
                    if (!PingUri(GetPageUri(eSpaceName, false, "_ping.aspx", false, null)))
                        return false; // don't check Test URL
                }
                if (mode == PingESpaceMode.Both || mode == PingESpaceMode.OnlyPTA)
                {
                    if (!PingUri(GetPageUri(eSpaceName, true, "_ping.aspx", false, null)))
                        return false;
                }

                return true;
            });
        }

        private bool PingUri(Uri uri)
        {
            string response;
            try
            {
                // When untrusted certificates are allowed, the HTTPS ping address, shortened by
                // the length of its query part, is added to the whitelist before the read below.
                if (uri.Scheme == Uri.UriSchemeHttps && ServerCommunications.ServiceCenterApi.AllowUntrustedCertificates)
                {
                    TrustWhitelistCertificatePolicy.AddAddress(uri.AbsoluteUri.RightCut(uri.Query.Length));
                }

                response = CommunicationUtils.ReadData(uri, Settings.Instance.ServerCommunicationShortTimeoutInSeconds);
            }
            catch (Exception e)
            {
                // Any failure of the read is wrapped in PingFailedException together with the URI,
                // and that exception reaches the SafeDo wrapper in PingESpace.
                throw new PingFailedException(uri, e);
            }

            return IsValidPingResponse(response);
        }

        private static bool IsValidPingResponse(string response)
        {
            // A ping counts as valid only if the response is not empty and contains one of the
            // known valid responses, compared without regard to case.
            return !response.IsEmpty() && ServerProcessOrchestrationConstants.ValidPingResponses.Any(validResponse => response.ContainsIgnoreCase(validResponse));
        }


        public string GetEnvironmentLifetimeURL(string resources)
        {
            // Returns null when the server API returns no environment.
            return ServerCommunications.ServerApiService.GetEnvironment(LoginInfo, resources)?.LifetimeUrl;
        }

        public void DiscoverPlatform(out bool supportsHttps, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Probes the ServiceCenter/ServiceStudio.asmx endpoint on the logged-in host;
            // WebServicesUtils.DiscoverPlatform sets supportsHttps.
            WebServicesUtils.DiscoverPlatform(ServerCommunications.DefaultBehaviours, "{0}://{1}/ServiceCenter/ServiceStudio.asmx", ServerCommunications.LoginInfo.HostInfo, out supportsHttps, true, false, cancellationToken);
        }
    }
}
