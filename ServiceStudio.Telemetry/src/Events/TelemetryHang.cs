/*
 * A hang event, marked as an error event through ITelemetryErrorEvent. It holds a reason, flags,
 * an identifier and ThreadInfo records; each record gives a thread id, a list of ints under
 * "waitingfor" and its stack lines.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;

namespace ServiceStudio.Telemetry.Events {
    public class TelemetryHang : TelemetryEvent, ITelemetryErrorEvent {
        
        [JsonProperty("ver")]   // Bump this version when a breaking change is applied to event
        private const string Version = "0.7";

        [JsonProperty("reason")]
        public string Reason;
        /// <summary>
        /// Nullable, like IsProcessRunningElevated, so an unset value stays distinct from false.
        /// </summary>
        [JsonProperty("resurrected")]
        public bool? HasResurrected;
        [JsonProperty("infos")]
        public ThreadInfo[] ThreadInfos;
        [JsonProperty("isProcessRunningElevated")]
        public bool? IsProcessRunningElevated;
        [JsonProperty("hangId")]
        public string HangId;
        /// <summary>
        /// Not nullable, so an unset Snapshot reads as false.
        /// </summary>
        [JsonProperty("snapshot")]
        public bool Snapshot;
        
        public TelemetryHang() : base(BridaNia.Telemetry.EventType.Hang) { }
    }

    public class ThreadInfo {
        [JsonProperty("id")]
        public int Id;
        [JsonProperty("waitingfor")]
        public int[] WaitingFor;
        [JsonProperty("stack")]
        public string[] Stack;
    }

}
