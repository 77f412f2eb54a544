using System.Net.Http;

namespace BridaNia.Communication
{
    /// <summary>
    /// The <see cref="IHttpClient"/> over <see cref="HttpClient"/> that <see cref="RESTServices.RESTServiceBase"/>
    /// sends its requests with; every member is HttpClient's own.
    /// </summary>
    internal sealed class HttpClientWrapper : HttpClient, IHttpClient
    {
        public HttpClientWrapper(HttpMessageHandler handler) : base(handler)
        {
        }
    }
}
