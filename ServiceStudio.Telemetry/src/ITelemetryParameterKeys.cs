namespace ServiceStudio.Telemetry {
    /// <summary>
    /// Names of the telemetry parameters that describe an error (the keys of a TelemetryParameters set).
    /// </summary>
    public interface ITelemetryParameterKeys {
        const string ERROR_MESSAGE = "errorMsg";
        const string ERROR_STACKTRACE = "errorStackTrace";
    }

    /// <summary>
    /// The parameter keys every telemetry event may carry; the error keys are the ones of ITelemetryParameterKeys.
    /// </summary>
    public interface ITelemetryDefaultParameterKeys {
        const string ERROR_MESSAGE = ITelemetryParameterKeys.ERROR_MESSAGE;
        const string ERROR_STACKTRACE = ITelemetryParameterKeys.ERROR_STACKTRACE;
    }
}
