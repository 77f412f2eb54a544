/*
 * Wraps one HttpClient for sending requests to the server. The constructor sets up the handler's
 * proxy use, proxy credentials and a certificate callback before the client is created. SendAsync
 * forwards each CustomHttpRequestMessage to that client. For each TLS handshake, the callback
 * accepts a certificate with no policy errors, or a request that allows untrusted certificates.
 * Otherwise it lets TrustWhitelistCertificatePolicy decide.
 */
using BridaNia.Communication.Identity;
using ServiceStudio.Common.Proxy;
using System;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.ServerCommunications.API
{
    public class HttpClientInvoker : IHttpClientInvoker
    {
        private readonly System.Net.Http.HttpClient httpClient;

        /// <summary>
        /// The public constructor keeps proxy use on. Only CreateWithoutProxy turns it off.
        /// </summary>
        public HttpClientInvoker(ProxyInfo proxyInfo) : this(proxyInfo, true)
        {
        }

        private HttpClientInvoker(ProxyInfo proxyInfo, bool useProxy)
        {
            HttpClientHandler httpClientHandler = new HttpClientHandler { UseProxy = useProxy };
            if (proxyInfo is not null)
            {
                // Only the proxy credentials are set here. The proxy itself is left to the
                // handler's default.
                SetupProxy(httpClientHandler, proxyInfo);
            }
            // The callback must be set before the handler is passed to HttpClient, because the
            // handler cannot be changed once it has sent a request.
            httpClientHandler.ServerCertificateCustomValidationCallback = OnServerCertificateCustomValidationCallback;

            httpClient = new System.Net.Http.HttpClient(httpClientHandler);
        }

        public static HttpClientInvoker CreateWithoutProxy()
        {
            // Passes no proxy information, so the handler gets neither a proxy nor proxy
            // credentials.
            return new HttpClientInvoker(null, false);
        }

        /// <summary>
        /// The timeout is never set in this class, so this reports HttpClient's default of 100
        /// seconds.
        /// </summary>
        public TimeSpan Timeout => httpClient.Timeout;

        private bool OnServerCertificateCustomValidationCallback(
            HttpRequestMessage sender,
            X509Certificate2 cert,
            X509Chain chain,
            System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
            {
                return true;
            }
            else
            {
                var customRequest = sender as ServiceStudio.ServerCommunications.API.REST.HttpClientInvoker.CustomHttpRequestMessage;
                // SendAsync only accepts CustomHttpRequestMessage, so for its requests the cast
                // succeeds and the AllowUntrustedCertificate flag decides. A null cast result
                // falls back to the whitelist policy.
                if (customRequest == null || !customRequest.AllowUntrustedCertificate)
                {
                    var shouldValidateCertificateFromUri = TrustWhitelistCertificatePolicy.ValidateServerCertificate<HttpRequestMessage>(sender.RequestUri, sender, sslPolicyErrors);

                    return shouldValidateCertificateFromUri;
                }

                // The request explicitly allows untrusted certificates, so any SSL policy error is
                // accepted.
                return true;
            }
        }

        public Task<HttpResponseMessage> SendAsync(ServiceStudio.ServerCommunications.API.REST.HttpClientInvoker.CustomHttpRequestMessage request, CancellationToken cancellationToken)
        {
            return httpClient.SendAsync(request, cancellationToken);
        }

        private static void SetupProxy(HttpClientHandler httpClientHandler, ProxyInfo proxyInfo)
        {
            if (proxyInfo is not null)
            {
                ICredentials proxyCredentials = proxyInfo.ToCredentials();
                httpClientHandler.DefaultProxyCredentials = proxyCredentials;
            }
        }
    }
}
