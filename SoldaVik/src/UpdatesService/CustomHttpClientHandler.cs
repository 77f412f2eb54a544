/*
 * HTTP handler that routes requests through the system default proxy when proxy authentication is
 * requested. It adds credentials only when both a username and a stored password are present,
 * wrapping the password in Password as EncryptedValue and using its Value.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;

using System.Net;
using System.Net.Http;

namespace SoldaVik.UpdatesService
{
    public class CustomHttpClientHandler : HttpClientHandler
    {
        public CustomHttpClientHandler(bool useProxyAuthentication, string proxyUsername, string proxyPassword)
        {
            if (useProxyAuthentication)
            {
                SetProxy(proxyUsername, proxyPassword);
            }
        }

        private void SetProxy(string proxyUsername, string proxyPassword)
        {
            if (!proxyPassword.IsNullOrEmpty() && !proxyUsername.IsNullOrEmpty())
            {
                var password = new Password() { EncryptedValue = proxyPassword };

                // The credentials are set on the process-wide HttpClient.DefaultProxy, so they
                // also apply to any other client that uses the default proxy.
                HttpClient.DefaultProxy.Credentials = new NetworkCredential(proxyUsername, password.Value);
            }

            this.Proxy = HttpClient.DefaultProxy;
        }        
    }
}
