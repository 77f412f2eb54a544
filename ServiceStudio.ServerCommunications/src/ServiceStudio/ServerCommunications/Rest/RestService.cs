/*
 * Adapts an IHttpClient to the IRestService contract. Each verb method forwards to the matching
 * client call, and MakeRequest picks the verb from an HttpMethod value.
 */
using System;
using System.Net.Http;
using BridaNia.Communication.Rest;

namespace ServiceStudio.ServerCommunications.Rest
{
    public class RestService: IRestService
    {
        private API.IHttpClient _httpClient;

        public RestService(API.IHttpClient httpClient)
        {
            // The client is stored as given, so a null client only fails once a request is made.
            _httpClient = httpClient;
        }

        public HttpResponseMessage Get(HttpRequestParameters parameters)
        {
            return _httpClient.Get(parameters);
        }

        public HttpResponseMessage Post(HttpRequestParameters parameters)
        {
            return _httpClient.Post(parameters);
        }

        public HttpResponseMessage Put(HttpRequestParameters parameters)
        {
            return _httpClient.Put(parameters);
        }

        public HttpResponseMessage Patch(HttpRequestParameters parameters)
        {
            return _httpClient.Patch(parameters);
        }

        public HttpResponseMessage Delete(HttpRequestParameters parameters)
        {
            return _httpClient.Delete(parameters);
        }

        /// <summary>
        /// Dispatches on the method value. The guards run in order and the first one that is true
        /// wins.
        /// </summary>
        public HttpResponseMessage MakeRequest(HttpRequestParameters parameters, HttpMethod httpMethod)
        {
            HttpResponseMessage responseMessage;

            switch (httpMethod)
            {
                case var _ when httpMethod == HttpMethod.Get:
                    responseMessage = Get(parameters);
                    break;
                case var _ when httpMethod == HttpMethod.Post:
                    responseMessage = Post(parameters);
                    break;
                case var _ when httpMethod == HttpMethod.Put:
                    responseMessage = Put(parameters);
                    break;
                // PATCH is matched by its method name, and the null-conditional operator keeps a
                // null method from throwing here.
                case var _ when httpMethod?.Method == "PATCH":
                    responseMessage = Patch(parameters);
                    break;
                case var _ when httpMethod == HttpMethod.Delete:
                    responseMessage = Delete(parameters);
                    break;
                // A null method, or one such as HEAD or OPTIONS, reaches this branch and throws a
                // general Exception.
                default:
                    throw new Exception("Invalid http request method");
            }
            return responseMessage;
        }
    }
}
