/*
 * Wraps an operation id in a nested object so Json.NET writes it as
 * {"scInstall":{"operationId":…}}; the outer constructor builds the inner one from the same id.
 */
using Newtonsoft.Json;

namespace BridaNia.Telemetry.Events
{
    public class CustomTelemetrySCInstall
    {
        [JsonProperty("scInstall")]
        public CustomSCInstall SCInstall;

        public CustomTelemetrySCInstall(string operationId)
        {
            SCInstall = new CustomSCInstall(operationId);
        }
    }

    public class CustomSCInstall
    {
        [JsonProperty("operationId")]
        public string OperationId;

        public CustomSCInstall(string operationId)
        {
            OperationId = operationId;
        }
    }
}
