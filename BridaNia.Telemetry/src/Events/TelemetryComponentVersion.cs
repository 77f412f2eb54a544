/*
 * Describes one component's version as a system event: the constructor copies the product name,
 * compilation id, component name, file name and version into public fields that Json.NET writes
 * under short keys.
 */
using System;

using Newtonsoft.Json;

namespace BridaNia.Telemetry.Events
{
    public class TelemetryComponentVersion : TelemetryEvent
    {
        [JsonProperty("ver")] private const string Version = "0.2";

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("compilationId")]
        public string CompilationId;

        [JsonProperty("componentName")]
        public string ComponentName;

        [JsonProperty("componentVersion")]
        public string ComponentVersion;

        [JsonProperty("fileName")]
        public string FileName;

        /// <summary>
        /// Always tags the event as EventType.SystemEvent. The argument order puts fileName before
        /// componentVersion, so swapping them mislabels both without any error.
        /// </summary>
        public TelemetryComponentVersion(string productName,
                                         string compilationId,
                                         string componentName,
                                         string fileName,
                                         string componentVersion) : base(EventType.SystemEvent)
        {
            Name = productName;
            CompilationId = compilationId;
            ComponentName = componentName;
            FileName = fileName;
            ComponentVersion = componentVersion;
        }
    }
}
