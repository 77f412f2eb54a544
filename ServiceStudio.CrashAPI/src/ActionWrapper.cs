/*
 * Holds an action to run together with an optional error fallback and a telemetry label and
 * parameters, which ExecutionExtensions fill in and hand to the execution provider.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.CrashAPI;

[Obsolete("Use Safe static class instead")]
public struct ActionWrapper
{
    internal Action<Exception>? OnErrorFallback { get; set; }
    internal Action ActionToExecute { get; }
    internal string? TelemetryLabel { get; set; }
    internal Dictionary<string, string>? TelemetryParameters { get; set; }

    internal ActionWrapper(Action action)
    {
        ActionToExecute = action;
        OnErrorFallback = null;
        TelemetryLabel = null;
        TelemetryParameters = null;
    }
}
