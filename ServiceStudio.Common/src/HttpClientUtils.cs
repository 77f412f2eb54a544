/*
 * Creates an HttpClient, giving its handler the proxy credentials when proxy info is supplied.
 */
using System.Net.Http;
using ServiceStudio.Common.Proxy;

namespace ServiceStudio.Common {
    public static class HttpClientUtils {
        public static HttpClient CreateDefaultHttpClient(ProxyInfo proxyInfo) {
            HttpClient httpClient = null;

            if (proxyInfo != null) {
                var httpMessageHandler = new HttpClientHandler {
                    DefaultProxyCredentials = proxyInfo.ToCredentials()
                };

                httpClient = new HttpClient(httpMessageHandler);
            } else {
                httpClient = new HttpClient();
            }
            
            return httpClient;
        }
    }
}
