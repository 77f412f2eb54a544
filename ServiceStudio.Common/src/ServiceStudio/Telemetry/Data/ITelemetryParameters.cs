namespace ServiceStudio.Telemetry.Data
{
    /// <summary>
    /// A set of telemetry parameters: any object whose public properties (or, for TelemetryParameters, whose
    /// entries) are sent as the parameters of a telemetry event.
    /// </summary>
    public interface ITelemetryParameters
    {
    }
}
