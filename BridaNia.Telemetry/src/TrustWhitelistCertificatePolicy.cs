/*
 * Hooks a process-wide server certificate check that accepts certificates with no policy errors
 * and otherwise matches the request's URI against registered address prefixes. AddAddress stores a
 * callback for each prefix in a lock-guarded shared dictionary. The global check consults it only
 * for WebRequest senders and rejects URIs matching no prefix.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace BridaNia.Telemetry
{
    internal static class TrustWhitelistCertificatePolicy
    {
        static readonly Dictionary<string, RemoteCertificateValidationCallback> whitelist;

        /// <summary>
        /// Runs once before first use, so the global handler is attached the first time any member
        /// is touched.
        /// </summary>
        static TrustWhitelistCertificatePolicy()
        {
            whitelist = new Dictionary<string, RemoteCertificateValidationCallback>();
            ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificateCallback;
        }

        public static bool AddAddress(string partialAddr)
        {
            lock (whitelist)
            {
                // A prefix that is already present is left unchanged and reported with false.
                if (whitelist.ContainsKey(partialAddr))
                {
                    return false;
                }
                whitelist[partialAddr] = AcceptCallback;
            }
            return true;
        }

        static bool AcceptCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        static bool ValidateServerCertificateCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }
            // Senders that are not WebRequest instances have no URI to match, so they fail here.
            var webRequest = sender as WebRequest;
            return webRequest != null
                   && ValidateServerCertificate(webRequest.RequestUri, sender, certificate, chain, sslPolicyErrors);
        }

        // internal function for unit testing
        internal static bool ValidateServerCertificate(Uri requestUri, object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            var original = requestUri.OriginalString;
            var absolute = requestUri.AbsoluteUri;
            lock (whitelist)
            {
                foreach (var kv in whitelist)
                {
                    // Either URI form may match, and the first matching entry in dictionary
                    // enumeration decides the result.
                    if (original.StartsWith(kv.Key) || absolute.StartsWith(kv.Key))
                    {
                        return kv.Value(sender, certificate, chain, sslPolicyErrors);
                    }
                }
                return false;
            }
        }
    }
}
