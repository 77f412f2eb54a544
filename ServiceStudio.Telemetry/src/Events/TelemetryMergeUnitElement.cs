/*
 * A top-level merge element that adds child elements, one level deep, because the children's type
 * has no children of its own.
 */
using System.Collections.Generic;

namespace ServiceStudio.Telemetry.Events
{
    public class TelemetryMergeUnitElement : TelemetryMergeElement
    {
        public IEnumerable<TelemetryMergeElement> Children;
    }
}
