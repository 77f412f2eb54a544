using System;
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.Services
{
    /// <summary>
    /// Static entry point for plugin HTTP calls. Every call forwards to one shared provider, so an
    /// override made through OverrideProvider affects all callers until it is disposed.
    /// </summary>
    public static class CommunicationServices
    {
        private static IRESTCommunicationServices instance;
        private static IRESTCommunicationServices Instance
        {
            get
            {
                // The registry is asked only while the field is null, so the first resolved
                // provider is cached; if the lookup yields null, it is asked again on the next
                // call.
                if (instance == null) 
                {
                    instance = ServicesRegistry.GetService<IRESTCommunicationServices>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Callers must dispose the result to put the previous provider back. Nested overrides have
        /// to be disposed in reverse order, because each one restores whatever was current when it
        /// was created.
        /// </summary>
        internal static IDisposable OverrideProvider(IRESTCommunicationServices servicesOverride)
        {
            return new InstanceOverrideContext(servicesOverride);
        }

        private class InstanceOverrideContext : IDisposable
        {
            private readonly IRESTCommunicationServices previousInstance;

            public InstanceOverrideContext(IRESTCommunicationServices newInstance)
            {
                // This saves the field, not the Instance property, so an override made before
                // first use restores null and the registry is consulted again afterwards.
                previousInstance = CommunicationServices.instance;
                CommunicationServices.instance = newInstance;
            }
            
            public void Dispose()
            {
                CommunicationServices.instance = previousInstance;
            }
        }

        /// <summary>
        /// Sends an HTTP GET request to a target URL.
        /// </summary>
        /// <param name="url">The URL to send the request to.</param>
        /// <param name="timeout">The timeout.</param>
        /// <param name="username">The username to use on basic authentication.</param>
        /// <param name="encryptedPassword">The password to use on basic authentication.</param>
        /// <param name="additionalHeaders">A collection of key-value pairs of additional headers</param>
        /// <returns>The response, as a string</returns>
        public static string Get(Uri url, TimeSpan timeout, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null)
        {
            return Instance.Get(url, timeout, username, encryptedPassword, additionalHeaders);
        }

        /// <summary>
        /// Sends an HTTP POST request to a target URL.
        /// </summary>
        /// <param name="url">The URL to send the request to.</param>
        /// <param name="requestContent">The content body to send with the request.</param>
        /// <param name="timeout">The timeout.</param>
        /// <param name="username">The username to use on basic authentication.</param>
        /// <param name="encryptedPassword">The password to use on basic authentication.</param>
        /// <param name="additionalHeaders">A collection of key-value pairs of additional headers</param>
        /// <returns>The response, as a string</returns>
        public static string Post(Uri url, string requestContent, TimeSpan timeout, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null)
        {
            // This always goes to the six-parameter Post overload, even when only url, body and
            // timeout are given, so the three-parameter overload is never reached from here.
            return Instance.Post(url, requestContent, timeout, username, encryptedPassword, additionalHeaders);
        }
    }
}
