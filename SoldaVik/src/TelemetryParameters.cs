/*
 * String dictionary whose + operator writes every pair of the right operand into the left one,
 * overwriting duplicate keys, and returns that same left instance.
 */
using System.Collections.Generic;

namespace SoldaVik
{
    public class TelemetryParameters : Dictionary<string, string>, ITelemetryParameters
    {
        public static TelemetryParameters operator +(TelemetryParameters p1, TelemetryParameters p2)
        {
            foreach (var pair in p2)
            {
                p1[pair.Key] = pair.Value;
            }
            return p1;
        }
    }
}
