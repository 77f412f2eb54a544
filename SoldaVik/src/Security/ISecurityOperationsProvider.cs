/*
 * Checks an installer binary against an expected hash and validates an endpoint certificate within
 * a timeout.
 */
using SoldaVik.Logging;
using System;

namespace SoldaVik.Security
{
    internal interface ISecurityOperationsProvider
    {
        bool ValidateInstallerHash(string expectedHash, string installerBinary);

        bool ValidateEndpointCertificate(CertificateValidationArgs args, TimeSpan timeout, ILogger logger);
    }
}
