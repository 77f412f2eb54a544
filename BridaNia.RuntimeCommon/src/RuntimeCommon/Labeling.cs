namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// Product-level settings of this build of the tools.
    /// </summary>
    public static class Labeling {

        /// <summary>
        /// Base address of the product's help site (documentation links are built on it).
        /// </summary>
        public static string HelpBaseURL {
            get { return "https://help.vendor.example"; }
        }

        /// <summary>
        /// Whether the IDE may talk to the product's servers without asking (this build does).
        /// </summary>
        public static bool AllowSilentNotifications {
            get { return true; }
        }
    }
}
