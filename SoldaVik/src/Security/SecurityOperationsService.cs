using Newtonsoft.Json;

using SoldaVik.Logging;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace SoldaVik.Security
{
    internal class SecurityOperationsService : ISecurityOperationsProvider
    {
        private const string CertificateTransparencyLogsSearchUrl = "https://crt.sh/";

        public static ISecurityOperationsProvider Instance { get; } = new SecurityOperationsService();

        /// <summary>
        ///     Validates if the Hash of the Update File is the same as the one specified.
        /// </summary>
        /// <param name="expectedInstallerHash">The hash to validate against.</param>
        /// <param name="installerBinary">The installer file to process.</param>
        /// <returns>If the installer file matches the expected hash or not</returns>
        public bool ValidateInstallerHash(string expectedInstallerHash, string installerBinary)
        {
            // A null or empty expected hash always fails, so an update without a published hash is
            // never accepted.
            if (string.IsNullOrEmpty(expectedInstallerHash))
            {
                return false;
            }

            try
            {
                // The lock keeps other processes from changing the bytes while they are hashed. A
                // missing or busy file ends in the catch and returns false.
                using var fileStream = File.Open(installerBinary, FileMode.Open);
                fileStream.Lock(0, fileStream.Length);
                string installerChecksum = ComputeInstallerHash(fileStream);
                fileStream.Unlock(0, fileStream.Length);

                // Convert.ToHexString yields uppercase hex and == is ordinal, so the expected hash
                // must be uppercase hex too.
                return installerChecksum == expectedInstallerHash;
            }
            catch
            {
                // NOTE Ignoring every possible exception here so we don't raise an error that wouldn't be understood by the user.
                return false;
            }
        }

        /// <summary>
        ///     Validates if endpoint that provided the update installer is using a valid certificate.
        ///     - The certificate provided by the endpoint must be valid (meaning it's chain, expirations date, etc must be correct);
        ///     - The hostname of the endpoint to which we're connecting to (i.e.: the one we're validating the certificate for) must match the one specified as CN or Subject Alternative Names within the certificate;
        ///     - The certificate must be present in CT logs;
        /// </summary>
        /// <param name="args">The validation arguments.</param>
        /// <param name="timeout">The validation timeout.</param>
        /// <param name="logger">Where to log errors if any.</param>
        /// <returns>If the endpoint's certificate is valid or not</returns>
        public bool ValidateEndpointCertificate(CertificateValidationArgs args, TimeSpan timeout, ILogger logger)
        {
            try
            {
                // Any chain, name or availability error already reported by TLS rejects the
                // endpoint before the slower checks.
                if (args.Errors != System.Net.Security.SslPolicyErrors.None)
                {
                    return false;
                }
                // Verify runs chain validation again with the basic policy.
                if (!args.Certificate.Verify())
                {
                    return false;
                }
                // The certificate must appear among the non-expired log entries for the domain.
                // Serials are matched ignoring case because hex casing may differ.
                return GetCertificateTransparencyLogs(args.Domain, timeout).Any(ctl => ctl.SerialNumber.Equals(args.Certificate.SerialNumber, StringComparison.InvariantCultureIgnoreCase));
            }
            catch
            {
                // Any failure, including an unreachable log search or unreadable JSON, rejects the
                // certificate.
                logger.LogMessage(FailureMessages.UnableToValidateEndpointCertificate);
                return false;
            }
        }

        private static string ComputeInstallerHash(FileStream fileStream)
        {
            using var sha256 = SHA256.Create();
            // Rewinds so the hash covers the whole file whatever the stream's current position.
            fileStream.Position = 0;
            byte[] checksum = sha256.ComputeHash(fileStream);
            return Convert.ToHexString(checksum);
        }

        private static IEnumerable<CertificateInfo> GetCertificateTransparencyLogs(string domain, TimeSpan timeout)
        {
            using var httpClient = new HttpClient();
            string query = GetCertificateTransparencyLogsSearchQuery(domain, "json", true);
            using Task<string> requestTask = httpClient.GetStringAsync(CertificateTransparencyLogsSearchUrl + query);
            requestTask.Wait(timeout);
            return JsonConvert.DeserializeObject<IEnumerable<CertificateInfo>>(requestTask.Result);
        }

        /// <summary>
        /// Example: "host.example" gives "?q=host.example&amp;output=json&amp;exclude=expired".
        /// With excludeExpired false, the exclude value is empty.
        /// </summary>
        private static string GetCertificateTransparencyLogsSearchQuery(string query, string outputType = "json", bool excludeExpired = true)
            => $"?q={query}&output={outputType}&exclude={(excludeExpired ? "expired" : string.Empty)}";
    }
}
