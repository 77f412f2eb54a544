/*
 * Extension keyed "pscontext" holding installation, license and server context, filled by callers
 * through public fields after the empty constructor.
 */
using BridaNia.Telemetry.Extensions;

using Newtonsoft.Json;
using System.Collections.Generic;

namespace BridaNia.Telemetry.Extensions
{
    public class TelemetryPlatformServerContext : Extension
    {
        [JsonProperty("ver")] private const string Version = "0.1";

        [JsonProperty("installerId")]
        public string InstallerId;

        [JsonProperty("psVer")]
        public string PlatformServer;

        [JsonProperty("build")]
        public string Build;

        [JsonProperty("revision")]
        public string Revision;

        [JsonProperty("activationCode")]
        public string ActivationCode;

        [JsonProperty("ipp")]
        public string IPP;

        [JsonProperty("licenseType")]
        public string LicenseType;

        [JsonProperty("licenseEdition")]
        public string LicenseEdition;

        /// <summary>
        /// Null means unknown and is left out by the message's Serialize; false is written.
        /// </summary>
        [JsonProperty("sandbox")]
        public bool? Sandbox;

        [JsonProperty("applServer")]
        public string ApplicationServer;

        [JsonProperty("applServerVer")]
        public string ApplicationServerVersion;

        [JsonProperty("db")]
        public string DatabaseProvider;

        [JsonProperty("serial")]
        public string Serial;

        [JsonProperty("protocol")]
        public string Protocol;

        /// <summary>
        /// Each entry becomes one JSON property named by its key; a null dictionary leaves out the
        /// whole "featureToggles" key.
        /// </summary>
        [JsonProperty("featureToggles")]
        public IDictionary<string, string> FeatureToggles;

        /// <summary>
        /// Values are written as JSON booleans, unlike FeatureToggles, whose values stay strings.
        /// </summary>
        [JsonProperty("earlyAccessFeatures")]
        public IDictionary<string, bool> EarlyAccessFeatures;

        public TelemetryPlatformServerContext() : base(ExtensionType.PSContext)
        {
        }
    }
}
