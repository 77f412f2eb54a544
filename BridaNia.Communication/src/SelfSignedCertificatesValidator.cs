/*
 * Validates X.509 certificates for communication channels and lets callers accept untrusted ones
 * outright. When untrusted certificates are not allowed, Validate runs Verify and throws a
 * CommunicationException if it fails. Verify uses the plain certificate check unless a feature
 * flag switches it to a chain build that tolerates an unknown revocation status.
 */
using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.Communication.Identity.Exceptions;

namespace BridaNia.Communication
{
    public class SelfSignedCertificatesValidator : X509CertificateValidator
    {
        readonly bool allowUntrustedCertificates;

        public SelfSignedCertificatesValidator(bool allowUntrustedCertificates)
        {
            this.allowUntrustedCertificates = allowUntrustedCertificates;
        }

        /// <summary>
        /// False whenever FeaturesProvider is not initialized, so the plain certificate check is
        /// used until features are loaded.
        /// </summary>
        public bool AllowUnknownCertificateRevocationStatus
        {
            get
            {
                return FeaturesProvider.IsInitialized && FeaturesProvider.Values.FixCertificateValidationWhenRevocationStatusUnknown;
            }
        }

        public override void Validate(X509Certificate2 certificate)
        {            
            // With allowUntrustedCertificates true, the certificate is accepted without any check.
            if (!allowUntrustedCertificates && !Verify(certificate))
            {
                throw new CommunicationException("The certificate cannot be verified as a valid certificate. Check xfsCommunication settings to allow self-signed certificates."); //no translation, only reason is whether you allow untrusted certificates
            }
        }

        bool Verify(X509Certificate2 c)
        {
            if (!AllowUnknownCertificateRevocationStatus)
            {
                return c.Verify();
            }

            using (X509Chain chain = new X509Chain())
            {
                chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                // Revocation is checked online, but an unknown revocation result for the end
                // certificate or for any authority does not fail the chain.
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown;

                try
                {
                    return chain.Build(c);
                }
                catch(System.Exception ex)
                {
                    throw new CommunicationException("Error validating certificate", ex);
                }
            }
        }         
    }
}
