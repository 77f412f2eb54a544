namespace BridaNia.Telemetry {
    /// <summary>
    /// Keys under which events carry their data.
    /// </summary>
    public static class TelemetryTags {
        public static class EventData {
            // chosen: the tree holds no value for this (each key is its own name)
            public static class Fields {
                public const string IsCollapsed = "IsCollapsed";
                public const string IsExpanded = "IsExpanded";
                public const string IsSearchMode = "IsSearchMode";
                public const string SearchInOtherModules = "SearchInOtherModules";
                public const string SearchToken = "SearchToken";
            }
        }
    }
}
