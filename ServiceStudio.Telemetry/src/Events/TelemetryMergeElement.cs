/*
 * A merge element with its differences, actions and properties. Its fields have no JsonProperty
 * keys, so the serializer's naming decides the keys.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.Telemetry.Events
{
    public class TelemetryMergeElement
    {
        public string Key;
        public string DisplayName;
        public string Type;
        public string ParentKey;
        public string VisibleDifferences;
        public string SuggestedAction;
        public string SelectedAction;
        public IEnumerable<TelemetryMergeProperty> Properties;
    }
}
