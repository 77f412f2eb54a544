using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;

namespace ServiceStudio.Telemetry.Events {
    /// <summary>
    /// System-level event; the type is serialized by its enum name, so renaming an enum member
    /// changes the reported value.
    /// </summary>
    public class TelemetrySystemEvent : TelemetryEvent {
        
        [JsonProperty("ver")]   // Bump this version when a breaking change is applied to event
        private const string Version = "0.1";
        
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SystemEventType Type;

        /// <summary>
        /// The computer associated with the event. The meaning of this is contextual for each SystemEventType (e.g.: the remote computer for Connect/Disconnect events).
        /// </summary>
        [JsonProperty("label")]
        public string Label;
        /// <summary>
        /// Source, target and context are free text whose meaning depends on Type.
        /// </summary>
        [JsonProperty("src")]
        public string Source;
        [JsonProperty("target")]
        public string Target;
        [JsonProperty("context")]
        public string Context;

        
        public TelemetrySystemEvent() : base(BridaNia.Telemetry.EventType.System) { }
    }
}
