/*
 * Disposable HTTP client contract with one asynchronous method per verb (GET, POST, PATCH, PUT and
 * DELETE), each taking AuthenticatedHttpRequestParameters and returning the HttpResponseMessage.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace BridaNia.Communication.RESTServices.Identity {
	public interface IHttpClient : IDisposable {
		Task<HttpResponseMessage> Get(AuthenticatedHttpRequestParameters requestParameters);

		Task<HttpResponseMessage> Post(AuthenticatedHttpRequestParameters requestParameters);

		Task<HttpResponseMessage> Patch(AuthenticatedHttpRequestParameters requestParameters);

		Task<HttpResponseMessage> Put(AuthenticatedHttpRequestParameters requestParameters);

		Task<HttpResponseMessage> Delete(AuthenticatedHttpRequestParameters requestParameters);
	}
}
