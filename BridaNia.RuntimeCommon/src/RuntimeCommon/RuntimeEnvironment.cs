using System.Net;
using System.Net.Sockets;

namespace BridaNia.RuntimeCommon {

    public static class RuntimeEnvironment {

        /// <summary>
        /// The host as it can stand in a URL: a bare IPv6 address gets square brackets; names,
        /// IPv4 addresses and bracketed addresses are returned unchanged.
        /// </summary>
        public static string FixHostIPForIPV6(string host) {
            if (string.IsNullOrEmpty(host) || host.StartsWith("[")) {
                return host;
            }
            return IPAddress.TryParse(host, out IPAddress address) && address.AddressFamily == AddressFamily.InterNetworkV6 ? "[" + host + "]" : host;
        }
    }
}
