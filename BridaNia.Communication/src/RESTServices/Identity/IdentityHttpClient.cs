/*
 * Routes authenticated GET, POST, PATCH, PUT and DELETE requests to one of two underlying clients,
 * picked per instance by asking the server whether its environment supports identity service
 * authentication. Instances are cached by hostname in a static dictionary, so each host keeps its
 * choice. The first request's login info and timeout drive that choice, and later requests reuse
 * it. Dispose acts on every cached instance.
 */
using ServiceStudio.ServerCommunications.ServiceCenter.Services.Identity;
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace BridaNia.Communication.RESTServices.Identity {
    /// <summary>
    /// HTTP Client for Identity
    /// </summary>
    public class IdentityHttpClient : IHttpClient {
        private static ConcurrentDictionary<string, IdentityHttpClient> Clients = new ConcurrentDictionary<string, IdentityHttpClient>();
        private IHttpClient httpClient;
        private IdentityHttpClient() {
        }

        /// <summary>
        /// Keys use the default case-sensitive string comparison, so "Host" and "host" get separate
        /// instances.
        /// </summary>
        public static IdentityHttpClient ForServiceStudio(string hostname) => Clients.GetOrAdd(hostname, _ => new IdentityHttpClient());

        public async Task<HttpResponseMessage> Get(AuthenticatedHttpRequestParameters requestParameters) => await GetHttpClient(requestParameters.LoginInfo, requestParameters.Timeout).Get(requestParameters);

        public async Task<HttpResponseMessage> Post(AuthenticatedHttpRequestParameters requestParameters) => await GetHttpClient(requestParameters.LoginInfo, requestParameters.Timeout).Post(requestParameters);

        public async Task<HttpResponseMessage> Patch(AuthenticatedHttpRequestParameters requestParameters) => await GetHttpClient(requestParameters.LoginInfo, requestParameters.Timeout).Patch(requestParameters);

        public async Task<HttpResponseMessage> Put(AuthenticatedHttpRequestParameters requestParameters) => await GetHttpClient(requestParameters.LoginInfo, requestParameters.Timeout).Put(requestParameters);

        public async Task<HttpResponseMessage> Delete(AuthenticatedHttpRequestParameters requestParameters) => await GetHttpClient(requestParameters.LoginInfo, requestParameters.Timeout).Delete(requestParameters);

        /// <summary>
        /// Once set, the stored client is reused and a later call's login info or timeout has no
        /// effect.
        /// </summary>
        private IHttpClient GetHttpClient(Login.ILoginInfoBase loginInfo, TimeSpan? timeout = null) => httpClient ?? CreateHttpClient(loginInfo, timeout);

        private IHttpClient CreateHttpClient(Login.ILoginInfoBase loginInfo, TimeSpan? timeout = null) {
            // With no timeout given, the capability check waits up to 60 seconds.
            TimeSpan timeoutValue = timeout ?? TimeSpan.FromSeconds(60);
            bool useIdentityService = new ServiceCenterIdentityServiceAPIRestClient(RestServiceProvider.Instance, timeoutValue).EnvironmentSupportsIdentityServiceAuthentication(loginInfo.HostInfo);
            httpClient = (useIdentityService) ? Identity.IdentityService.IdentityServiceHttpClient.ForServiceStudio : ServerIdentityHttpClient.ForServiceStudio;
            return httpClient;
        }

        /// <summary>
        /// Disposes HTTP Client
        /// </summary>
        public void Dispose() {
            foreach (var client in Clients.Values) {
                // Instances that never sent a request still have a null client and are skipped.
                client?.httpClient?.Dispose();
            }
            // After clearing, the next ForServiceStudio call builds a new instance, which repeats
            // the capability check.
            Clients.Clear();
        }
    }
}
