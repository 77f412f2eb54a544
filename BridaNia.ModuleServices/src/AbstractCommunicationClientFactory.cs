using System.Collections.Concurrent;
using System.Collections.Generic;

namespace BridaNia.ModuleServices
{
    /// <summary>
    /// This abstract class is meant to be used by a ModuleCommunicationClientFactory implementation on ModuleServices
    /// to abstract the logic regarding fallback to Web services, when necessary.
    /// The logic will check if the Rest endpoint is enabled;
    /// after creating the rest client, the logic will check if the endpoint is reachable calling the ping method,
    /// if so, uses the rest client, otherwise uses the fallback client (Web service client).
    /// </summary>
    /// <typeparam name="TClientInterface">Public interface for the ModuleServices</typeparam>
    /// <typeparam name="TRestClientType"><see cref="AbstractRestClient"/> implementation class for the module services rest client</typeparam>
    public abstract class AbstractCommunicationClientFactory<TClientInterface, TRestClientType> where TRestClientType : AbstractRestClient, TClientInterface
    {
        protected string ModuleUrl { get; }

        /// <summary>
        /// Process-wide set of module URLs whose REST endpoint answered a ping, shared by every
        /// factory instance and type. Only the keys matter; entries are never removed, so a later
        /// outage still returns the REST client without pinging.
        /// </summary>
        private static readonly ConcurrentDictionary<string, byte> ModulesWithRestEndpoints = new ConcurrentDictionary<string, byte>();
        
        /// <summary>
        ///  Checks if rest endpoint is enabled
        /// </summary>
        /// <returns>Returns true if the rest endpoint is enabled else returns false.</returns>
        protected abstract bool IsRestEndpointEnabled();

        /// <summary>
        /// Create <typeparamref name="TRestClientType"/> instance
        /// </summary>
        /// <returns>new <typeparamref name="TRestClientType"/> instance.</returns>
        protected abstract TRestClientType CreateRestClient();

        /// <summary>
        /// Create <typeparamref name="TClientInterface"/> implementation instance
        /// </summary>
        /// <returns>new implementation instance of <typeparamref name="TClientInterface"/>.</returns>
        protected abstract TClientInterface CreateFallbackClient();

        protected AbstractCommunicationClientFactory(string moduleUrl)
        {
            ModuleUrl = moduleUrl;
        }

        /// <summary>
        /// This method checks if a fallback client is allowed to be retrieved instead of a REST client.
        /// It should be overriden if there is any extraordinary case where a REST call shouldn't, ever, fallback on a Web service call.
        /// </summary>
        /// <returns>True if fallback is allowed; False otherwise</returns>
        protected virtual bool IsFallbackClientAllowed()
        {
            return true;
        }

        /// <summary>
        /// This method contains the logic regarding fallback to Web services, when necessary.
        /// </summary>
        /// <returns>Returns the rest client or <typeparamref name="TClientInterface"/> fallback implementation instance.</returns>
        public virtual TClientInterface CreateClient()
        {
            //if it is not allowed to fall back, returns a new rest client
            if (!IsFallbackClientAllowed())
            {
                // No enabled check or ping here: callers that forbid fallback always get the REST
                // client, even when the endpoint is disabled or unreachable.
                return CreateRestClient();
            }

            //if rest endpoint is enabled
            if (IsRestEndpointEnabled())
            {
                var restClient = CreateRestClient();

                //if the client has already been tested successfully or it can ping the module on the current endpoint, use it
                if (ModulesWithRestEndpoints.ContainsKey(ModuleUrl) || restClient.Ping())
                {
                    //cache the fact that the endpoint was reachable so we don't need to perform the ping operation next time
                    ModulesWithRestEndpoints.TryAdd(ModuleUrl, byte.MinValue);
                    return restClient;
                }
            }

            //if rest endpoint is not enabled or it can't ping the module on the current endpoint, uses soap client
            return CreateFallbackClient();
        }

    }
}
