/*
 * A command event whose fields map to short JSON keys, with the event type fixed to Command by the
 * constructor. TelemetryBulkCommand derives from it.
 */
using System;

using Newtonsoft.Json;
using BridaNia.Telemetry.Events;

namespace ServiceStudio.Telemetry.Events {
    public class TelemetryCommand : TelemetryEvent {
        
        [JsonProperty("ver")]   // Bump this version when a breaking change is applied to event
        private const string Version = "0.1";

        [JsonProperty("desc")]
        public string Description;

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("src")]
        public string Source;

        [JsonProperty("target")]
        public string Target;

        [JsonProperty("presenter")]
        public string Presenter;

        [JsonProperty("type")]
        public string Type;

        /// <summary>
        /// Nullable, so a command with no measured duration is distinct from one that took zero
        /// milliseconds. Because it is an int, the value cannot exceed about 24.8 days
        /// (2,147,483,647 ms).
        /// </summary>
        [JsonProperty("durationMs")]
        public int? DurationMilliseconds;

        [JsonProperty("resultObjects")]
        public string[] ResultObjects;

        public TelemetryCommand() : base(BridaNia.Telemetry.EventType.Command) { }
    }
}
