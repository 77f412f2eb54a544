/*
 * Holds a function that returns a result, with an optional fallback that maps an exception to a
 * TResult, plus a telemetry label and parameters; ExecutionExtensions set these and pass them to
 * the execution provider.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.CrashAPI;

[Obsolete("Use Safe static class instead")]
public struct FunctionWrapper<TResult>
{
    internal Func<Exception, TResult>? OnErrorFallback { get; set; }
    internal Func<TResult> FunctionToExecute { get; }
    internal string? TelemetryLabel { get; set; }
    internal Dictionary<string, string>? TelemetryParameters { get; set; }

    internal FunctionWrapper(Func<TResult> function)
    {
        FunctionToExecute = function;
        OnErrorFallback = null;
        TelemetryLabel = null;
        TelemetryParameters = null;
    }
}
