/*
 * Builds request URLs from a scheme, host, optional base path, path segments and query parameters.
 * It also holds shared retry and trace constants and a JSON wrapper for responses under a
 * "results" key.
 */
using Newtonsoft.Json;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.ServerCommunications.API
{
    public static class HttpUtils
    {
        public const int NumOfRetriesToGetItemsFromServer = 1;

        internal const string TraceSourceName = "ServerCommunicationsHttpClient";
        internal const int RetryDelayMilliseconds = 20;

        public static string BuildUrl(
            string uriScheme,
            string hostname,
            string baseUrl,
            string[] resources,
            params string[] parameters)
        {
            // A null or empty parameters array adds no "?". Otherwise the parameters are joined
            // with "&" as given.
            string buildedParameters = (parameters == null || parameters.Length == 0) ? string.Empty : "?" + string.Join("&", parameters);
            string buildedResources = string.Join("/", resources);
            // The doubled braces leave a literal {0} after interpolation. string.Format then fills
            // it with the base path.
            string url = $"{uriScheme}://{hostname}{{0}}/{buildedResources}{buildedParameters}";
            return string.Format(url, baseUrl.IsNullOrEmpty() ? string.Empty : ("/" + baseUrl));
        }

        public static string BuildUrl(
            string uriScheme,
            string hostname,
            string[] resources,
            params string[] parameters)
        {
            return BuildUrl(uriScheme, hostname, string.Empty, resources, parameters);
        }

        internal class Response<T>
        {
            /// <summary>
            /// JSON is read and written under the name "results", whatever the property is called.
            /// </summary>
            [JsonProperty("results")]
            public T Results
            {
                get; set;
            }

            public Response(T results)
            {
                Results = results;
            }
        }
    }
}
