using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BridaNia.Communication.RESTServices
{
    /// <summary>
    /// This Interface represents the basic Rest functions: Get, Post, Put and Delete
    /// </summary>
    public interface IRESTServiceBase
    {
        /// <summary>
        /// Executes the Get operation for the given input url.
        /// </summary>
        /// <remarks>
        /// Since this is a GET operation, the <paramref name="username"/> and <paramref name="encryptedPassword"/>
        /// are sent as Http Basic authentication headers.
        /// </remarks>
        /// <param name="url">The URL you want to invoke</param>
        /// <param name="username">Is the username used to authenticate the request. (http basic authentication)</param>
        /// <param name="encryptedPassword">Is the password used to authenticate the request (http basic authentication)</param>
        /// <param name="timeout"> Is the request's timeout.</param>
        /// <param name="additionalHeaders">A list of additional http headers to inject to the request.</param>
        /// <returns> Response of the Rest call </returns>
        [Obsolete("Use async version instead")]
        string Get(Uri url, TimeSpan timeout, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);

        /// <summary>
        /// Executes the Post operation for the given input url.
        /// </summary>
        /// <param name="url">The URL you want to invoke</param>
        /// <param name="requestContent">The content of the request</param>
        /// <param name="username">Is the username used to authenticate the request.(http basic authentication)</param>
        /// <param name="encryptedPassword">Is the password used to authenticate the request. (http basic authentication)</param>
        /// <param name="timeout"> Is the request's timeout.</param>
        /// <param name="additionalHeaders">A list of additional http headers to inject to the request.</param>
        /// <returns> Response of the Rest call </returns>
        [Obsolete("Use async version instead")]
        string Post(Uri url, string requestContent, TimeSpan timeout, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);

        /// <summary>
        /// Executes the Put operation for the given input url.
        /// </summary>
        /// <param name="url">The URL you want to invoke</param>
        /// <param name="requestContent">The content of the request</param>
        /// <param name="username">Is the username used to authenticate the request. (http basic authentication)</param>
        /// <param name="encryptedPassword">Is the password used to authenticate the request (http basic authentication)</param>
        /// <param name="timeout"> Is the request's timeout.</param>
        /// <param name="additionalHeaders">A list of additional http headers to inject to the request.</param>
        /// <returns> Response of the Rest call </returns>
        [Obsolete("Use async version instead")]
        string Put(Uri url, string requestContent, TimeSpan timeout, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);

        /// <summary>
        /// Executes the Delete operation for the given input url.
        /// </summary>
        /// <param name="url">The URL you want to invoke</param>
        /// <param name="requestContent">The content of the request</param>
        /// <param name="username">Is the username used to authenticate the request. (http basic authentication)</param>
        /// <param name="encryptedPassword">Is the password used to authenticate the request (http basic authentication)</param>
        /// <param name="timeout"> Is the request's timeout.</param>
        /// <param name="additionalHeaders">A list of additional http headers to inject to the request.</param>
        /// <returns> Response of the Rest call </returns>
        [Obsolete("Use async version instead")]
        string Delete(Uri url, string requestContent, TimeSpan timeout, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);

        /// <summary>
        /// Executes the Get operation for the given input url.
        /// </summary>
        /// <remarks>
        /// Since this is a GET operation, the <paramref name="username"/> and <paramref name="encryptedPassword"/>
        /// are sent as Http Basic authentication headers.
        /// </remarks>
        /// <param name="url">The URL you want to invoke</param>
        /// <param name="username">Is the username used to authenticate the request. (http basic authentication)</param>
        /// <param name="encryptedPassword">Is the password used to authenticate the request (http basic authentication)</param>
        /// <param name="additionalHeaders">A list of additional http headers to inject to the request.</param>
        /// <returns> Response of the Rest call </returns>
        Task<string> GetAsync(
            Uri url,
            string username = null,
            string encryptedPassword = null,
            IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);

        /// <summary>
        /// Executes the Post operation for the given input url.
        /// </summary>
        /// <param name="url">The URL you want to invoke</param>
        /// <param name="requestContent">The content of the request</param>
        /// <param name="username">Is the username used to authenticate the request.(http basic authentication)</param>
        /// <param name="encryptedPassword">Is the password used to authenticate the request. (http basic authentication)</param>
        /// <param name="additionalHeaders">A list of additional http headers to inject to the request.</param>
        /// <returns> Response of the Rest call </returns>
        Task<string> PostAsync(
            Uri url,
            string requestContent,
            string username = null,
            string encryptedPassword = null,
            IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);

        /// <summary>
        /// Executes the Put operation for the given input url.
        /// </summary>
        /// <param name="url">The URL you want to invoke</param>
        /// <param name="requestContent">The content of the request</param>
        /// <param name="username">Is the username used to authenticate the request. (http basic authentication)</param>
        /// <param name="encryptedPassword">Is the password used to authenticate the request (http basic authentication)</param>
        /// <param name="additionalHeaders">A list of additional http headers to inject to the request.</param>
        /// <returns> Response of the Rest call </returns>
        Task<string> PutAsync(
            Uri url,
            string requestContent,
            string username = null,
            string encryptedPassword = null,
            IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);

        /// <summary>
        /// Executes the Delete operation for the given input url.
        /// </summary>
        /// <param name="url">The URL you want to invoke</param>
        /// <param name="requestContent">The content of the request</param>
        /// <param name="username">Is the username used to authenticate the request. (http basic authentication)</param>
        /// <param name="encryptedPassword">Is the password used to authenticate the request (http basic authentication)</param>
        /// <param name="additionalHeaders">A list of additional http headers to inject to the request.</param>
        /// <returns> Response of the Rest call </returns>
        Task<string> DeleteAsync(
            Uri url,
            string requestContent,
            string username = null,
            string encryptedPassword = null,
            IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);
    }
}
