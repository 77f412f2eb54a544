using System;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// The jQuery release a traditional web module is built with.
    /// </summary>
    public enum JQueryVersion {
        NotApplicable,
        JQuery142,
        JQuery183,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use. The
        // released versions come first and in release order, since callers compare the numbers
        // to tell a newer version (1.7.2 comes before 1.8.3 but cannot take a number below it).
        Rel1_11_2 = 3,
        jQuery20 = 4,
        JQUERY_3_7_1 = 5,
        V1_7_2 = 6,
        V17ImagesEspace = 7,
        BridaNiaInternal = 8,
        Current = 9,
        Latest = 10,
        // chosen: the tree holds no value for this
        Version142 = 11
    }

    public static class JQueryVersionUtils {

        /// <summary>
        /// The version that a text names, as the enum member's name or its display name (case is
        /// ignored); NotApplicable for an empty text or one that names no version.
        /// </summary>
        public static JQueryVersion ParseFromString(string text) {
            if (string.IsNullOrWhiteSpace(text)) {
                return JQueryVersion.NotApplicable;
            }
            text = text.Trim();
            foreach (JQueryVersion version in Enum.GetValues(typeof(JQueryVersion))) {
                if (string.Equals(version.ToString(), text, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(version.DisplayName(), text, StringComparison.OrdinalIgnoreCase)) {
                    return version;
                }
            }
            return JQueryVersion.NotApplicable;
        }
    }

    public static class DisplayNames {

        /// <summary>
        /// The text shown for the version (the same table as the plugin API's DisplayNames).
        /// </summary>
        public static string DisplayName(this JQueryVersion version) {
            switch (version) {
                case JQueryVersion.JQuery183: return "1.8.3";
                case JQueryVersion.JQuery142: return "1.4.2 OS";
                case JQueryVersion.NotApplicable: return "Not Applicable";
                case JQueryVersion.Rel1_11_2: return "1.11.2";
                case JQueryVersion.jQuery20: return "2.0";
                case JQueryVersion.JQUERY_3_7_1: return "3.7.1";
                case JQueryVersion.V1_7_2: return "1.7.2";
                case JQueryVersion.V17ImagesEspace: return "1.7 Images eSpace";
                case JQueryVersion.BridaNiaInternal: return "BridaNia Internal";
                case JQueryVersion.Current: return "Current";
                case JQueryVersion.Latest: return "Latest";
                default: throw new InvalidOperationException("There's a case missing in this switch: " + version);
            }
        }
    }
}
