using System.Diagnostics;

namespace ServiceStudio.Telemetry {
    /// <summary>
    /// Debug-level diagnostics of the model: written to the trace listeners, not sent as telemetry
    /// events.
    /// </summary>
    public static class TelemetryManager {
        /// <summary>
        /// Writes the message under "area/name" (for example "Model/ReferenceToObjectNotContained").
        /// </summary>
        public static void LogDebug(string area, string name, string message) {
            Trace.WriteLine(message, area + "/" + name);
        }
    }
}
