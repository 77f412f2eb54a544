/*
 * Fetches the hub link configuration over REST and keeps a successful response in the process-wide
 * memory cache for 30 minutes. A cache hit returns the stored object without a request. A null
 * result or an exception sends telemetry and returns null without caching, so the next call
 * retries.
 */
using BridaNia.Communication.Rest;
using System;
using System.Runtime.Caching;

namespace ServiceStudio.Presenter
{
    public class MiniHubService
    {
        private const string HubConfigurationUrl = "https://minihub.example/Hub_API/rest/Hub/v2/GetHubConfiguration";

        private const string ApiKey = "<API_KEY>";

        private const string DefaultLanguage = "en";

        private static Uri hubConfigurationUri = new Uri("https://minihub.bridania.com/Hub_API/rest/Hub/v2/GetHubConfiguration");

        private const string CacheKey = "ApiResponse";

        private const double CacheDurationMinutes = 30.0;

        /// <summary>
        /// MemoryCache.Default is shared by the whole process, so this key must stay distinct from
        /// other entries stored there.
        /// </summary>
        private static ObjectCache cache = MemoryCache.Default;

        /// <summary>
        /// One policy object is reused, and its expiration is reset before each store.
        /// </summary>
        private static CacheItemPolicy cachePolicy = new CacheItemPolicy();

        public static MiniHubServiceResponse GetLinks(IRestService restService)
        {
            try
            {
                if (cache["ApiResponse"] is MiniHubServiceResponse cached)
                {
                    return cached;
                }

                // The request has a ten-second timeout and a fixed Authorization header.
                HttpRequestParameters httpRequestParameters = new HttpRequestParameters(hubConfigurationUri, null, null, TimeSpan.FromSeconds(10.0));
                httpRequestParameters.RequestHeaders.Add("Authorization", "416b46ca-e19a-4c22-9617-5b16850cd98f");
                MiniHubServiceResponse result = restService.Get<MiniHubServiceResponse>(httpRequestParameters);
                if (result == null)
                {
                    MiniHubTelemetryUtils.SendTelemetryForGetLinksNoContent();
                    return null;
                }

                MiniHubTelemetryUtils.SendTelemetryForGetLinksOK(result);
                // The absolute expiry counts from the time of storing, so the entry lapses 30
                // minutes later however often it is read.
                cachePolicy.AbsoluteExpiration = DateTimeOffset.Now.AddMinutes(30.0);
                cache.Set("ApiResponse", result, cachePolicy);

                return result;
            }
            catch (Exception ex)
            {
                MiniHubTelemetryUtils.SendTelemetryForGetLinksException(ex);
                return null;
            }
        }
    }
}
