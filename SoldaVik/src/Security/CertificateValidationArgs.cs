/*
 * Immutable bundle for one TLS certificate check: the host contacted, the server certificate and
 * the policy errors already found. UpdatesService builds it in its server-certificate callback.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace SoldaVik.Security
{
    internal class CertificateValidationArgs
    {
        internal string Domain { get; }
        internal X509Certificate2 Certificate { get; }
        internal SslPolicyErrors Errors { get; }

        internal CertificateValidationArgs(string domain, X509Certificate2 certificate, SslPolicyErrors errors)
        {
            Domain = domain;
            Certificate = certificate;
            Errors = errors;
        }
    }
}
