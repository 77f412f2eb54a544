using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace BridaNia.HubEdition.OSPTool
{
    /// <summary>
    /// Name resolution, behind an interface so that address checks can be tried without a network.
    /// </summary>
    public interface IDnsProvider
    {
        IPAddress[] GetHostAddresses(string hostName);
    }

    public class DnsProvider : IDnsProvider
    {
        public IPAddress[] GetHostAddresses(string hostName)
        {
            return Dns.GetHostAddresses(hostName);
        }
    }

    public interface IIPUtils
    {
        /// <summary>
        /// True when the host is this machine: a loopback address or one of its own interfaces.
        /// </summary>
        bool IsLocalAddress(string hostName);
    }

    public class IPUtils : IIPUtils
    {
        private readonly IDnsProvider dnsProvider;

        public IPUtils(IDnsProvider dnsProvider)
        {
            this.dnsProvider = dnsProvider;
        }

        public bool IsLocalAddress(string hostName)
        {
            try
            {
                IPAddress[] addresses = dnsProvider.GetHostAddresses(hostName.Trim('[', ']'));
                var own = NetworkInterface.GetAllNetworkInterfaces()
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(u => u.Address).ToList();
                return addresses.Any(a => IPAddress.IsLoopback(a) || own.Contains(a));
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
