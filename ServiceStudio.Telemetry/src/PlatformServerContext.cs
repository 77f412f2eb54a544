/*
 * Plain field bag for server settings, with no logic or validation.
 */
namespace ServiceStudio.Telemetry
{
    public class PlatformServerContext
    {
        public string PlatformServerVersion;
        public string ActivationCode;
        public string IPP;
        public string LicenseType;
        public string LicenseEdition;
        /// <summary>
        /// The only non-string field, so it defaults to false when unset.
        /// </summary>
        public bool Sandbox;
        public string ApplicationServer;
        public string ApplicationServerVersion;
        public string DB;
        public string Protocol;
        public string Serial;
    }
}
