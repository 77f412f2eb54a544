/*
 * A string-keyed parameter dictionary whose + operator copies the right operand's entries into the
 * left one.
 */
using System.Collections.Generic;

namespace ServiceStudio.Telemetry.Data
{
    public class TelemetryParameters : Dictionary<string, object>, ITelemetryParameters
    {
        public static TelemetryParameters operator +(TelemetryParameters p1, TelemetryParameters p2)
        {
            foreach (var item in p2)
            {
                p1[item.Key] = item.Value;
            }

            // Returns p1 itself, now changed; for duplicate keys, p2's value wins.
            return p1;
        }
    }
}
