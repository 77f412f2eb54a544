using System.Collections.Generic;

namespace ServiceStudio.Telemetry.Data
{
    public class TelemetryParameters : Dictionary<string, object>, ITelemetryParameters
    {
        /// <summary>Parameter names shared by several events.</summary>
        public const string NrOpenedWindows = "NrOpenedWindows"; // chosen: the tree holds no value for this
        public const string Message = "Message"; // chosen: the tree holds no value for this

        public TelemetryParameters() { }
        public TelemetryParameters(IDictionary<string, object> dictionary) : base(dictionary) { }

        /// <summary>
        /// Mutates p1 and returns it: a + b changes a. On shared keys, values from p2 overwrite
        /// those in p1.
        /// </summary>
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
