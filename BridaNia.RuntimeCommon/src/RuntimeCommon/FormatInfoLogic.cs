using System.Globalization;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// The platform's fixed formats for dates and times as it writes them out (ISO order,
    /// 24-hour clock) and the culture it parses its own texts with.
    /// </summary>
    public static class FormatInfoLogic {

        public static readonly CultureInfo defaultHeCultureInfo = CultureInfo.InvariantCulture;

        public static string GetOutputDateFormatString() {
            return "yyyy-MM-dd";
        }

        public static string GetOutputTimeFormatString() {
            return "HH:mm:ss";
        }

        public static string GetOutputDateTimeFormatString() {
            return GetOutputDateFormatString() + " " + GetOutputTimeFormatString();
        }
    }
}
