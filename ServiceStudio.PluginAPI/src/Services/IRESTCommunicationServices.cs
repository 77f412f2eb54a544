using System;
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.Services
{
    /// <summary>
    /// Provider contract looked up through ServicesRegistry. Being internal, it can only be
    /// implemented and swapped from inside this assembly.
    /// </summary>
    internal interface IRESTCommunicationServices
    {
        /// <summary>
        /// Sends an HTTP GET request to a target URL.
        /// </summary>
        /// <param name="url">The URL to send the request to.</param>
        /// <param name="timeout">The timeout.</param>
        /// <param name="username">The username to use on basic authentication.</param>
        /// <param name="encryptedPassword">The password to use on basic authentication.</param>
        /// <param name="additionalHeaders">A collection of key-value pairs of additional headers</param>
        /// <returns>The response, as a string</returns>
        string Get(Uri url, TimeSpan timeout, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);

        /// <summary>
        /// Sends an HTTP POST request to a target URL.
        /// </summary>
        /// <param name="url">The URL to send the request to.</param>
        /// <param name="requestContent">The content body to send with the request.</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns>The response, as a string</returns>
        string Post(Uri url, string requestContent, TimeSpan timeout);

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
        string Post(Uri url, string requestContent, TimeSpan timeout, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);
    }
}
