using System.Collections.Generic;

namespace ServiceStudio.Telemetry.Data
{
    public class TelemetryParameters : Dictionary<string, object>, ITelemetryParameters
    {
        public TelemetryParameters() { }
        public TelemetryParameters(IDictionary<string, object> dictionary) : base(dictionary) { }

        public static TelemetryParameters operator +(TelemetryParameters p1, TelemetryParameters p2)
        {
            foreach (var parameter in p2)
            {
                p1[parameter.Key] = parameter.Value;
            }

            return p1;
        }
    }
}
