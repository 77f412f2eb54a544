/*
 * Contract for an HTTP client where each verb method takes AuthenticatedHttpRequestParameters and
 * asynchronously returns an HttpResponseMessage.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;

namespace BridaNia.Communication.Identity.Identity {
	/// <summary>
	/// Implementations are IDisposable, so whoever creates one should dispose it.
	/// </summary>
	public interface IHttpClient : IDisposable {
		Task<HttpResponseMessage> Get(AuthenticatedHttpRequestParameters requestParameters);

		Task<HttpResponseMessage> Post(
			AuthenticatedHttpRequestParameters requestParameters);

		Task<HttpResponseMessage> Patch(
			AuthenticatedHttpRequestParameters requestParameters);

		Task<HttpResponseMessage> Put(
			AuthenticatedHttpRequestParameters requestParameters);

		Task<HttpResponseMessage> Delete(
			AuthenticatedHttpRequestParameters requestParameters);
	}
}
