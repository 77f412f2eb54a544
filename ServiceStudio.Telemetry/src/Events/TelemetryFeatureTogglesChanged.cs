/*
 * An event that reports feature toggle states as a map from name to boolean, with its type fixed
 * to FeatureTogglesChanged.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using BridaNia.Telemetry.Events;

namespace ServiceStudio.Telemetry.Events {
    public class TelemetryFeatureTogglesChanged : TelemetryEvent {
        
        [JsonProperty("ver")]   // Bump this version when a breaking change is applied to event
        private const string Version = "0.1";

        [JsonProperty("featureToggles")]
        public IDictionary<string, bool> FeatureToggles;

        public TelemetryFeatureTogglesChanged(IDictionary<string, bool> featureToggles) : base(BridaNia.Telemetry.EventType.FeatureTogglesChanged) {
            // Keeps the caller's dictionary reference rather than a copy, so changes made to it
            // before serialization show up in the event.
            FeatureToggles = featureToggles;
        }
    }
}
