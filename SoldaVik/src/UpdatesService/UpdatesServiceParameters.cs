/*
 * Immutable set of values for one updates-service call. Values are turned into strings once in the
 * constructor: the channel is lower-cased, versions use Version.ToString and the platform uses its
 * description. RequestHandler can then paste them into query parameters and headers unchanged.
 */
namespace SoldaVik.UpdatesService
{
    internal class UpdatesServiceParameters
    {
        public string Id { get; }
        public string Name { get; }
        public string Channel { get; }
        public string Version{ get; }
        public string Luv { get; }
        public string Platform { get; }
        public string RootId { get; }
        public string CorrelationId { get; }

        public string EndpointBase { get; }
        public string EndpointVersion { get; }
        public string EndpointName { get; }

        public bool UseProxyAuthentication { get; }
        public string ProxyUsername { get; }
        public string ProxyPassword { get; }

        public UpdatesServiceParameters(
            string id,
            string name,
            string channel,
            System.Version version,
            System.Version luv,
            Platform platform,
            string rootId,
            string correlationId,
            string endpointBase,
            string endpointVersion,
            string endpointName,
            bool useProxyAuthentication,
            string proxyUsername,
            string proxyPassword)
        {
            Id = id;
            Name = name;
            // For example, "Beta" becomes "beta", so the releaseline parameter does not depend on
            // the caller's casing. A null channel throws here.
            Channel = channel.ToLower();
            // A null version or luv throws here as well, so both must be set before construction.
            Version = version.ToString();
            Luv = luv.ToString();
            Platform = platform.GetDescription();
            RootId = rootId;
            CorrelationId = correlationId;
            
            EndpointBase = endpointBase;
            EndpointVersion = endpointVersion;
            EndpointName = endpointName;

            UseProxyAuthentication = useProxyAuthentication;
            ProxyPassword = proxyPassword;
            ProxyUsername = proxyUsername;
        }
    }
}
