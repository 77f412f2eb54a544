namespace BridaNia.Telemetry
{
    /// <summary>
    /// Names of the telemetry events and parameters of the shortcut keys dialog.
    /// </summary>
    public static class Constants
    {
        // chosen: the tree holds no value for this
        public const string FILTER_TEXT = "FILTER_TEXT";
        public const string PREVIOUSLY_HAD_FILTER_TEXT = "PREVIOUSLY_HAD_FILTER_TEXT";
        public const string STATISTICS_SHORTCUT_KEYS_FILTER_NAME = "STATISTICS_SHORTCUT_KEYS_FILTER_NAME";
    }
}
