/*
 * Sends plugin telemetry events through one Telemetry client created for the assembly that
 * contains SapClient. Each event is tagged with a fixed looked-up string, and a null parameter set
 * is replaced by an empty one.
 */
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugin.SAP.Telemetry
{
    public static class TelemetryHelper
    {
        public static void SendTelemetryEvent(string eventName, TelemetryParameters parameters)
        {
            if (parameters == null)
            {
                parameters = new TelemetryParameters();
            }
            telemetryClient.Event(eventName, StringLookup.GetString(1383), parameters);
        }

        internal const string EventName = "SapGatewaySAPRequestEvent";

        /// <summary>
        /// Static and readonly, so the client is created once when the class is first used and then
        /// shared by every call.
        /// </summary>
        private static readonly global::ServiceStudio.PluginAPI.Telemetry.Telemetry telemetryClient = new global::ServiceStudio.PluginAPI.Telemetry.Telemetry(typeof(SapClient).Assembly);
    }
}
