/*
 * The static constructor hooks ValidateServerCertificate onto the process-wide ServicePointManager
 * callback once, so nothing is checked until some member of the type is first touched.
 * Certificates with no policy errors pass; otherwise a WebRequest's host is recorded in
 * invalidHosts and its URL is matched by prefix against registered addresses, whose callback
 * decides, and anything unmatched is rejected. Both collections are shared statics, each guarded
 * by a lock on itself.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace BridaNia.RuntimeCommon.Security {

    [ST(Translate = false)]
    public static class TrustWhitelistCertificatePolicy {

        static TrustWhitelistCertificatePolicy() {
            ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;
        }

        private static readonly Dictionary<string, RemoteCertificateValidationCallback> whitelist = new Dictionary<string, RemoteCertificateValidationCallback>();
        private static readonly HashSet<string> invalidHosts = new HashSet<string>();

        /// <summary>
        /// Hosts are stored lowercased from Uri.Authority, which keeps a non-default port, so
        /// "host:8443" is recorded and a query for "host" returns true; names never seen also
        /// return true.
        /// </summary>
        public static bool HostWasValid(string hostName) {
            lock (invalidHosts)
                return !invalidHosts.Contains(hostName.ToLowerInvariant());
        }

        public static void RemoveAddress(string partialAddr) {
            lock (whitelist)
                whitelist.Remove(partialAddr);
        }

        public static bool AddAddress(string partialAddr) {
            lock (whitelist) {
                if (whitelist.ContainsKey(partialAddr))
                    return false;
                whitelist[partialAddr] = AcceptCallback;
            }
            return true;
        }

        private static bool AcceptCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
            return true;
        }

        /// <summary>
        /// Returns false only when the same delegate is already registered; any other value
        /// replaces the entry, with null becoming AcceptCallback, so AddAddress(x, null) after
        /// AddAddress(x) still returns true.
        /// </summary>
        public static bool AddAddress(string partialAddr, RemoteCertificateValidationCallback extraCallback) {
            lock (whitelist) {
                if (whitelist.TryGetValue(partialAddr, out RemoteCertificateValidationCallback oldCallback) && oldCallback == extraCallback)
                    return false;
                whitelist[partialAddr] = extraCallback ?? AcceptCallback;
            }
            return true;
        }

        /// <summary>
        /// The host is recorded before the prefix search, so even a whitelisted host fails
        /// HostWasValid afterwards; entries in invalidHosts are never removed.
        /// </summary>
        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;

            if (sender is WebRequest request) {
                System.Uri requestUri = request.RequestUri;

                lock (invalidHosts)
                    invalidHosts.Add(requestUri.Authority.ToLowerInvariant());

                string requestUrl = requestUri.OriginalString;
                string requestAbsoluteUrl = requestUri.AbsoluteUri;
                lock (whitelist) {
                    foreach (var item in whitelist) {
                        // StartsWith(string) compares using the current culture; the first key, in
                        // dictionary enumeration order, that prefixes either URL form decides the
                        // result.
                        if (requestUrl.StartsWith(item.Key) || requestAbsoluteUrl.StartsWith(item.Key)) {
                            bool result = item.Value(sender, certificate, chain, sslPolicyErrors);
                            return result;
                        }
                    }
                }
            }
            return false;
        }
    }
}
