/*
 * String helpers for shortening text in output. Truncate cuts long text and appends a note of how
 * many characters were dropped, and Mask hides everything after a short prefix.
 */
using System;

namespace ServiceStudio.Mcp.Common

{
    public static class StringExtensions
    {
        public static string Truncate(this string value, int maxLength = 256)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            if (value.Length > maxLength)
                return $"{value.Substring(0, maxLength)}[... truncated {value.Length - maxLength} characters ...]";
            return value;
        }

        public static string Mask(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            // At most 8 characters stay visible. Strings of 8 characters or fewer show no
            // characters, only "...".
            var visibleChars = value.Length > 8 ? 8 : 0;
            return value.Substring(0, visibleChars) + "...";
        }
    }
}
