/*
 * Sends a generic telemetry system event marking the start of screen template loading, tagged with
 * the type of the target's owner eSpace.
 */
using ServiceStudio.Model;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.BuiltInBehaviors.Commands
{
    internal static class FlowCommandsTelemetryHelpers
    {
        public static void SendScreenTemplatesLoadingStarted(AbstractObject target)
        {
            string generalMessage = "Screen Templates Loading Started";

            // The target needs an owner eSpace, because its type becomes the "espaceType"
            // parameter.
            TelemetryParameters parameters = new TelemetryParameters
            {
                { "eventName", "Screen Templates" },
                { "espaceType", target.OwnerESpace.ESpaceType.ToString() }
            };
                
            SSTelemetry.SystemEvent.Generic(generalMessage, null, null, null, parameters);
        }
    }
}
