/*
 * Typed helpers over IRestService that send a request, read the response body as a string and
 * deserialize it into T with Newtonsoft.Json. The synchronous and asynchronous forms follow the
 * same rule: an empty body gives default(T).
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BridaNia.Communication.Rest
{
    public static class RestServiceExtensions
    {
        public static T Get<T>(this IRestService restService, HttpRequestParameters requestParameters) =>
            DoHttpRequestAndDeserialize<T>( () => restService.Get(requestParameters));

        public static T Put<T>(this IRestService restService, HttpRequestParameters requestParameters) =>
            DoHttpRequestAndDeserialize<T>(() => restService.Put(requestParameters));

        public static T Post<T>(this IRestService restService, HttpRequestParameters requestParameters) =>
            DoHttpRequestAndDeserialize<T>(() => restService.Post(requestParameters));

        public static T Delete<T>(this IRestService restService, HttpRequestParameters requestParameters) =>
            DoHttpRequestAndDeserialize<T>(() => restService.Delete(requestParameters));

        /// <summary>
        /// Only the body read is awaited; restService.Get itself runs synchronously on the calling
        /// thread before the first await.
        /// </summary>
        public static async Task<T> GetAsync<T>(this IRestService restService, HttpRequestParameters requestParameters) =>
            await DoAsyncHttpRequestAndDeserialize<T>(() => restService.Get(requestParameters)).ConfigureAwait(false);

        private static T DoHttpRequestAndDeserialize<T>(Func<HttpResponseMessage> func)
        {
            var responseContent = GetStringResult(func());
            // Empty content returns default(T), for example null for a class or 0 for int, instead
            // of passing an empty string to the deserializer.
            if (string.IsNullOrEmpty(responseContent))
                return default;

            return JsonConvert.DeserializeObject<T>(responseContent);
        }

        private static async Task<T> DoAsyncHttpRequestAndDeserialize<T>(Func<HttpResponseMessage> func)
        {
            var responseContent = await func().Content
                .ReadAsStringAsync().ConfigureAwait(false);
            if (string.IsNullOrEmpty(responseContent))
                return default;

            return JsonConvert.DeserializeObject<T>(responseContent);
        }

        /// <summary>
        /// Blocks until the body is read; GetAwaiter().GetResult() rethrows the original exception
        /// rather than wrapping it in an AggregateException.
        /// </summary>
        public static string GetStringResult(this HttpResponseMessage response) =>
            response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
    }
}
