using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.PluginAPI.Debugger
{
    /// <summary>
    /// Sends telemetry events from debugger code. Parameters are optional, and null means the event
    /// carries none.
    /// </summary>
    public interface ITelemetryService
    {
        /// <summary>
        /// Sends a telemetry event.
        /// </summary>
        /// <param name="eventName">What Happend</param>
        /// <param name="eventEmitter">Who triggerred the event</param>
        /// <param name="parameters">Any extra parameters</param>
        void SendTelemetry(string eventName, string eventEmitter, TelemetryParameters parameters = null);
    }
}
