/*
 * Bundles the inputs of one authenticated HTTP call (target URI, login info, optional body,
 * timeout, certificate-check flag and cancellation token) into an object whose values are fixed by
 * the constructor.
 */
using System;
using System.Security.Authentication;
using System.Threading;
using BridaNia.Communication.Login;

namespace BridaNia.Communication.RESTServices.Identity
{
    public class AuthenticatedHttpRequestParameters
    {
        /// <summary>
        /// Only uri and loginInfo are required; timeout stays null when omitted, certificate checks
        /// stay on by default, and the default token never cancels.
        /// </summary>
        public AuthenticatedHttpRequestParameters(string uri, ILoginInfoBase loginInfo, object requestBody = null, TimeSpan? timeout = null,
            bool ignoreCertificateValidation = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            Uri = uri;
            LoginInfo = loginInfo;
            RequestBody = requestBody;
            Timeout = timeout;
            IgnoreCertificateValidation = ignoreCertificateValidation;
            CancellationToken = cancellationToken;
        }

        public string Uri { get; }
        public ILoginInfoBase LoginInfo { get; }
        public object RequestBody { get; }
        public TimeSpan? Timeout { get; }
        public bool IgnoreCertificateValidation { get; }
        public CancellationToken CancellationToken { get; }
    }
}
