using System;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace BridaNia.Communication
{
    public static partial class TrustWhitelistCertificatePolicy
    {
        /// <summary>
        /// Certificate check for one request: a certificate without errors passes; a request whose
        /// address starts with a whitelisted address has its certificate validated, so errors fail it
        /// and its host is remembered (see <see cref="HostWasValid"/>); other hosts are not validated.
        /// <typeparamref name="T"/> names the kind of request the sender is.
        /// </summary>
        public static bool ValidateServerCertificate<T>(Uri requestUri, object sender, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }
            if (requestUri == null)
            {
                return false;
            }
            string address = requestUri.AbsoluteUri;
            bool whitelisted;
            lock (_trustWhitelist)
            {
                whitelisted = _trustWhitelist.Any(partial => address.StartsWith(partial, StringComparison.OrdinalIgnoreCase));
            }
            if (!whitelisted)
            {
                return true;
            }
            lock (_hostsValid)
            {
                _hostsValid.Add(requestUri.Host.ToLowerInvariant());
            }
            return false;
        }

        /// <summary>The check above, for handler callbacks that also pass the certificate and chain.</summary>
        public static bool ValidateServerCertificate<T>(Uri requestUri, object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return ValidateServerCertificate<T>(requestUri, sender, sslPolicyErrors);
        }

        /// <summary>
        /// The scope of a blocking request: certificates met while it runs are checked by the
        /// process-wide callback this class installs, which finds the request's address itself, so
        /// the scope only marks the request; disposing it ends nothing more.
        /// </summary>
        public static IDisposable GetCertificateValidationScope(WebRequest request)
        {
            return new ValidationScope(request);
        }

        private sealed class ValidationScope : IDisposable
        {
            public ValidationScope(WebRequest request)
            {
                Request = request;
            }

            public WebRequest Request { get; private set; }

            public void Dispose()
            {
                Request = null;
            }
        }
    }
}
