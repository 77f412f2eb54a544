/*
 * Asynchronous send contract that exposes its Timeout and takes CustomHttpRequestMessage, so each
 * request carries its own AllowUntrustedCertificate flag.
 */
using ServiceStudio.ServerCommunications.API.REST.HttpClientInvoker;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.ServerCommunications.API
{
    public interface IHttpClientInvoker
    {
        TimeSpan Timeout { get; }
        Task<HttpResponseMessage> SendAsync(CustomHttpRequestMessage request, CancellationToken cancellationToken);
    }
}
