namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// The jQuery release a traditional web module is built with.
    /// </summary>
    public enum JQueryVersion {
        None,
        Version142,
        Latest
    }

    public static class DisplayNames {

        public static string DisplayName(JQueryVersion version) {
            switch (version) {
                case JQueryVersion.Version142: return "jQuery 1.4.2";
                case JQueryVersion.Latest: return "jQuery (latest)";
                default: return "None";
            }
        }
    }
}
