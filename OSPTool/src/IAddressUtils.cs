/*
 * Contract for building a web-service URL from a host, checking a URL and discovering one from
 * scheme and host:port, with status and error text returned through out parameters.
 */
using BridaNia.Communication;
using System;
using System.Net;

namespace BridaNia.HubEdition.OSPTool
{
    public interface IAddressUtils
    {
        String GetWebServicesUrl(HostInfo host);
        WebExceptionStatus IsAlive(string url, out string errorMsg);
        bool TryDiscover(string scheme, string hostnameAndPort, out string url, out WebExceptionStatus exceptionStatus,
                          out string errorMsg);
    }
}
