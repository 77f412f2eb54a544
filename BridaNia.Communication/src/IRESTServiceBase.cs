using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BridaNia.Communication
{
    /// <summary>
    /// Contract for REST calls: each verb has a blocking overload that takes its own timeout and an
    /// async overload that uses the implementation's client-wide timeout. Credentials are sent only
    /// when a username is given; additional headers are added as given, so a header the transport
    /// rejects or a duplicate key makes the call fail.
    /// </summary>
    public interface IRESTServiceBase
    {
        /// <remarks>Blocking Call!</remarks>
        /// <exception cref="System.Exception" >Error while invoking webService</exception>
        string Get(
            Uri url,
            TimeSpan timeout,
            string username = null,
            string encryptedPassword = null,
            IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);

        /// <exception cref="System.Exception" >Error while invoking webService</exception>
        Task<string> GetAsync(
            Uri url,
            string username = null,
            string encryptedPassword = null,
            IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);

        /// <remarks>Blocking Call!</remarks>
        /// <exception cref="System.Exception" >Error while invoking webService</exception>
        string Post(
            Uri url,
            string requestContent,
            TimeSpan timeout,
            string username = null,
            string encryptedPassword = null,
            IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);
        /// <exception cref="System.Exception" >Error while invoking webService</exception>            
        Task<string> PostAsync(
            Uri url,
            string requestContent,
            string username = null,
            string encryptedPassword = null,
            IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);

        /// <remarks>Blocking Call!</remarks>
        /// <exception cref="System.Exception" >Error while invoking webService</exception>
        string Put(
            Uri url,
            string requestContent,
            TimeSpan timeout,
            string username = null,
            string encryptedPassword = null,
            IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);

        /// <exception cref="System.Exception" >Error while invoking webService</exception>
        Task<string> PutAsync(
            Uri url,
            string requestContent,
            string username = null,
            string encryptedPassword = null,
            IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);

        /// <remarks>Blocking Call!</remarks>
        /// <exception cref="System.Exception" >Error while invoking webService</exception>
        string Delete(
            Uri url,
            string requestContent,
            TimeSpan timeout,
            string username = null,
            string encryptedPassword = null,
            IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);

        /// <exception cref="System.Exception" >Error while invoking webService</exception>
        Task<string> DeleteAsync(
            Uri url,
            string requestContent,
            string username = null,
            string encryptedPassword = null,
            IEnumerable<KeyValuePair<string, string>> additionalHeaders = null);
    }
}
