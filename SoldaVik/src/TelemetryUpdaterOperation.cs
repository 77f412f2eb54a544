/*
 * Telemetry event for one updater step; Newtonsoft.Json writes its fields under the short names
 * given in the JsonProperty attributes. UpdaterTelemetry fills it from a log message plus the
 * channel, system and architecture strings it caches.
 */
using System;
using BridaNia.Telemetry.Events;
using BridaNia.Telemetry;
using Newtonsoft.Json;

namespace SoldaVik
{
    public class TelemetryUpdaterOperation : TelemetryEvent
    {
        [JsonProperty("ver")]
        private const string Version = "0.5";
        [JsonProperty("eventName")]
        private const string Name = "SoldaVik";
        [JsonProperty("id")]
        public string Id;
        [JsonProperty("type")]
        public string Type;
        [JsonProperty("channel")]
        public string Channel;
        [JsonProperty("os")]
        public string OperatingSystem;
        [JsonProperty("osArch")]
        public string OperatingSystemArchitecture;
        [JsonProperty("processArch")]
        public string ProcessArchitecture;
        [JsonProperty("updateId")]
        public string UpdateId;

        /// <summary>
        /// Tags the event with the SoldaVik event type through the base constructor.
        /// </summary>
        public TelemetryUpdaterOperation() : base(EventType.SoldaVik) { }
    }
}
