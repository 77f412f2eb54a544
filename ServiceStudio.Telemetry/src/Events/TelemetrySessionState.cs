/*
 * A session event carrying status, duration, architecture, installation id, theme, auto-update and
 * OS details, with the type fixed to SessionState.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;
using BridaNia.Telemetry.Extensions;

namespace ServiceStudio.Telemetry.Events {
    public class TelemetrySessionState : TelemetryEvent {
        
        [JsonProperty("ver")]   // Bump this version when a breaking change is applied to event
        private const string Version = "0.5";
        
        /// <summary>
        /// StringEnumConverter writes the enum member's name instead of its number, so renaming a
        /// SessionStatus member changes the reported value.
        /// </summary>
        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SessionStatus Status;

        [JsonProperty("durationSec")]
        public int? DurationSeconds;
        [JsonProperty("debugDenied")]
        public bool? DebugModeDenied;
        [JsonProperty("arch")]
        public string Architecture;
        [JsonProperty("processArch")]
        public string ProcessArchitecture;
        [JsonProperty("ssId")]
        public string ServiceStudioId;
        /// <summary>
        /// AppliedTheme, RequestedTheme and UserAutoUpdateEnabled line up with the fields of
        /// UserSettings, though the key "autoUpdateEnabled" drops the "User" prefix.
        /// </summary>
        [JsonProperty("appliedTheme")]
        public string AppliedTheme;
        [JsonProperty("requestedTheme")]
        public string RequestedTheme;
        [JsonProperty("autoUpdateEnabled")]
        public bool UserAutoUpdateEnabled;
        [JsonProperty("osDescription")]
        public string OSDescription;


        public TelemetrySessionState() : base(BridaNia.Telemetry.EventType.SessionState) { }
    }
}
