/*
 * A login event with the outcome, timing and connection details, whose type is fixed to
 * LoginEnvironment by the constructor.
 */
using System;

using Newtonsoft.Json;
using BridaNia.Telemetry.Events;
using BridaNia.Telemetry.Extensions;

namespace ServiceStudio.Telemetry.Events
{
    public class TelemetryLoginEnvironment : TelemetryEvent
    {
        [JsonProperty("ver")]   // Bump this version when a breaking change is applied to event
        private const string Version = "0.3";

        /// <summary>
        /// Nullable, so an attempt without a measured duration differs from one of zero. Neither
        /// the key nor the field name states the unit.
        /// </summary>
        [JsonProperty("duration")]
        public int? Duration;
        [JsonProperty("success")]
        public bool Success;
        /// <summary>
        /// Set independently of Success; nothing in this class ties the message to a failed
        /// attempt.
        /// </summary>
        [JsonProperty("errorMsg")]
        public string ErrorMessage;
        [JsonProperty("isSecure")]
        public bool IsSecure;
        [JsonProperty("username")]
        public string Username;
        [JsonProperty("hostname")]
        public string Hostname;

        public TelemetryLoginEnvironment () : base(BridaNia.Telemetry.EventType.LoginEnvironment) { } 
    }
}
