/*
 * Exposes HttpClient through the IGlobalHttpClient interface so callers can depend on the
 * interface instead of the concrete class. Each interface member is implemented explicitly and
 * forwards unchanged to the inherited HttpClient member with the same name and arguments.
 * Behaviour, timeouts, headers and disposal are therefore those of HttpClient itself. Because the
 * implementations are explicit, these forwards are reached only through an IGlobalHttpClient
 * reference; a GlobalHttpClient variable sees the ordinary HttpClient members.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication.Identity.RESTUtils;

namespace BridaNia.Communication.Rest {
    class GlobalHttpClient : HttpClient, IGlobalHttpClient {
        public GlobalHttpClient() { }
        /// <summary>
        /// The handler passed here carries the requests; with this overload HttpClient disposes the
        /// handler when the client is disposed.
        /// </summary>
        public GlobalHttpClient(HttpMessageHandler handler) : base(handler) { }
        /// <summary>
        /// Pass false for disposeHandler to keep the handler alive after this client is disposed,
        /// for example when several clients share one handler.
        /// </summary>
        public GlobalHttpClient(HttpMessageHandler handler, bool disposeHandler) : base(handler, disposeHandler) { }

        /// <summary>
        /// Headers added here are sent with every request made through this instance.
        /// </summary>
        HttpRequestHeaders IGlobalHttpClient.DefaultRequestHeaders => DefaultRequestHeaders;

        /// <summary>
        /// BaseAddress, Timeout and MaxResponseContentBufferSize can be set only before the first
        /// request is sent; HttpClient throws InvalidOperationException if they are changed
        /// afterwards.
        /// </summary>
        Uri IGlobalHttpClient.BaseAddress { get => BaseAddress; set => BaseAddress = value; }
        long IGlobalHttpClient.MaxResponseContentBufferSize { get => MaxResponseContentBufferSize; set => MaxResponseContentBufferSize = value; }
        /// <summary>
        /// Timeout covers a whole request; a request that exceeds it fails with a cancellation
        /// exception.
        /// </summary>
        TimeSpan IGlobalHttpClient.Timeout { get => Timeout; set => Timeout = value; }

        /// <summary>
        /// Cancels every request still pending on this instance, not just one.
        /// </summary>
        void IGlobalHttpClient.CancelPendingRequests() { CancelPendingRequests(); }

        Task<HttpResponseMessage> IGlobalHttpClient.DeleteAsync(string requestUri, CancellationToken cancellationToken) { return DeleteAsync(requestUri, cancellationToken); }
        Task<HttpResponseMessage> IGlobalHttpClient.DeleteAsync(string requestUri) { return DeleteAsync(requestUri); }
        Task<HttpResponseMessage> IGlobalHttpClient.DeleteAsync(Uri requestUri, CancellationToken cancellationToken) { return DeleteAsync(requestUri, cancellationToken); }
        Task<HttpResponseMessage> IGlobalHttpClient.DeleteAsync(Uri requestUri) { return DeleteAsync(requestUri); }

        Task<HttpResponseMessage> IGlobalHttpClient.GetAsync(string requestUri) { return GetAsync(requestUri); }

        /// <summary>
        /// With ResponseHeadersRead the task completes once the headers arrive and the body is read
        /// later; the overloads without an option buffer the whole body first, bounded by
        /// MaxResponseContentBufferSize.
        /// </summary>
        Task<HttpResponseMessage> IGlobalHttpClient.GetAsync(string requestUri, HttpCompletionOption completionOption) { return GetAsync(requestUri, completionOption); }

        Task<HttpResponseMessage> IGlobalHttpClient.GetAsync(string requestUri, HttpCompletionOption completionOption, CancellationToken cancellationToken) { return GetAsync(requestUri, completionOption, cancellationToken); }

        Task<HttpResponseMessage> IGlobalHttpClient.GetAsync(string requestUri, CancellationToken cancellationToken) { return GetAsync(requestUri, cancellationToken); }

        Task<HttpResponseMessage> IGlobalHttpClient.GetAsync(Uri requestUri) { return GetAsync(requestUri); }

        Task<HttpResponseMessage> IGlobalHttpClient.GetAsync(Uri requestUri, HttpCompletionOption completionOption) { return GetAsync(requestUri, completionOption); }

        Task<HttpResponseMessage> IGlobalHttpClient.GetAsync(Uri requestUri, HttpCompletionOption completionOption, CancellationToken cancellationToken) { return GetAsync(requestUri, completionOption, cancellationToken); }

        Task<HttpResponseMessage> IGlobalHttpClient.GetAsync(Uri requestUri, CancellationToken cancellationToken) { return GetAsync(requestUri, cancellationToken); }

        /// <summary>
        /// These helpers return only the content and throw HttpRequestException on a non-success
        /// status, unlike GetAsync, which returns the response for any status.
        /// </summary>
        Task<byte[]> IGlobalHttpClient.GetByteArrayAsync(string requestUri) { return GetByteArrayAsync(requestUri); }

        Task<byte[]> IGlobalHttpClient.GetByteArrayAsync(Uri requestUri) { return GetByteArrayAsync(requestUri); }

        Task<Stream> IGlobalHttpClient.GetStreamAsync(string requestUri) { return GetStreamAsync(requestUri); }

        Task<Stream> IGlobalHttpClient.GetStreamAsync(Uri requestUri) { return GetStreamAsync(requestUri); }

        Task<string> IGlobalHttpClient.GetStringAsync(string requestUri) { return GetStringAsync(requestUri); }

        Task<string> IGlobalHttpClient.GetStringAsync(Uri requestUri) { return GetStringAsync(requestUri); }

        Task<HttpResponseMessage> IGlobalHttpClient.PostAsync(string requestUri, HttpContent content) { return PostAsync(requestUri, content); }
        Task<HttpResponseMessage> IGlobalHttpClient.PostAsync(string requestUri, HttpContent content, CancellationToken cancellationToken) { return PostAsync(requestUri, content, cancellationToken); }
        Task<HttpResponseMessage> IGlobalHttpClient.PostAsync(Uri requestUri, HttpContent content) { return PostAsync(requestUri, content); }
        Task<HttpResponseMessage> IGlobalHttpClient.PostAsync(Uri requestUri, HttpContent content, CancellationToken cancellationToken) { return PostAsync(requestUri, content, cancellationToken); }

        Task<HttpResponseMessage> IGlobalHttpClient.PutAsync(string requestUri, HttpContent content) { return PutAsync(requestUri, content); }

        Task<HttpResponseMessage> IGlobalHttpClient.PutAsync(string requestUri, HttpContent content, CancellationToken cancellationToken) { return PutAsync(requestUri, content, cancellationToken); }

        Task<HttpResponseMessage> IGlobalHttpClient.PutAsync(Uri requestUri, HttpContent content) { return PutAsync(requestUri, content); }

        Task<HttpResponseMessage> IGlobalHttpClient.PutAsync(Uri requestUri, HttpContent content, CancellationToken cancellationToken) { return PutAsync(requestUri, content, cancellationToken); }

        /// <summary>
        /// An HttpRequestMessage can be sent only once; passing the same one to a second SendAsync
        /// call throws InvalidOperationException.
        /// </summary>
        Task<HttpResponseMessage> IGlobalHttpClient.SendAsync(HttpRequestMessage request) { return SendAsync(request); }

        Task<HttpResponseMessage> IGlobalHttpClient.SendAsync(HttpRequestMessage request, HttpCompletionOption completionOption) { return SendAsync(request, completionOption); }

        Task<HttpResponseMessage> IGlobalHttpClient.SendAsync(HttpRequestMessage request, HttpCompletionOption completionOption, CancellationToken cancellationToken) { return SendAsync(request, completionOption, cancellationToken); }
    }
}
