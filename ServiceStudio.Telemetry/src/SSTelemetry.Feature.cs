namespace ServiceStudio.Telemetry {
    public partial class SSTelemetry {
        /// <summary>
        /// The names of the IDE features that statistics events describe (their description).
        /// </summary>
        public static class Feature {
            public const string USERSETTINGS = "UserSettings";
        }
    }
}
