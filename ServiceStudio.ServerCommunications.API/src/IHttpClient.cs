/*
 * Synchronous HTTP contract with one method per verb, each taking HttpRequestParameters.
 */
using System.Net.Http;
using BridaNia.Communication.Rest;

namespace ServiceStudio.ServerCommunications.API
{
    public interface IHttpClient
    {
        /// <summary>
        /// HttpResponseMessage is IDisposable, so the caller that receives it is responsible for
        /// disposing it.
        /// </summary>
        HttpResponseMessage Get(HttpRequestParameters requestParameters);
        HttpResponseMessage Post(HttpRequestParameters requestParameters);
        HttpResponseMessage Patch(HttpRequestParameters requestParameters);
        HttpResponseMessage Put(HttpRequestParameters requestParameters);
        HttpResponseMessage Delete(HttpRequestParameters requestParameters);
    }
}
