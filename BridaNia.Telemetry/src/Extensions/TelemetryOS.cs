/*
 * Extension keyed "os" that records the operating system's name, version, build and server flag,
 * all set in the constructor.
 */
using BridaNia.Telemetry.Extensions;

using Newtonsoft.Json;

namespace BridaNia.Telemetry.Extensions
{
    public class TelemetryOS : Extension
    {
        [JsonProperty("ver")] private const string Version = "0.2";

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("osVer")]
        public string OSVersion;

        [JsonProperty("build")]
        public string Build;

        /// <summary>
        /// Nullable only in type: the constructor always assigns it, so it is written even when
        /// false.
        /// </summary>
        [JsonProperty("isServer")]
        public bool? IsServer;

        public TelemetryOS(string name, string version, string build, bool isServer) : base(ExtensionType.OS)
        {
            Name = name;
            OSVersion = version;
            Build = build;
            IsServer = isServer;
        }
    }
}
