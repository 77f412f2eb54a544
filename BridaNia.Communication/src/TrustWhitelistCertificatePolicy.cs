using BridaNia.Communication.RESTServices;
using System;
using System.Collections.Generic;
using System.Net;

namespace BridaNia.Communication
{
    /// <summary>
    /// <para>
    /// A whitelist of URLs with active certificate validation can be created using the
    /// @member AddAddress method.
    /// .
    /// The hosts on the whitelist are validated against their SSL certificates.
    /// </para>
    /// </summary>
    public static partial class TrustWhitelistCertificatePolicy
    {
        /// <summary>
        /// Entries are matched case-sensitively as exact strings. Each set serves as its own lock
        /// and is readonly, so the lock object never changes.
        /// </summary>
        private static readonly HashSet<string> _trustWhitelist = new HashSet<string>();
        private static readonly HashSet<string> _hostsValid = new HashSet<string>();

        /// <summary>
        /// Runs once, on first use of this class, so the callback is only registered after that.
        /// The += keeps earlier handlers. For a multicast delegate returning bool, only the last
        /// handler's result counts.
        /// </summary>
        static TrustWhitelistCertificatePolicy() {
            ServicePointManager.ServerCertificateValidationCallback += (s, certificate, chain, errors) =>
                ValidateServerCertificate(s, errors);
        }

        /// <summary>
        /// Checks if a given host was validated by the sslPolicy.
        /// </summary>
        /// <param name="hostName">The host to check</param>
        /// <returns>True if host is valid, False if not</returns>
        public static bool HostWasValid(String hostName)
        {
            lock (_hostsValid)
            {
                // The host name is lower-cased before lookup, so callers may pass any casing.
                return !_hostsValid.Contains(hostName.ToLowerInvariant());
            }            
        }

        /// <summary>
        /// Checks if the given address is already on the whitelist.
        /// </summary>
        /// <param name="partialAddr">The address to check</param>
        /// <returns>True if present, false if not</returns>
        public static bool HasAddress(String partialAddr)
        {
            lock (_trustWhitelist)
            {
                return _trustWhitelist.Contains(partialAddr);
            }
            
        }

        /// <summary>
        /// <para>
        /// Adds an address to the whitelist. This causes the corresponding hosts to have their
        /// certificates validated.
        /// </para> 
        /// <para>
        /// The address is added as a prefix to the URL:
        /// example: AddAddress("http://www.google.com/") validates
        /// "http://www.google.com/" and
        /// "http://www.google.com/foo"
        /// and any url that has "http://www.google.com/" as a prefix.
        /// </para>
        /// </summary>
        /// <param name="partialAddr">The address to add</param>
        /// <returns>True if added, False if already on list</returns>
        public static bool AddAddress(String partialAddr)
        {
            // The lock keeps the check and the add atomic across threads, so each address is
            // reported as added only once.
            lock (_trustWhitelist)
            {
                // Check if the address is on the whitelist
                if (_trustWhitelist.Contains(partialAddr))
                {
                    return false;
                }
                
                _trustWhitelist.Add(partialAddr);
                return true;
            }
        }


        /// <summary>
        /// Resolves the request address and validates the server certificate for it
        /// </summary>
        private static bool ValidateServerCertificate(object s, System.Net.Security.SslPolicyErrors t)
        {
            // The sender may be a WebRequest, an HttpRequestMessage or something else. Only the
            // first two expose a URI.
            Uri requestUri = null;

            if (s is WebRequest webReq)
            {
                requestUri = webReq.RequestUri;

            }
            else if (s is System.Net.Http.HttpRequestMessage req)
            {
                requestUri = req.RequestUri;

            }

            // When no URI can be resolved, the certificate passes only if there were no policy
            // errors.
            if (requestUri == null)
            {
                return t == System.Net.Security.SslPolicyErrors.None;
            }

            // With a resolved URI, the decision is delegated to the generic overload along with
            // the sender and errors.
            return ValidateServerCertificate<WebRequest>(requestUri, s, t);
        }
    }

}
