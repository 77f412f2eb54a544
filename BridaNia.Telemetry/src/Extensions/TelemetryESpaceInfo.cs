/*
 * Extension keyed "espaceinfo" carrying one espace type string, which callers assign after
 * construction.
 */
using BridaNia.Telemetry.Extensions;

using Newtonsoft.Json;

namespace BridaNia.Telemetry.Extensions
{
    public class TelemetryESpaceInfo : Extension
    {
        [JsonProperty("ver")] private const string Version = "0.2";

        [JsonProperty("espaceType")]
        public string ESpaceType;

        public TelemetryESpaceInfo() : base(ExtensionType.ESpaceInfo)
        {}
    }
}
