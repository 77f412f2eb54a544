/*
 * Gives static access to the default endpoints and times named operations. StartOperation creates
 * and starts a TelemetryOperation; StopOperation ends it and queues it through Notify.
 */
using System.Collections.Generic;
using BridaNia.Telemetry.Extensions;
using BridaNia.Telemetry.Events;

namespace BridaNia.Telemetry {
    public partial class Telemetry : ITelemetry {
        /// <summary>
        /// Returns the built-in constant and ignores any endpoint override.
        /// </summary>
        public static string GetEndpointUrlDev() {
            return EndpointUrlDev;
        }

        public static string GetEndpointUrlProd() {
            return EndpointUrlProd;
        }

        public TelemetryOperation StartOperation(string operationName, string operationId = null) {
            TelemetryOperation operation = new TelemetryOperation {
                Name = operationName,
                OperationId = operationId,
            };
            operation.StartOperation();
            return operation;
        }

        public void StopOperation(TelemetryOperation operation, APIEnvironment environment, bool success, string result, Dictionary<string, string> extraInfo, Extensions.Extension[] ext, Channel channel = Channel.Stable) { 
            operation.EndOperation(success, result);
            // The operation itself is the event, and extraInfo travels as the custom payload.
            Notify(operation, environment, null, null, ext, extraInfo, null, channel);
        }
    }
}
