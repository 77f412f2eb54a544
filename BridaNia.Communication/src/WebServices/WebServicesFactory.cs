/*
 * Builds Service Center and platform web service clients. Each one first runs platform discovery
 * against the host, which reports through its out parameter whether HTTPS is to be used. That flag
 * is then passed to the client constructor, so the client's service URI uses the discovered
 * scheme. Discovery runs again on each factory call.
 */
using BridaNia.Communication.Identity;
using BridaNia.Communication.BridaNiaPlatform;
using BridaNia.Communication.ServiceCenter;

namespace BridaNia.Communication.WebServices
{
    public static class WebServicesFactory
    {
        /// <summary>
        /// The untrusted-certificate setting is passed only to the client, not to discovery.
        /// </summary>
        public static IServiceCenter CreateServiceCenterWebService(HostInfo hostInfo,
                                                                   ServerCommunicationsDefaultBehaviours defaults,
                                                                   bool allowUntrustedCertificates = false,
                                                                   bool permissionToDowngradeToHTTP = false,
                                                                   bool isUnattended = false)
        {
            // Discovery decides useHttps and may fall back to HTTP only when
            // permissionToDowngradeToHTTP is true.
            WebServicesUtils.DiscoverPlatform(defaults, ServiceCenterBase.SC_WEB_SERVICE_NAME, hostInfo, out bool useHttps, permissionToDowngradeToHTTP, isUnattended);

            return new BridaNia.Communication.ServiceCenter.ServiceCenter(defaults, hostInfo, useHttps, allowUntrustedCertificates);
        }

        /// <summary>
        /// Unlike the Service Center factory, callers here cannot choose downgrade, unattended mode
        /// or untrusted-certificate handling.
        /// </summary>
        public static IBridaNiaPlatform CreateBridaNiaPlatformWebService(HostInfo hostInfo,
                                                                             ServerCommunicationsDefaultBehaviours defaults)
        {
            // The platform service always allows the HTTP downgrade and runs as attended.
            WebServicesUtils.DiscoverPlatform(defaults, BridaNiaPlatformClient.OSP_WEB_SERVICE_NAME, hostInfo, out bool useHttps, true, false);

            return new BridaNiaPlatformClient(defaults, hostInfo, useHttps);
        }
    }
}
