using System;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// The jQuery release a traditional web module is built with.
    /// </summary>
    public enum JQueryVersion {
        NotApplicable,
        JQuery142,
        JQuery183
    }

    public static class DisplayNames {

        /// <summary>
        /// The text shown for the version (the same table as the plugin API's DisplayNames).
        /// </summary>
        public static string DisplayName(JQueryVersion version) {
            switch (version) {
                case JQueryVersion.JQuery183: return "1.8.3";
                case JQueryVersion.JQuery142: return "1.4.2 OS";
                case JQueryVersion.NotApplicable: return "Not Applicable";
                default: throw new InvalidOperationException("There's a case missing in this switch: " + version);
            }
        }
    }
}
