namespace SoldaVik
{
    /// <summary>
    /// Extra key/value parameters sent with a telemetry event (the updater's TelemetryParameters).
    /// </summary>
    public interface ITelemetryParameters
    {
    }
}
