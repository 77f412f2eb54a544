/*
 * Routes authenticated HTTP verbs for a host to one concrete identity client chosen on first use.
 * ForServiceStudio keeps one instance per host name in a shared static cache. Each verb method
 * asks GetOrCreateConcreteClient for the underlying client; on the first call it queries the
 * environment through the Service Center identity REST API and stores either the server identity
 * client or the identity service client in _client. Later calls reuse that choice, and Dispose
 * tears down every cached instance, not only the receiver.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading.Tasks;
using BridaNia.Communication.Identity.Login;

namespace BridaNia.Communication.Identity.Identity
{
    public class IdentityHttpClient : IHttpClient
    {
        /// <summary>
        /// Keyed with the default ordinal comparer, so host names that differ only in case get
        /// separate instances.
        /// </summary>
        private static ConcurrentDictionary<string, IdentityHttpClient> _cachedClients = new ConcurrentDictionary<string, IdentityHttpClient>();

        private IHttpClient _client;

        public static IdentityHttpClient ForServiceStudio(string hostname)
        {
            return _cachedClients.GetOrAdd(hostname, _ => new IdentityHttpClient());
        }

        private IdentityHttpClient()
        {
        }

        public async Task<HttpResponseMessage> Get(AuthenticatedHttpRequestParameters requestParameters)
        {
            return await GetOrCreateConcreteClient(requestParameters.LoginInfo, requestParameters.Timeout).Get(requestParameters);
        }

        public async Task<HttpResponseMessage> Post(AuthenticatedHttpRequestParameters requestParameters)
        {
            return await GetOrCreateConcreteClient(requestParameters.LoginInfo, requestParameters.Timeout).Post(requestParameters);
        }

        public async Task<HttpResponseMessage> Patch(AuthenticatedHttpRequestParameters requestParameters)
        {
            return await GetOrCreateConcreteClient(requestParameters.LoginInfo, requestParameters.Timeout).Patch(requestParameters);
        }

        public async Task<HttpResponseMessage> Put(AuthenticatedHttpRequestParameters requestParameters)
        {
            return await GetOrCreateConcreteClient(requestParameters.LoginInfo, requestParameters.Timeout).Put(requestParameters);
        }

        public async Task<HttpResponseMessage> Delete(AuthenticatedHttpRequestParameters requestParameters)
        {
            return await GetOrCreateConcreteClient(requestParameters.LoginInfo, requestParameters.Timeout).Delete(requestParameters);
        }

        /// <summary>
        /// Login info and timeout only matter while _client is null; once it is set, values passed
        /// by later requests are ignored.
        /// </summary>
        IHttpClient GetOrCreateConcreteClient(ILoginInfoBase loginInfo, TimeSpan? timeout = null)
        {
            return _client ?? CreateConcreteClient(loginInfo, timeout);
        }

        IHttpClient CreateConcreteClient(ILoginInfoBase loginInfo, TimeSpan? timeout = null)
        {
            // Timeout for the environment capability check, which is 60 seconds when the request
            // gives none.
            var serviceStudioIdentityServiceHttpClient = timeout ?? TimeSpan.FromSeconds(60);
            // An environment reporting no identity service authentication gets the server identity
            // client; otherwise the identity service client is used.
            _client = new ServiceStudio.ServerCommunications.ServiceCenter.Services.Identity.
                    ServiceCenterIdentityServiceAPIRestClient(RESTServices.RestServiceProvider.Instance, serviceStudioIdentityServiceHttpClient)
                .EnvironmentSupportsIdentityServiceAuthentication(loginInfo.HostInfo) == false
                    ? Identity.ServerIdentity.ServerIdentityHttpClient.ForServiceStudio
                    : IdentityService.IdentityServiceHttpClient.ForServiceStudio;
            return _client;
        }

        public void Dispose()
        {
            foreach (var client in _cachedClients.Values)
            {
                client?._client?.Dispose();
            }

            _cachedClients.Clear();
        }
    }
}
