/*
 * Sends GET, POST, PUT and DELETE requests and returns the response body as a string, exposed
 * through one lazily created shared instance. Blocking methods build a new WebRequest per call
 * with the caller's timeout, while async methods send through the instance's IHttpClient, fixed at
 * sixty seconds. Both add Basic authorization when a username is given, copy extra headers, and
 * send a non-null body as UTF-8 JSON, with server certificates judged by
 * TrustWhitelistCertificatePolicy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace BridaNia.Communication.RESTServices
{
    public class RESTServiceBase : IRESTServiceBase
    {
        /// <summary>
        /// Lazy, in its default thread-safe mode, builds the instance once, on the first read of
        /// Instance, even when several threads race for it.
        /// </summary>
        private static readonly Lazy<RESTServiceBase> instance = new Lazy<RESTServiceBase>(() => new RESTServiceBase());

        private readonly IHttpClient httpClient;

        public static IRESTServiceBase Instance
        {
            get { return instance.Value; }
        }

        protected RESTServiceBase() : this(CreateHttpClient())
        {
        }

        /// <summary>
        /// Takes a ready client instead of creating one. Async calls get no timeout argument, so
        /// the sixty seconds written here, over any value the client already had, bounds each of
        /// them.
        /// </summary>
        internal RESTServiceBase(IHttpClient httpClient)
        {
            httpClient.Timeout = TimeSpan.FromSeconds(60);
            this.httpClient = httpClient;
        }

        public string Get(Uri url, TimeSpan timeout, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null)
        {
            return Request("GET", url, timeout, null, username, encryptedPassword, additionalHeaders);
        }

        public Task<string> GetAsync(Uri url, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null)
        {
            return RequestAsync("GET", url, null, username, encryptedPassword, additionalHeaders);
        }

        public string Post(Uri url, string requestContent, TimeSpan timeout, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null)
        {
            return Request("POST", url, timeout, requestContent, username, encryptedPassword, additionalHeaders);
        }

        public Task<string> PostAsync(Uri url, string requestContent, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null)
        {
            return RequestAsync("POST", url, requestContent, username, encryptedPassword, additionalHeaders);
        }

        public string Put(Uri url, string requestContent, TimeSpan timeout, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null)
        {
            return Request("PUT", url, timeout, requestContent, username, encryptedPassword, additionalHeaders);
        }

        public Task<string> PutAsync(Uri url, string requestContent, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null)
        {
            return RequestAsync("PUT", url, requestContent, username, encryptedPassword, additionalHeaders);
        }

        public string Delete(Uri url, string requestContent, TimeSpan timeout, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null)
        {
            return Request("DELETE", url, timeout, requestContent, username, encryptedPassword, additionalHeaders);
        }

        public Task<string> DeleteAsync(Uri url, string requestContent, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null)
        {
            return RequestAsync("DELETE", url, requestContent, username, encryptedPassword, additionalHeaders);
        }

        private static HttpClientWrapper CreateHttpClient()
        {
            // Every server certificate seen by this handler is passed, with the request URI, to
            // the whitelist policy, whose result decides whether the connection proceeds.
            return new HttpClientWrapper(new HttpClientHandler()
            {
                ServerCertificateCustomValidationCallback = (message, certificate, chain, sslPolicyErrors) =>
                    TrustWhitelistCertificatePolicy.ValidateServerCertificate<HttpRequestMessage>(message.RequestUri, message, certificate, chain, sslPolicyErrors)
            });
        }

        private static string Request(string method, Uri url, TimeSpan timeout, string requestContent = null, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null)
        {
            WebRequest request = WebRequest.Create(url);
            request.Method = method;
            // A fresh GUID puts each request in its own connection group, so it shares no pooled
            // connection with other requests.
            request.ConnectionGroupName = Guid.NewGuid().ToString();
            // The timeout is converted to whole milliseconds as an int: 30 seconds gives 30000,
            // and an infinite TimeSpan of -1 ms gives -1, which WebRequest treats as no timeout.
            request.Timeout = (int)timeout.TotalMilliseconds;

            if (username != null)
            {
                // The header value is Base64 of UTF-8 "username:password", with the password sent
                // as given: "user" and "pw" give "Basic dXNlcjpwdw==". A null password leaves
                // "user:", and without a username no header is added, whatever the password.
                string credentials = username + ":" + encryptedPassword;
                string encodedCredentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
                request.Headers.Add("Authorization", "Basic " + encodedCredentials);
            }

            if (additionalHeaders != null)
            {
                foreach (var header in additionalHeaders)
                {
                    request.Headers.Add(header.Key, header.Value);
                }
            }

            if (requestContent != null)
            {
                byte[] content = Encoding.UTF8.GetBytes(requestContent);
                // The content type must be set before GetRequestStream is called, because headers
                // can no longer change once the body stream is open.
                request.ContentType = "application/json";
                request.GetRequestStream().Write(content, 0, content.Length);
            }
            else
            {
                request.ContentLength = 0L;
            }

            // The certificate validation scope is held while the response is fetched and read.
            // GetResponse throws a WebException when the server answers with an error status, so
            // only success bodies reach ReadToEnd.
            using (TrustWhitelistCertificatePolicy.GetCertificateValidationScope(request))
            using (Stream responseStream = ((HttpWebResponse)request.GetResponse()).GetResponseStream())
            using (StreamReader reader = new StreamReader(responseStream))
            {
                return reader.ReadToEnd();
            }
        }

        private async Task<string> RequestAsync(string method, Uri url, string requestContent = null, string username = null, string encryptedPassword = null, IEnumerable<KeyValuePair<string, string>> additionalHeaders = null)
        {
            var request = new HttpRequestMessage(GetHttpMethod(method), url);

            if (username != null)
            {
                string credentials = username + ":" + encryptedPassword;
                string encodedCredentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
                request.Headers.Add("Authorization", "Basic " + encodedCredentials);
            }

            if (additionalHeaders != null)
            {
                foreach (var header in additionalHeaders)
                {
                    // These go on the request headers, not the content, so a content header such
                    // as Content-Type is refused here; the body's type comes only from
                    // StringContent below.
                    request.Headers.Add(header.Key, header.Value);
                }
            }

            if (requestContent != null)
            {
                request.Content = new StringContent(requestContent, Encoding.UTF8, "application/json");
            }

            // ConfigureAwait(false) keeps continuations off the caller's synchronization context,
            // so a caller blocking on the task does not deadlock. The status code is not checked
            // before the body is read.
            HttpResponseMessage response = await httpClient.SendAsync(request).ConfigureAwait(false);
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// This is an exact, case-sensitive match on the four verb strings this class passes; any
        /// other string, including "get", ends in ArgumentException.
        /// </summary>
        private static HttpMethod GetHttpMethod(string method)
        {
            if (method == "GET")
            {
                return HttpMethod.Get;
            }
            if (method == "POST")
            {
                return HttpMethod.Post;
            }
            if (method == "PUT")
            {
                return HttpMethod.Put;
            }
            if (method == "DELETE")
            {
                return HttpMethod.Delete;
            }
            throw new ArgumentException("Unsupported HTTP method '" + method + "'.");
        }
    }
}
