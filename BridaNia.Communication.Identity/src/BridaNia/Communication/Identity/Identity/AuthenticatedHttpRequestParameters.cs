/*
 * Immutable set of inputs for one authenticated HTTP request: the target URI, the login
 * information, an optional body, timeout and cancellation token, and switches for certificate
 * checking, cookies and redirects.
 */
using System;
using System.Threading;
using BridaNia.Communication.Identity.Login;

namespace BridaNia.Communication.Identity.Identity
{
    public class AuthenticatedHttpRequestParameters {
        /// <summary>
        /// Omitted arguments mean no body, a null timeout, certificate validation kept, no
        /// cancellation, no cookies and redirects followed; no argument is checked for null.
        /// </summary>
        public AuthenticatedHttpRequestParameters(string uri, ILoginInfoBase loginInfo, object requestBody = null, TimeSpan? timeout = null, bool ignoreCertificateValidation = false, CancellationToken cancellationToken = default(CancellationToken), bool useCookies = false, bool acceptRedirects = true)
        {
            Uri = uri;
            LoginInfo = loginInfo;
            RequestBody = requestBody;
            Timeout = timeout;
            IgnoreCertificateValidation = ignoreCertificateValidation;
            CancellationToken = cancellationToken;
            UseCookies = useCookies;
            AcceptRedirects = acceptRedirects;
        }
        public string Uri { get; }
        public ILoginInfoBase LoginInfo { get; }
        public object RequestBody { get; }
        public TimeSpan? Timeout { get; }
        public Boolean IgnoreCertificateValidation { get; }
        public CancellationToken CancellationToken { get; }
        public bool UseCookies { get; }
        /// <summary>Whether a redirect reply is followed (the database and activation clients ask for it per call).</summary>
        public bool AcceptRedirects { get; }
    }
}
