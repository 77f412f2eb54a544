namespace ServiceStudio.CrashAPI
{
    /// <summary>
    /// Names shared by crash reports and the links the IDE builds to its website: the query keys that carry the
    /// installation and the IDE identity (read through <c>using static</c> by the call-home links).
    /// </summary>
    public static class CrashesApi
    {
        public static class SSEnvironment
        {
            public const string InstallationId = "Adv_InstallationId"; // chosen: the tree holds no value for this
        }

        public static class TelemetryExtensions
        {
            public const string ServiceStudioId = "Adv_ServiceStudioId"; // chosen: the tree holds no value for this
        }
    }
}
