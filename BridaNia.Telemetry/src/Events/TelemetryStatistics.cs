/*
 * A Statistics event whose payload type T is chosen by the caller; Json.NET writes whatever T
 * holds under "statistics", beside the name and description.
 */
using Newtonsoft.Json;

namespace BridaNia.Telemetry.Events
{
    /// <summary>
    /// Named figures (durations, counts) gathered by the caller.
    /// </summary>
    public class TelemetryStatistics<T> : TelemetryEvent
    {
        [JsonProperty("ver")] private const string Version = "0.1";

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("description")]
        public string Description;

        [JsonProperty("statistics")]
        public T Statistics;

        public TelemetryStatistics() : base(EventType.Statistics)
        {}
    }
}
