using BridaNia.Communication.WebServices;

namespace BridaNia.Communication.ServiceCenter
{
    /// <summary>
    /// Where the ServiceCenter service lives on a platform server: the address template that platform discovery
    /// probes ({0} the scheme, {1} the host) and that the ServiceCenter client connects to.
    /// </summary>
    public static class ServiceCenterBase
    {
        public const string SC_WEB_SERVICE_NAME = WebServicesConstants.DefaultServiceCenterAddressTemplate;
    }
}
