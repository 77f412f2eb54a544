/*
 * Fetches latest-version information, checking the certificate through a caller-supplied callback
 * and optionally using an override URL, and downloads updates within a timeout.
 */
using SoldaVik.Security;
using System;

#nullable disable

namespace SoldaVik.UpdatesService
{
    internal interface IUpdatesServiceCommunicationsProvider
    {
        LatestVersionInfo GetLatestVersion(UpdatesServiceParameters parameters,
            Func<CertificateValidationArgs, bool> validateCertificate, string urlOverride = null);

        void DownloadUpdate(UpdatesServiceParameters parameters, TimeSpan timeout, string url, string destination);
    }
}
