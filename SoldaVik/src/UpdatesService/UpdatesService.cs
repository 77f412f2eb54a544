/*
 * Talks to the updates service over HTTP. GetLatestVersion asks for the newest version using query
 * parameters and headers from RequestHandler, and passes every server certificate to a
 * caller-supplied validator. DownloadUpdate streams an installer into a file. Both first sleep a
 * random time to spread load, and both build a CustomHttpClientHandler so proxy settings apply.
 * Each call blocks on its request task and then reads the result.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SoldaVik.UpdatesService
{
    internal class UpdatesService : IUpdatesServiceCommunicationsProvider
    {
        private static readonly string UriScheme = Uri.UriSchemeHttps;
        private static readonly TimeSpan RequestTimeout = TimeSpan.FromMinutes(1);
        private const string HostName = "api.updates.example";

        private static readonly Lazy<IUpdatesServiceCommunicationsProvider> instance = new Lazy<IUpdatesServiceCommunicationsProvider>(() => new UpdatesService());
        public static IUpdatesServiceCommunicationsProvider Instance => instance.Value;

        /// <summary>
        /// Each call first waits a random number of seconds below this, to spread the load of many updaters.
        /// </summary>
        internal static int MaxRandomWaitSeconds = 180;

        /// <summary>
        /// Next excludes its upper bound, so the sleep is 1 to MaxRandomWaitSeconds-1 seconds; with
        /// the default of 180 that is at most 179 seconds per call.
        /// </summary>
        private static void WaitRandomTimeSpan() => Thread.Sleep(TimeSpan.FromSeconds(new Random().Next(1, MaxRandomWaitSeconds)));

        public LatestVersionInfo GetLatestVersion(UpdatesServiceParameters parameters, Func<Security.CertificateValidationArgs, bool> validateCertificate, string urlOverride = null)
        {
            WaitRandomTimeSpan();

            string[] queryParameters = RequestHandler.GetQueryParameters(parameters);

            // urlOverride, or an absolute http(s) EndpointBase setting, replaces the default scheme, host and base path.
            string[] resources = { parameters.EndpointVersion, parameters.EndpointName };
            string urlToUse = Uri.TryCreate(urlOverride ?? parameters.EndpointBase, UriKind.Absolute, out var baseAddress) && baseAddress.Scheme.StartsWith(Uri.UriSchemeHttp)
                ? RequestHandler.BuildUrl(baseAddress.Scheme, baseAddress.Authority, baseAddress.AbsolutePath.Trim('/'), resources, queryParameters)
                : RequestHandler.BuildUrl(UriScheme, HostName, parameters.EndpointBase, resources, queryParameters);

            var requestHeaders = RequestHandler.GetRequestHeaders(parameters);

            using var httpClientHandler = new CustomHttpClientHandler(parameters.UseProxyAuthentication, parameters.ProxyUsername, parameters.ProxyPassword);
            // The connection proceeds only when validateCertificate returns true for the request's
            // host, certificate and policy errors.
            httpClientHandler.ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) =>
                validateCertificate(new Security.CertificateValidationArgs(request.RequestUri.Host, certificate, errors));

            {
                using var httpClient = new HttpClient(httpClientHandler);
                foreach (var (name, value) in requestHeaders)
                {
                    httpClient.DefaultRequestHeaders.Add(name, value);
                }
                Task<string> requestTask = httpClient.GetStringAsync(urlToUse);

                requestTask.Wait(RequestTimeout);

                // A failed request or an unparsable reply throws out of this method, for example
                // as an AggregateException from Result.
                return RequestHandler.ParseResponse(requestTask.Result);
            }
        }

        public void DownloadUpdate(UpdatesServiceParameters parameters, TimeSpan timeout, string url, string destination)
        {
            WaitRandomTimeSpan();

            var requestHeaders = RequestHandler.GetRequestHeaders(parameters);

            using var httpClientHandler = new CustomHttpClientHandler(parameters.UseProxyAuthentication, parameters.ProxyUsername, parameters.ProxyPassword);

            using var httpClient = new HttpClient(httpClientHandler);
            foreach (var (name, value) in requestHeaders)
            {
                httpClient.DefaultRequestHeaders.Add(name, value);
            }
            using Task<Stream> stream = httpClient.GetStreamAsync(new Uri(url));
            stream.Wait(timeout);

            using var writer = new FileStream(destination, FileMode.Create);

            // The response body is copied into destination, which FileMode.Create overwrites if
            // the file already exists.
            stream.Result.CopyTo(writer);
        }
    }
}
