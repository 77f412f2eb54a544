/*
 * Adapts the plugin telemetry to ITelemetryService. SendTelemetry passes the event name, emitter
 * and optional parameters unchanged to the wrapped Telemetry's Event method, including a null for
 * the parameters.
 */
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.Telemetry;

namespace ServiceStudio.Presenter.Debugger.Services
{
    public class TelemetryService: ITelemetryService
    {
        private readonly PluginAPI.Telemetry.Telemetry telemetry;

        public TelemetryService(PluginAPI.Telemetry.Telemetry telemetry)
        {
            this.telemetry = telemetry;
        }

        public void SendTelemetry(string eventName, string eventEmitter, TelemetryParameters parameters = null)
        {
            telemetry.Event(eventName, eventEmitter, parameters);
        }
    }
}
