using System;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Mcp
{
    /// <summary>
    /// Failure telemetry of the MCP server: each caught fault is sent as one generic system event under the caller's
    /// label, with the class it came from and the fault's type and message, so a failure that is swallowed (a busy
    /// port, a snapshot that could not be deleted, a faulted background task) still leaves a trace.
    /// </summary>
    internal static class McpTelemetry
    {
        internal const string ExceptionTypeKey = "exceptionType";
        internal const string ExceptionMessageKey = "exceptionMessage";

        public static void LogFailure(string label, string source, Exception exception)
        {
            SSTelemetry.SystemEvent.Generic(
                label,
                source: source,
                parameters: new TelemetryParameters
                {
                    { ExceptionTypeKey, exception?.GetType().FullName ?? string.Empty },
                    { ExceptionMessageKey, exception?.Message ?? string.Empty },
                });
        }
    }
}
