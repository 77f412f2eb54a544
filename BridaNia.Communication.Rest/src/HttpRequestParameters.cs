/*
 * Bundles everything one REST call needs: the target URI, body, headers, timeout, retry and
 * error-handling switches, certificate policy, cancellation and logging. The string constructor
 * parses the URI and forwards to the Uri constructor, which fills in the defaults. After
 * construction, only the header dictionary can change, through AddAuthenticationHeader.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace BridaNia.Communication.Rest
{
    public class HttpRequestParameters
    {

        /// <summary>
        /// new Uri throws for a null string or for a string that is not an absolute URI.
        /// </summary>
        public HttpRequestParameters(string uri, object requestBody = null, IDictionary<string, string> requestHeaders = null, TimeSpan? timeout = null,
            bool retryOnCommunicationError = true, bool handleCommunicationError = true, bool allowUntrustedCertificates = false, CancellationToken cancellationToken = default,
            bool logStandardRestRequests = false)
            : this(new Uri(uri), requestBody, requestHeaders, timeout, retryOnCommunicationError, handleCommunicationError, allowUntrustedCertificates, cancellationToken, logStandardRestRequests)
        {
        }

        public HttpRequestParameters(Uri uri, object requestBody = null, IDictionary<string, string> requestHeaders = null, TimeSpan? timeout = null,
            bool retryOnCommunicationError = true, bool handleCommunicationError = true, bool allowUntrustedCertificates = false, CancellationToken cancellationToken = default,
            bool logStandardRestRequests = false)
        {
            Uri = uri;
            RequestBody = requestBody;
            // A null header map becomes an empty one, so AddAuthenticationHeader can always write
            // into it; a passed dictionary is stored as given, so added headers appear in the
            // caller's object.
            RequestHeaders = requestHeaders ?? new Dictionary<string, string>();
            // Defaults to one minute, so Timeout is never null after construction despite its
            // nullable type.
            Timeout = timeout ?? TimeSpan.FromMinutes(1L);
            RetryOnCommunicationError = retryOnCommunicationError;
            HandleCommunicationError = handleCommunicationError;
            AllowUntrustedCertificates = allowUntrustedCertificates;
            CancellationToken = cancellationToken;
            LogStandardRestRequests = logStandardRestRequests;
        }

        public Uri Uri { get; }

        /// <summary>
        /// Asks for the request to be logged like the standard REST requests of the IDE.
        /// </summary>
        public bool LogStandardRestRequests { get; }

        public object RequestBody { get; }

        public IDictionary<string, string> RequestHeaders { get; }

        public TimeSpan? Timeout { get; }

        public bool RetryOnCommunicationError { get; }

        public bool HandleCommunicationError { get; }

        public bool AllowUntrustedCertificates { get; }

        public CancellationToken CancellationToken { get; }

        /// <summary>
        /// Adds a Basic header; with user "a" and password "b" the value is "Basic YTpi" built from
        /// "a:b". An empty user leaves the headers untouched.
        /// </summary>
        public void AddAuthenticationHeader(string username, string password)
        {
            if (string.IsNullOrEmpty(username))
                return;

            // A null password interpolates as empty, so user "a" gives "a:".
            var stringToEncode = $"{username}:{password}";
            var stringEncoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(stringToEncode));
            // Indexer assignment replaces any Authorization header already present.
            RequestHeaders["Authorization"] = $"Basic {stringEncoded}";
        }
    }
}
