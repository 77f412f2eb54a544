/*
 * Keeps two process-wide sets, each behind its own lock: bad-certificate host names, which
 * HostWasValid looks up in lower case, and allowed partial addresses, matched exactly. The static
 * constructor adds a certificate callback to ServicePointManager when the class is first used.
 * That callback takes the URI from a WebRequest or HttpRequestMessage sender and passes it to
 * ValidateServerCertificate.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

namespace BridaNia.Communication.Identity
{
    public static partial class TrustWhitelistCertificatePolicy
    {
        private static readonly HashSet<string> BadCertificateHostNames = new HashSet<string>();

        private static readonly HashSet<string> AllowedHostPartialAdddresses = new HashSet<string>();

        static TrustWhitelistCertificatePolicy()
        {
            ServicePointManager.ServerCertificateValidationCallback += delegate (object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors)
            {
                return ValidateSenderCertificate(sender, sslPolicyErrors);
            };
        }

        public static bool HostWasValid(string hostName)
        {
            lock (BadCertificateHostNames)
            {
                // The lookup uses the lower-cased name, so only lower-case entries can match; a
                // null host name throws.
                return !BadCertificateHostNames.Contains(hostName.ToLowerInvariant());
            }
        }
        public static bool HasAddress(string partialAddr)
        {
            lock (AllowedHostPartialAdddresses)
            {
                return AllowedHostPartialAdddresses.Contains(partialAddr);
            }
        }
        public static bool AddAddress(string partialAddr)
        {
            lock (AllowedHostPartialAdddresses)
            {
                // The check and the add share one lock, so of two concurrent calls with the same
                // address only one returns true.
                if (AllowedHostPartialAdddresses.Contains(partialAddr)) return false;
                AllowedHostPartialAdddresses.Add(partialAddr);
            }
            return true;
        }

        private static bool ValidateSenderCertificate(object sender,
            SslPolicyErrors sslPolicyErrors)
        {
            Uri uri2 = null;
            var websReq = sender as WebRequest;
            if (websReq != null) uri2 = websReq.RequestUri;
            else
            {
                HttpRequestMessage httpReq = sender as HttpRequestMessage;
                if (httpReq != null) uri2 = httpReq.RequestUri;
            }
            // With no URI from the sender, the certificate is accepted only when there are no SSL
            // errors.
            if (uri2 == null)
                return sslPolicyErrors == SslPolicyErrors.None;
            return ValidateServerCertificate<WebRequest>(uri2, sender, sslPolicyErrors);
        }
    }
}
