using System;
using System.Globalization;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// Built-in functions of the platform's expression language that the model evaluates itself.
    /// </summary>
    public static class ScriptableBuiltInFunction {

        /// <summary>
        /// The number written in the text (invariant culture, e.g. "3.9", "-12", "1e3"); 0 when the
        /// text is not a number, as the built-in function does.
        /// </summary>
        public static decimal TextToDecimal(string text) {
            return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal value) ? value : 0m;
        }

        /// <summary>
        /// The null value of a date, time or date time: #1900-01-01#.
        /// </summary>
        public static DateTime NullDate() {
            return new DateTime(1900, 1, 1);
        }

        /// <summary>
        /// The date time written in the text as yyyy-MM-dd HH:mm:ss, with '-', '/' or '.' between
        /// the date parts; a date alone gives midnight. Any other text gives the null date.
        /// </summary>
        public static DateTime TextToDateTime(string text) {
            return DateTime.TryParseExact(text == null ? null : text.Trim(), DateTimeTextFormats, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out DateTime value) ? value : NullDate();
        }

        private static readonly string[] DateTimeTextFormats = {
            "yyyy-MM-dd HH:mm:ss", "yyyy/MM/dd HH:mm:ss", "yyyy.MM.dd HH:mm:ss", "yyyy-MM-dd", "yyyy/MM/dd", "yyyy.MM.dd"
        };

        private static readonly string[] DateTextFormats = { "yyyy-MM-dd", "yyyy/MM/dd", "yyyy.MM.dd" };

        private static readonly string[] TimeTextFormats = { "HH:mm:ss", "H:mm:ss", "HH:mm", "H:mm" };

        /// <summary>
        /// The date written in the text as yyyy-MM-dd ('-', '/' or '.' between the parts), at
        /// midnight; any other text gives the null date.
        /// </summary>
        public static DateTime TextToDate(string text) {
            return DateTime.TryParseExact(text == null ? null : text.Trim(), DateTextFormats, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out DateTime value) ? value.Date : NullDate();
        }

        /// <summary>
        /// The time written in the text as HH:mm:ss (or HH:mm), on the null date; any other text
        /// gives the null date.
        /// </summary>
        public static DateTime TextToTime(string text) {
            return DateTime.TryParseExact(text == null ? null : text.Trim(), TimeTextFormats, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out DateTime value) ? NullDate().Add(value.TimeOfDay) : NullDate();
        }

        /// <summary>True when the text is a whole number that fits in 32 bits, e.g. "42" or "-7".</summary>
        public static bool TextToIntegerValidate(string text) {
            return int.TryParse(text == null ? null : text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _);
        }

        /// <summary>True when the text is a whole number that fits in 64 bits, e.g. "5000000000".</summary>
        public static bool TextToLongIntegerValidate(string text) {
            return long.TryParse(text == null ? null : text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _);
        }

        /// <summary>True when the text is a number with an optional '.' decimal part, e.g. "4.2".</summary>
        public static bool TextToDecimalValidate(string text) {
            return decimal.TryParse(text == null ? null : text.Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint,
                CultureInfo.InvariantCulture, out _);
        }

        /// <summary>True when TextToDateTime reads the text as a date time (or a date).</summary>
        public static bool TextToDateTimeValidate(string text) {
            return DateTime.TryParseExact(text == null ? null : text.Trim(), DateTimeTextFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }

        /// <summary>True when TextToDate reads the text as a date.</summary>
        public static bool TextToDateValidate(string text) {
            return DateTime.TryParseExact(text == null ? null : text.Trim(), DateTextFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }

        /// <summary>True when TextToTime reads the text as a time.</summary>
        public static bool TextToTimeValidate(string text) {
            return DateTime.TryParseExact(text == null ? null : text.Trim(), TimeTextFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }

        /// <summary>The value as yyyy-MM-dd HH:mm:ss, the form TextToDateTime reads.</summary>
        public static string DateTimeToText(DateTime value) {
            return value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>The date part as yyyy-MM-dd, the form TextToDate reads.</summary>
        public static string DateToText(DateTime value) {
            return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>The time part as HH:mm:ss, the form TextToTime reads.</summary>
        public static string TimeToText(DateTime value) {
            return value.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value as text after the currency symbol, with decimalDigits after the decimal
        /// separator and groupSeparator between the thousands; halves round up, e.g.
        /// FormatCurrency(12345.67, "$", 2, ",", ".") = "$12.345,67".
        /// </summary>
        public static string FormatCurrency(decimal value, string symbol, int decimalDigits, string decimalSeparator, string groupSeparator) {
            return symbol + FormatDecimal(value, decimalDigits, decimalSeparator, groupSeparator);
        }

        /// <summary>
        /// The value as text with decimalDigits after the decimal separator and groupSeparator
        /// between the thousands; halves round up, e.g. FormatDecimal(1.2, 3, ",", ".") = "1,200".
        /// </summary>
        public static string FormatDecimal(decimal value, int decimalDigits, string decimalSeparator, string groupSeparator) {
            NumberFormatInfo format = new NumberFormatInfo {
                NumberDecimalSeparator = decimalSeparator ?? "",
                NumberGroupSeparator = groupSeparator ?? "",
                NumberDecimalDigits = Math.Max(decimalDigits, 0),
                NegativeSign = "-"
            };
            return Math.Round(value, Math.Max(decimalDigits, 0), MidpointRounding.AwayFromZero).ToString("N", format);
        }

        /// <summary>
        /// The value times 100 followed by '%', with decimalDigits after the decimal separator and
        /// no thousands separator, e.g. FormatPercent(0.12, 3, "#") = "12#000%".
        /// </summary>
        public static string FormatPercent(decimal value, int decimalDigits, string decimalSeparator) {
            return FormatDecimal(value * 100, decimalDigits, decimalSeparator, "") + "%";
        }

        /// <summary>
        /// The phone number: intSeparator, the first intCodeDigits characters, areaSeparator, the
        /// next areaCodeDigits, phoneSeparator and the next phoneDigits, e.g.
        /// FormatPhoneNumber("351214153737", 3, 2, 7, "+", "-", ".") = "+351-21.4153737".
        /// </summary>
        public static string FormatPhoneNumber(string value, int intCodeDigits, int areaCodeDigits, int phoneDigits,
            string intSeparator, string areaSeparator, string phoneSeparator) {
            value = value ?? "";
            int start = 0;
            Func<int, string> next = count => {
                string part = value.Substring(Math.Min(start, value.Length), Math.Max(0, Math.Min(count, value.Length - start)));
                start += Math.Max(count, 0);
                return part;
            };
            string intCode = next(intCodeDigits);
            string areaCode = next(areaCodeDigits);
            return intSeparator + intCode + areaSeparator + areaCode + phoneSeparator + next(phoneDigits);
        }

        /// <summary>
        /// The text cut to maxChars (keeping its end when leftPadding, its start otherwise) and
        /// padded with paddingChar up to minChars (on the left when leftPadding), e.g.
        /// FormatText("12345", 10, 20, True, "#") = "#####12345".
        /// </summary>
        public static string FormatText(string value, int minChars, int maxChars, bool leftPadding, string paddingChar) {
            value = value ?? "";
            if (value.Length > maxChars) {
                value = leftPadding ? value.Substring(value.Length - Math.Max(maxChars, 0)) : value.Substring(0, Math.Max(maxChars, 0));
            }
            if (value.Length < minChars && !string.IsNullOrEmpty(paddingChar)) {
                value = leftPadding ? value.PadLeft(minChars, paddingChar[0]) : value.PadRight(minChars, paddingChar[0]);
            }
            return value;
        }

        /// <summary>
        /// The date time written with the format pattern (d, dd, ddd, dddd, M .. MMMM, y, yy,
        /// yyyy, h, hh, H, HH, m, mm, s, ss, t, tt; '\' before a character writes it as it is),
        /// in the invariant culture whatever the environment, e.g.
        /// FormatDateTime(#2015-06-09 10:05:20#, "ddd, dd MMM yyyy") = "Tue, 09 Jun 2015".
        /// </summary>
        public static string FormatDateTime(DateTime value, string format) {
            if (string.IsNullOrEmpty(format)) {
                return "";
            }
            // A lone character would be read as a standard pattern (e.g. "d" as the short date):
            // '%' makes it the one-character pattern the function describes.
            return value.ToString(format.Length == 1 ? "%" + format : format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Day, full month name and year: dd, MMMM, yyyy joined by the separator.
        /// </summary>
        public static string FormatFullDate(DateTime value, string dateSeparator) {
            return Part(value, "dd") + dateSeparator + Part(value, "MMMM") + dateSeparator + Part(value, "yyyy");
        }

        /// <summary>
        /// Year, month and day in digits: yyyy, MM, dd joined by the separator.
        /// </summary>
        public static string FormatShortDate(DateTime value, string dateSeparator) {
            return Part(value, "yyyy") + dateSeparator + Part(value, "MM") + dateSeparator + Part(value, "dd");
        }

        /// <summary>
        /// Day and full month name: dd, MMMM joined by the separator.
        /// </summary>
        public static string FormatMonthDayDate(DateTime value, string dateSeparator) {
            return Part(value, "dd") + dateSeparator + Part(value, "MMMM");
        }

        /// <summary>
        /// Full month name and year: MMMM, yyyy joined by the separator.
        /// </summary>
        public static string FormatYearMonthDate(DateTime value, string dateSeparator) {
            return Part(value, "MMMM") + dateSeparator + Part(value, "yyyy");
        }

        /// <summary>
        /// Hours (0 to 23), minutes and seconds: HH, mm, ss joined by the separator.
        /// </summary>
        public static string FormatTime(DateTime value, string timeSeparator) {
            return Part(value, "HH") + timeSeparator + Part(value, "mm") + timeSeparator + Part(value, "ss");
        }

        /// <summary>
        /// FormatFullDate and FormatTime joined by a space.
        /// </summary>
        public static string FormatFullDateTime(DateTime value, string dateSeparator, string timeSeparator) {
            return FormatFullDate(value, dateSeparator) + " " + FormatTime(value, timeSeparator);
        }

        /// <summary>
        /// FormatShortDate and FormatTime joined by a space.
        /// </summary>
        public static string FormatShortDateTime(DateTime value, string dateSeparator, string timeSeparator) {
            return FormatShortDate(value, dateSeparator) + " " + FormatTime(value, timeSeparator);
        }

        private static string Part(DateTime value, string pattern) {
            return value.ToString(pattern, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The null value of an integer or long integer identifier.
        /// </summary>
        public static int NullIdentifier() {
            return 0;
        }

        /// <summary>
        /// The null value of a text identifier.
        /// </summary>
        public static string NullTextIdentifier() {
            return string.Empty;
        }
    }
}
