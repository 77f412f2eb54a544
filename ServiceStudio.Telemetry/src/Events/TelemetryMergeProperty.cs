/*
 * Records one property difference of a merge element, with suggested and selected actions, state
 * flags, and its text conflicts as TelemetryMergeText ranges.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.Telemetry.Events
{
    public class TelemetryMergeProperty
    {
        public string Property;
        public string Differences;
        public string SuggestedAction;
        public string SelectedAction;
        public bool IsVisibleDifference;
        public string Type;
        public bool IsText;
        public bool HasChanged;
        public bool IsPristine;
        public IEnumerable<TelemetryMergeText> TextConflicts;
    }
}
