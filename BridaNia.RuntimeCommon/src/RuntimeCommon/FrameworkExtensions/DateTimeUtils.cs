using System;
using System.Globalization;

namespace BridaNia.FrameworkExtensions {

    public static class DateTimeUtils {

        /// <summary>
        /// The date and time as the IDE shows them to the user, in the current culture: the short date and the time
        /// (hours and minutes, or with seconds when includeSeconds is set). The value is shown as given; callers convert
        /// server times to local time first.
        /// </summary>
        public static string GetDateTimeString(this DateTime dateTime, bool includeSeconds = false) {
            // chosen: the tree holds no value for this (what the flag adds to the text)
            return dateTime.ToString(includeSeconds ? "G" : "g", CultureInfo.CurrentCulture);
        }
    }
}
