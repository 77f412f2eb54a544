/*
 * Static helpers for the updates-service request. They build the endpoint URL, the query
 * parameters and the identifying headers from UpdatesServiceParameters, and turn the JSON reply
 * into LatestVersionInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json.Linq;

namespace SoldaVik.UpdatesService
{
    internal static class RequestHandler
    {
        public static string BuildUrl(string uriScheme, string hostname, string baseUrl, string[] resources, params string[] parameters)
        {
            // Null or empty parameters leave the URL with no "?" at all.
            string queryParams = parameters is not null && parameters.Length > 0 ? "?" + string.Join("&", parameters) : string.Empty;
            string resourcesParams = string.Join("/", resources);
            string uriFormat = $"{uriScheme}://{hostname}{{0}}/{resourcesParams}{queryParams}";

            if (!string.IsNullOrEmpty(baseUrl))
                return string.Format(uriFormat, $"/{baseUrl}");

            return string.Format(uriFormat, string.Empty);
        }

        public static string[] GetQueryParameters(UpdatesServiceParameters parameters)
            => new string[] { 
                $"component={parameters.Name}",
                $"luv={parameters.Luv}",
                $"version={parameters.Version}",
                $"releaseline={parameters.Channel}",
                $"platform={parameters.Platform}"
            };

        public static IEnumerable<KeyValuePair<string, string>> GetRequestHeaders(UpdatesServiceParameters parameters)
        {
            // The same five headers go on both the version query and the download. They identify
            // the caller by name, version, user id, root id and correlation id.
            yield return new KeyValuePair<string, string>("bridania-source-id", parameters.Name);
            yield return new KeyValuePair<string, string>("bridania-source-version", parameters.Version);
            yield return new KeyValuePair<string, string>("bridania-source-user", parameters.Id);
            yield return new KeyValuePair<string, string>("bridania-request-id", parameters.RootId);
            yield return new KeyValuePair<string, string>("bridania-correlation-id", parameters.CorrelationId);
        }

        public static LatestVersionInfo ParseResponse(string response)
            => JObject.Parse(response).ToObject<LatestVersionInfo>();
    }
}
