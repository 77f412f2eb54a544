/*
 * Extends the command event with a count and a total duration in milliseconds, and implements
 * ITelemetryBulkEvent over its own type. Unlike the inherited fields, these two properties carry
 * no JsonProperty keys.
 */
using Newtonsoft.Json;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Telemetry.Events {
    [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "BridaNia.Telemetry is a closed source project, but appears in Analysis since the nuget is imported in build-time")]
    public class TelemetryBulkCommand : TelemetryCommand, ITelemetryBulkEvent<TelemetryBulkCommand> {
        public int Count { get; set; }
        public int TotalDurationMilliseconds { get; set; }
    }
}
