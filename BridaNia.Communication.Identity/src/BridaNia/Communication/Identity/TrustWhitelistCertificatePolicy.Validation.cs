using System;
using System.Net.Security;

namespace BridaNia.Communication.Identity
{
    public static partial class TrustWhitelistCertificatePolicy
    {
        /// <summary>
        /// Certificate check for one request: a certificate without errors passes; a host whose address
        /// starts with a whitelisted address has its certificate validated, so errors fail it and the
        /// host is remembered as bad (see <see cref="HostWasValid"/>); other hosts are not validated.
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
            lock (AllowedHostPartialAdddresses)
            {
                whitelisted = AllowedHostPartialAdddresses.Any(partial => address.StartsWith(partial, StringComparison.OrdinalIgnoreCase));
            }
            if (!whitelisted)
            {
                return true;
            }
            lock (BadCertificateHostNames)
            {
                BadCertificateHostNames.Add(requestUri.Host.ToLowerInvariant());
            }
            return false;
        }
    }
}
