/*
 * Sends JSON-over-HTTP calls with HttpWebRequest on behalf of subclasses that wrap one module's
 * REST API. A subclass builds an endpoint URL from BaseUrl with BuildEndpointUrl, then calls a
 * GET, POST or PUT helper. Every request passes through CreateRequest, which applies Timeout and
 * the AddHeaders hook. HandleRequest then deserializes the reply or turns an error body into a
 * WebException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace BridaNia.ModuleServices
{
    public abstract class AbstractRestClient
    {
        public static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(100);

        public Uri BaseUrl { get; private set; }
        public TimeSpan Timeout { get; set; } = DefaultTimeout;

        /// <summary>
        /// <remarks>
        /// If basePath does not exist in the base url it will be added at the end
        /// </remarks>
        /// </summary>
        /// <param name="baseUrl"></param>
        /// <param name="basePath"></param>
        protected AbstractRestClient(string baseUrl, string basePath)
        {
            BaseUrl = new Uri(new Uri(baseUrl), basePath);
        }

        /// <summary>
        /// Hook run for every request, Ping included, after method and timeout are set; the default
        /// adds nothing.
        /// </summary>
        protected virtual void AddHeaders(HttpWebRequest request)
        {
        }

        protected string BuildEndpointUrl(string endpointName)
        {
            // Appends the endpoint name to the base path, then resolves it against BaseUrl so
            // scheme, host and port are kept.
            return new Uri(BaseUrl, Path.Combine(BaseUrl.AbsolutePath, endpointName)).AbsoluteUri;
        }
        
        protected string BuildEndpointUrl(string endpointName, IEnumerable<KeyValuePair<string, string>> args)
        {
            // Placeholders are plain text replacements applied in order, so "orders/{id}" with key
            // "{id}" and value "42" becomes "orders/42"; values are not escaped.
            foreach (var arg in args)
            {
                endpointName = endpointName.Replace(arg.Key, arg.Value);
            }

            return BuildEndpointUrl(endpointName);
        }

        private HttpWebRequest CreateRequest(string requestUrl, string method = WebRequestMethods.Http.Get)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestUrl);
            request.Timeout = (int)Timeout.TotalMilliseconds;
            request.Method = method;
            AddHeaders(request);
            return request;
        }

        public bool Ping()
        {
            try
            {
                var requestUrl = BuildEndpointUrl("ping");
                var request = CreateRequest(requestUrl);

                // An error status makes GetResponse throw, so the catch handles it; this check
                // only rejects other success codes such as 204.
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // Timeouts, name resolution failures and error statuses all end here, so an
                // unreachable module yields false instead of an exception.
                return false;
            }
        }

        protected TOutput ExecuteGetRequest<TOutput>(string requestUrl)
        {
            return HandleRequest<TOutput>(CreateRequest(requestUrl));
        }

        protected TOutput ExecutePostRequest<TInput, TOutput>(string requestUrl, TInput input, IDictionary<string, string> headers = null)
        {
            return ExecuteRequest<TInput, TOutput>(WebRequestMethods.Http.Post, requestUrl, input, headers);
        }

        protected TOutput ExecutePutRequest<TInput, TOutput>(string requestUrl, TInput input, IDictionary<string, string> headers = null)
        {
            return ExecuteRequest<TInput, TOutput>(WebRequestMethods.Http.Put, requestUrl, input, headers);
        }

        private TOutput ExecuteRequest<TInput, TOutput>(string method, string requestUrl, TInput input, IDictionary<string, string> headers = null)
        {
            var request = CreateRequest(requestUrl, method);

            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    // Per-call headers are added after those from AddHeaders, so both sets are
                    // sent.
                    request.Headers.Add(header.Key, header.Value);
                }
            }

            AddJsonBody(request, JsonConvert.SerializeObject(input));

            return HandleRequest<TOutput>(request);
        }

        private static void AddJsonBody(HttpWebRequest request, string stringData)
        {
            byte[] data = Encoding.UTF8.GetBytes(stringData);
            request.ContentType = "application/json";
            // The length is the UTF-8 byte count, not the character count, and must be set before
            // the request stream is opened.
            request.ContentLength = data.Length;
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(data, 0, data.Length);
            }
        }

        private static TResult HandleRequest<TResult>(HttpWebRequest request)
        {
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return ParseJsonResponse<TResult>(response);
                }
            }
            catch (WebException ex)
            {
                // A 400 reply with body {"errors":["bad id"]} is rethrown as a WebException with
                // message "bad id". An empty body parses to null, so the Errors access throws and
                // the inner catch swallows it. The bare throw then rethrows the original
                // exception.
                WebException exception = null;
                try
                {
                    var response = ex.Response as HttpWebResponse;
                    if (response is object)
                    {
                        var errorResponse = ParseJsonResponse<ErrorResponse>(response);
                        exception = new WebException(errorResponse.Errors.FirstOrDefault());
                    }
                }
                catch (Exception)
                {
                }
                
                if (exception is null)
                {
                    throw;
                }
                throw exception;
            }
        }

        private static TResult ParseJsonResponse<TResult>(HttpWebResponse response)
        {
            string responseString;
            using (Stream receiveStream = response.GetResponseStream())
            using (StreamReader readStream = new StreamReader(receiveStream, Encoding.UTF8))
            {
                responseString = readStream.ReadToEnd();
                // An empty body yields default(TResult): null for reference types, zero for
                // numbers.
                return string.IsNullOrEmpty(responseString) ? default(TResult) : JsonConvert.DeserializeObject<TResult>(responseString);
             }
        }
    }
}
