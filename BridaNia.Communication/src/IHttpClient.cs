/*
 * Mirrors the public members of System.Net.Http.HttpClient as an interface, so code can depend on
 * it instead of the concrete class. Overloads pair string and Uri targets with optional completion
 * options and cancellation tokens, and each send method returns a task.
 */
namespace BridaNia.Communication;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

internal interface IHttpClient
{
    HttpRequestHeaders DefaultRequestHeaders { get; }
    /// <summary>
    /// As on HttpClient, relative request URIs resolve against this base, and a relative URI with
    /// no base set fails when sent.
    /// </summary>
    Uri BaseAddress { get; set; }
    /// <summary>
    /// Upper bound in bytes for buffered response content; on HttpClient a larger body makes the
    /// request fail.
    /// </summary>
    long MaxResponseContentBufferSize { get; set; }
    /// <summary>
    /// Per-request time limit; on HttpClient its expiry cancels the request's task.
    /// </summary>
    TimeSpan Timeout { get; set; }
    /// <summary>
    /// On HttpClient this cancels every request still pending on the instance, not just one.
    /// </summary>
    void CancelPendingRequests();
    Task<HttpResponseMessage> DeleteAsync(Uri requestUri, CancellationToken cancellationToken);
    Task<HttpResponseMessage> DeleteAsync(string requestUri, CancellationToken cancellationToken);
    Task<HttpResponseMessage> DeleteAsync(string requestUri);
    Task<HttpResponseMessage> DeleteAsync(Uri requestUri);
    Task<HttpResponseMessage> GetAsync(string requestUri);
    /// <summary>
    /// ResponseHeadersRead completes once headers arrive and leaves the body in the content;
    /// ResponseContentRead waits for the whole body.
    /// </summary>
    Task<HttpResponseMessage> GetAsync(string requestUri, HttpCompletionOption completionOption);
    Task<HttpResponseMessage> GetAsync(string requestUri, HttpCompletionOption completionOption, CancellationToken cancellationToken);
    Task<HttpResponseMessage> GetAsync(string requestUri, CancellationToken cancellationToken);
    Task<HttpResponseMessage> GetAsync(Uri requestUri);
    Task<HttpResponseMessage> GetAsync(Uri requestUri, HttpCompletionOption completionOption);
    Task<HttpResponseMessage> GetAsync(Uri requestUri, HttpCompletionOption completionOption, CancellationToken cancellationToken);
    Task<HttpResponseMessage> GetAsync(Uri requestUri, CancellationToken cancellationToken);
    Task<byte[]> GetByteArrayAsync(string requestUri);
    Task<byte[]> GetByteArrayAsync(Uri requestUri);
    Task<Stream> GetStreamAsync(string requestUri);
    Task<Stream> GetStreamAsync(Uri requestUri);
    Task<string> GetStringAsync(string requestUri);
    Task<string> GetStringAsync(Uri requestUri);
    Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content);
    Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content, CancellationToken cancellationToken);
    Task<HttpResponseMessage> PostAsync(Uri requestUri, HttpContent content);
    Task<HttpResponseMessage> PostAsync(Uri requestUri, HttpContent content, CancellationToken cancellationToken);
    Task<HttpResponseMessage> PutAsync(string requestUri, HttpContent content);
    Task<HttpResponseMessage> PutAsync(string requestUri, HttpContent content, CancellationToken cancellationToken);
    Task<HttpResponseMessage> PutAsync(Uri requestUri, HttpContent content);
    Task<HttpResponseMessage> PutAsync(Uri requestUri, HttpContent content, CancellationToken cancellationToken);
    /// <summary>
    /// Takes a full request message for methods or headers the helpers do not cover; on HttpClient
    /// one message can be sent only once.
    /// </summary>
    Task<HttpResponseMessage> SendAsync(HttpRequestMessage request);
    Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption completionOption);
    Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption completionOption,
        CancellationToken cancellationToken);
    Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken);
}
