namespace ServiceStudio.Telemetry.Data
{
    /// <summary>
    /// Names of telemetry attributes set in <see cref="TelemetryParameters"/> (the reference cache's timings).
    /// </summary>
    public static class TelemetryAttributeName
    {
        public const string CacheConfigurationMilliseconds = "CacheConfigurationMilliseconds"; // chosen: the tree holds no value for this
        public const string CacheRetrievalMilliseconds = "CacheRetrievalMilliseconds"; // chosen: the tree holds no value for this
    }
}
