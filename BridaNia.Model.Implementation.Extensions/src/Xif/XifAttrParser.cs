/*
 * Converts attribute text into typed values. Null or empty text never throws here: numbers give
 * zero, booleans false, enums their default, dates Constants.DefaultDateTime and keys null.
 * Integers are converted through ScriptableBuiltInFunction.TextToDecimal and truncated toward
 * zero. Date text must match an exact format.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;

namespace BridaNia.Model.Implementation.Extensions.Xif {
    public static class XifAttrParser {

        public static int GetInteger(this string attrValue) {
            // The text is trimmed first. If it converts to 12.9, truncation gives 12, and -3.7
            // gives -3. A value outside the int range makes Convert.ToInt32 throw
            // OverflowException.
            return string.IsNullOrEmpty(attrValue) ? 0 : Convert.ToInt32(Math.Truncate(ScriptableBuiltInFunction.TextToDecimal(attrValue.Trim())));
        }
        
        public static bool TryGetInteger(string attrValue, out int returnValue) {
            if (String.IsNullOrEmpty(attrValue)) {
                returnValue = 0;
                return false;
            }
            returnValue = Convert.ToInt32(Math.Truncate(ScriptableBuiltInFunction.TextToDecimal(attrValue.Trim())));
            // The method returns true only for a nonzero value, so text that converts to zero sets
            // returnValue to 0 and returns false, just like empty text.
            return returnValue != 0;
        }

        public static long GetLongInteger(string attrValue) {
            return  string.IsNullOrEmpty(attrValue) ? 0 : Convert.ToInt64(Math.Truncate(ScriptableBuiltInFunction.TextToDecimal(attrValue.Trim())));
        }
        
        public static bool TryGetLongInteger(string attrValue, out long returnValue) {
            if (String.IsNullOrEmpty(attrValue)) {
                returnValue = 0;
                return false;
            }

            returnValue = Convert.ToInt64(Math.Truncate(ScriptableBuiltInFunction.TextToDecimal(attrValue.Trim())));
            // As in TryGetInteger, a value that converts to zero also reports false.
            return returnValue != 0;
        }


        public static bool GetBoolean(this string attrValue) {
            if (attrValue == null) {
                return false;
            }

            // Matching goes through ToUpper, so "yes", "On" and "1" are true. Every other value,
            // listed or not, is false.
            switch (attrValue.ToUpper()) {
                case "TRUE":
                case "YES":
                case "ON":
                case "1":
                    return true;
                case "OFF":
                case "NO":
                case "FALSE":
                case "0":
                case "":
                    return false;
                default:
                    return false;
            }
        }

        public static Type GetEnum<Type>(string attrValue) {
            // Empty text returns default(Type) without calling ParseEnum.
            return string.IsNullOrEmpty(attrValue) ? default(Type) : attrValue.ParseEnum<Type>(true);
        }

        public static DateTime GetDateTime(this string attrValue) {
            // Expects a four-digit year and two-digit month, day, 24-hour hour, minute and second,
            // joined by dashes, a space and colons. Any other layout makes ParseExact throw
            // FormatException.
            return string.IsNullOrEmpty(attrValue) ? Constants.DefaultDateTime : DateTime.ParseExact(attrValue, "yyyy-MM-dd HH:mm:ss", Constants.DateTimeFormatProvider);
        }

        public static ObjectKey GetKey(this string attrValue) {
            return string.IsNullOrEmpty(attrValue) ? null : ObjectKey.Parse(attrValue);
        }

        public static GlobalObjectKey GetGlobalKey(string attrValue) {
            return string.IsNullOrEmpty(attrValue) ? null : GlobalObjectKey.Parse(attrValue);
        }

        public static string GetKeyInDatabaseFormat(this string attrValue) {
            // Empty text returns null before GetKey runs, so DatabaseValue is only reached with a
            // parsed key.
            return string.IsNullOrEmpty(attrValue) ? null : GetKey(attrValue).DatabaseValue();
        }

        public static string GetGlobalKeyInDatabaseFormat(this string attrValue) {
            return string.IsNullOrEmpty(attrValue) ? null : GetGlobalKey(attrValue).DatabaseValue();
        }

        public static DateTime GetDateTimeLiteral(string attrValue) {
            // These literals are wrapped in # characters, and the single-letter specifiers accept
            // one- or two-digit month, day, hour, minute and second.
            return string.IsNullOrEmpty(attrValue) ? Constants.DefaultDateTime : DateTime.ParseExact(attrValue, "#yyyy-M-d H:m:s#", Constants.DateTimeFormatProvider);
        }

        public static DateTime GetTimeLiteral(string attrValue) {
            // The literal has no date part, so ParseExact fills in the current date.
            return string.IsNullOrEmpty(attrValue) ? Constants.DefaultDateTime : DateTime.ParseExact(attrValue, "#H:m:s#", Constants.DateTimeFormatProvider);
        }

        public static DateTime GetDateLiteral(string attrValue) {
            return string.IsNullOrEmpty(attrValue) ? Constants.DefaultDateTime : DateTime.ParseExact(attrValue, "#yyyy-M-d#", Constants.DateTimeFormatProvider);
        }

        public static decimal GetDecimal(this string attrValue) {
            // Parses with Constants.DoubleFormatProvider instead of the current culture, and text
            // that does not parse throws.
            return string.IsNullOrEmpty(attrValue) ? decimal.Zero : decimal.Parse(attrValue, Constants.DoubleFormatProvider);
        }
    }
}
