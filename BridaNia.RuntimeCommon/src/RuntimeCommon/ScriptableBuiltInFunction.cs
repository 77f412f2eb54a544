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
    

        /// <summary>The absolute value.</summary>
        public static decimal Abs(decimal value) {
            return Math.Abs(value);
        }

        /// <summary>The value rounded to the given number of fractional digits; halves round away from zero.</summary>
        public static decimal Round(decimal value, int fractionalDigits) {
            return Math.Round(value, Math.Max(0, Math.Min(28, fractionalDigits)), MidpointRounding.AwayFromZero);
        }

        /// <summary>The square root.</summary>
        public static decimal Sqrt(decimal value) {
            return (decimal) Math.Sqrt((double) value);
        }

        /// <summary>The integral part (the digits after the point dropped).</summary>
        public static decimal Trunc(decimal value) {
            return decimal.Truncate(value);
        }

        /// <summary>The value raised to the power.</summary>
        public static decimal Power(decimal value, decimal power) {
            return (decimal) Math.Pow((double) value, (double) power);
        }

        /// <summary>The remainder of the division; 0 when dividing by 0.</summary>
        public static decimal Mod(decimal value, decimal divisor) {
            return divisor == 0m ? 0m : value % divisor;
        }

        /// <summary>The greater of the two values.</summary>
        public static decimal Max(decimal a, decimal b) {
            return Math.Max(a, b);
        }

        /// <summary>The smaller of the two values.</summary>
        public static decimal Min(decimal a, decimal b) {
            return Math.Min(a, b);
        }

        /// <summary>-1, 0 or 1 as the value is negative, zero or positive.</summary>
        public static decimal Sign(decimal value) {
            return Math.Sign(value);
        }

        /// <summary>The character with the given code, as text.</summary>
        public static string Chr(int code) {
            return ((char) code).ToString();
        }

        /// <summary>The two texts joined.</summary>
        public static string Concat(string a, string b) {
            return (a ?? string.Empty) + (b ?? string.Empty);
        }

        /// <summary>The part of the text from start (0-based) with at most length characters; empty outside the text.</summary>
        public static string Substr(string text, int start, int length) {
            text = text ?? string.Empty;
            if (start < 0 || length <= 0 || start >= text.Length) {
                return string.Empty;
            }
            return text.Substring(start, Math.Min(length, text.Length - start));
        }

        /// <summary>
        /// The 0-based position of search in text, looking forward from startIndex (or backward from
        /// the end when searchFromEnd); -1 when it is not found.
        /// </summary>
        public static int Index(string text, string search, int startIndex, bool searchFromEnd, bool ignoreCase) {
            text = text ?? string.Empty;
            search = search ?? string.Empty;
            if (startIndex < 0 || startIndex > text.Length) {
                return -1;
            }
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            if (searchFromEnd) {
                var found = text.LastIndexOf(search, comparison);
                return found >= startIndex ? found : -1;
            }
            return text.IndexOf(search, startIndex, comparison);
        }

        /// <summary>The date time plus the given number of days.</summary>
        public static DateTime AddDays(DateTime value, int days) {
            return value.AddDays(days);
        }

        /// <summary>The date time plus the given number of hours.</summary>
        public static DateTime AddHours(DateTime value, int hours) {
            return value.AddHours(hours);
        }

        /// <summary>The date time plus the given number of minutes.</summary>
        public static DateTime AddMinutes(DateTime value, int minutes) {
            return value.AddMinutes(minutes);
        }

        /// <summary>The date time plus the given number of months.</summary>
        public static DateTime AddMonths(DateTime value, int months) {
            return value.AddMonths(months);
        }

        /// <summary>The date time plus the given number of seconds.</summary>
        public static DateTime AddSeconds(DateTime value, int seconds) {
            return value.AddSeconds(seconds);
        }

        /// <summary>The date time plus the given number of years.</summary>
        public static DateTime AddYears(DateTime value, int years) {
            return value.AddYears(years);
        }

        /// <summary>The date of the first value at the time of day of the second.</summary>
        public static DateTime BuildDateTime(DateTime date, DateTime time) {
            return date.Date.Add(time.TimeOfDay);
        }

        /// <summary>Today's date.</summary>
        public static DateTime CurrDate() {
            return DateTime.Today;
        }

        /// <summary>The current date and time, to the second.</summary>
        public static DateTime CurrDateTime() {
            var now = DateTime.Now;
            return now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
        }

        /// <summary>The current time of day, to the second, on the null date.</summary>
        public static DateTime CurrTime() {
            return DateTimeToTime(CurrDateTime());
        }

        /// <summary>The day of the month.</summary>
        public static int Day(DateTime value) {
            return value.Day;
        }

        /// <summary>The day of the week, 0 for Sunday to 6 for Saturday.</summary>
        public static int DayOfWeek(DateTime value) {
            return (int) value.DayOfWeek;
        }

        /// <summary>The number of whole days from the first date to the second.</summary>
        public static int DiffDays(DateTime from, DateTime to) {
            return (int) (to.Date - from.Date).TotalDays;
        }

        /// <summary>The number of whole hours from the first date time to the second.</summary>
        public static int DiffHours(DateTime from, DateTime to) {
            return (int) (to - from).TotalHours;
        }

        /// <summary>The number of whole minutes from the first date time to the second.</summary>
        public static int DiffMinutes(DateTime from, DateTime to) {
            return (int) (to - from).TotalMinutes;
        }

        /// <summary>The number of whole seconds from the first date time to the second.</summary>
        public static int DiffSeconds(DateTime from, DateTime to) {
            return (int) (to - from).TotalSeconds;
        }

        /// <summary>The hour of the day.</summary>
        public static int Hour(DateTime value) {
            return value.Hour;
        }

        /// <summary>The minute of the hour.</summary>
        public static int Minute(DateTime value) {
            return value.Minute;
        }

        /// <summary>The second of the minute.</summary>
        public static int Second(DateTime value) {
            return value.Second;
        }

        /// <summary>The month of the year.</summary>
        public static int Month(DateTime value) {
            return value.Month;
        }

        /// <summary>The year.</summary>
        public static int Year(DateTime value) {
            return value.Year;
        }

        /// <summary>The date of the given year, month and day; the null date when there is no such date.</summary>
        public static DateTime NewDate(int year, int month, int day) {
            return NewDateTime(year, month, day, 0, 0, 0);
        }

        /// <summary>The date time of the given parts; the null date when there is no such date time.</summary>
        public static DateTime NewDateTime(int year, int month, int day, int hours, int minutes, int seconds) {
            try {
                return new DateTime(year, month, day, hours, minutes, seconds);
            } catch (ArgumentOutOfRangeException) {
                return NullDate();
            }
        }

        /// <summary>The time of the given parts on the null date; the null date when there is no such time.</summary>
        public static DateTime NewTime(int hours, int minutes, int seconds) {
            return hours < 0 || hours > 23 || minutes < 0 || minutes > 59 || seconds < 0 || seconds > 59
                ? NullDate() : NullDate().Add(new TimeSpan(hours, minutes, seconds));
        }

        /// <summary>1 for true, 0 for false.</summary>
        public static int BooleanToInteger(bool value) {
            return value ? 1 : 0;
        }

        /// <summary>"True" or "False".</summary>
        public static string BooleanToText(bool value) {
            return value ? "True" : "False";
        }

        /// <summary>The date part of the date time.</summary>
        public static DateTime DateTimeToDate(DateTime value) {
            return value.Date;
        }

        /// <summary>The time of day of the date time, on the null date.</summary>
        public static DateTime DateTimeToTime(DateTime value) {
            return NullDate().Add(value.TimeOfDay);
        }

        /// <summary>The date at midnight.</summary>
        public static DateTime DateToDateTime(DateTime value) {
            return value.Date;
        }

        /// <summary>False for 0, true otherwise.</summary>
        public static bool DecimalToBoolean(decimal value) {
            return value != 0m;
        }

        /// <summary>The integral part of the value as an integer.</summary>
        public static int DecimalToInteger(decimal value) {
            return (int) decimal.Truncate(value);
        }

        /// <summary>True when DecimalToInteger can hold the value.</summary>
        public static bool DecimalToIntegerValidate(decimal value) {
            return decimal.Truncate(value) >= int.MinValue && decimal.Truncate(value) <= int.MaxValue;
        }

        /// <summary>The integral part of the value as a long integer.</summary>
        public static long DecimalToLongInteger(decimal value) {
            return (long) decimal.Truncate(value);
        }

        /// <summary>True when DecimalToLongInteger can hold the value.</summary>
        public static bool DecimalToLongIntegerValidate(decimal value) {
            return decimal.Truncate(value) >= long.MinValue && decimal.Truncate(value) <= long.MaxValue;
        }

        /// <summary>The value as text, '.' before the fractional digits.</summary>
        public static string DecimalToText(decimal value) {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The long integer as an integer.</summary>
        public static int LongIntegerToInteger(long value) {
            return (int) value;
        }

        /// <summary>True when LongIntegerToInteger can hold the value.</summary>
        public static bool LongIntegerToIntegerValidate(long value) {
            return value >= int.MinValue && value <= int.MaxValue;
        }

        /// <summary>The long integer as text.</summary>
        public static string LongIntegerToText(long value) {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The long integer as a long integer identifier.</summary>
        public static long LongIntegerToIdentifier(long value) {
            return value;
        }

        /// <summary>The integer identifier as an integer.</summary>
        public static int IdentifierToInteger(int value) {
            return value;
        }

        /// <summary>The long integer identifier as a long integer.</summary>
        public static long IdentifierToLongInteger(long value) {
            return value;
        }

        /// <summary>The text identifier as text.</summary>
        public static string IdentifierToText(string value) {
            return value ?? string.Empty;
        }

        /// <summary>False for 0, true otherwise.</summary>
        public static bool IntegerToBoolean(int value) {
            return value != 0;
        }

        /// <summary>The integer as a decimal.</summary>
        public static decimal IntegerToDecimal(int value) {
            return value;
        }

        /// <summary>The integer as an integer identifier.</summary>
        public static int IntegerToIdentifier(int value) {
            return value;
        }

        /// <summary>The integer as text.</summary>
        public static string IntegerToText(int value) {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The text as a text identifier.</summary>
        public static string TextToIdentifier(string text) {
            return text ?? string.Empty;
        }

        /// <summary>The whole number written in the text; 0 when the text is not one.</summary>
        public static int TextToInteger(string text) {
            return int.TryParse(text == null ? null : text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int value) ? value : 0;
        }

        /// <summary>The whole number written in the text; 0 when the text is not one.</summary>
        public static long TextToLongInteger(string text) {
            return long.TryParse(text == null ? null : text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long value) ? value : 0L;
        }

        /// <summary>The value as an object.</summary>
        public static object ToObject(object value) {
            return value;
        }

        /// <summary>The null value of an object.</summary>
        public static object NullObject() {
            return null;
        }

        /// <summary>The null value of binary data: no bytes.</summary>
        public static byte[] NullBinary() {
            return new byte[0];
        }
    }
}
