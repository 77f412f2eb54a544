/*
 * A UI event naming the window, interface area and label of an interaction, with its kind given as
 * a UIEventType.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;

namespace ServiceStudio.Telemetry.Events {
    public class TelemetryUIEvent : TelemetryEvent {
        
        [JsonProperty("ver")]   // Bump this version when a breaking change is applied to event
        private const string Version = "0.1";
        
        /// <summary>
        /// StringEnumConverter writes this as the enum member name, so the data holds names rather
        /// than numbers, and renaming a member changes the reported value.
        /// </summary>
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public UIEventType Type;

        [JsonProperty("window")]
        public string Window;
        [JsonProperty("area")]
        public string InterfaceArea;
        [JsonProperty("label")]
        public string Label;

        public TelemetryUIEvent() : base(BridaNia.Telemetry.EventType.UInterface) { }
    }
}
