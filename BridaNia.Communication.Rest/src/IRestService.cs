/*
 * Synchronous contract for sending requests described by HttpRequestParameters: one method per
 * HTTP verb, plus MakeRequest for any HttpMethod. Each method returns the raw response.
 */
using System.Net.Http;

namespace BridaNia.Communication.Rest
{
    public interface IRestService
    {
        HttpResponseMessage Post(HttpRequestParameters parameters);

        HttpResponseMessage Get(HttpRequestParameters parameters);

        HttpResponseMessage Put(HttpRequestParameters parameters);

        HttpResponseMessage Patch(HttpRequestParameters parameters);

        HttpResponseMessage Delete(HttpRequestParameters parameters);

        HttpResponseMessage MakeRequest(HttpRequestParameters parameters, HttpMethod httpMethod);
    }
}
