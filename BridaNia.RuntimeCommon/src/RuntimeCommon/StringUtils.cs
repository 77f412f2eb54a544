using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// String helpers. A null string counts as empty everywhere it is accepted.
    /// </summary>
    public static class StringUtils {

        private static readonly Regex NewLinesRegex = new Regex("\r\n|\r|\n", RegexOptions.Compiled);

        #region Emptiness and comparison

        public static bool IsEmpty(this string str) {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// The UTF-8 bytes of the text as a readable stream, positioned at its start.
        /// </summary>
        public static Stream ToStream(this string str) {
            return new MemoryStream(Encoding.UTF8.GetBytes(str));
        }

        public static bool IsNotEmpty(this string str) {
            return !string.IsNullOrEmpty(str);
        }

        public static bool EqualsIgnoreCase(this string str, string other) {
            return string.Equals(str, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// How many times the value occurs in the text, counting occurrences that do not overlap.
        /// </summary>
        public static int CountOccurrences(this string str, string value) {
            return CountOccurrences(str, value, StringComparison.Ordinal);
        }

        public static int CountOccurrencesIgnoringCase(this string str, string value) {
            return CountOccurrences(str, value, StringComparison.OrdinalIgnoreCase);
        }

        private static int CountOccurrences(string str, string value, StringComparison comparison) {
            if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(value)) {
                return 0;
            }
            int count = 0;
            for (int index = str.IndexOf(value, comparison); index >= 0; index = str.IndexOf(value, index + value.Length, comparison)) {
                count++;
            }
            return count;
        }

        public static bool ContainsIgnoreCase(this string str, string value) {
            return str != null && value != null && str.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static int IndexOfIgnoreCase(this string str, string value) {
            return str.IndexOf(value, StringComparison.OrdinalIgnoreCase);
        }

        public static bool EndsWithIgnoreCase(this string str, string value) {
            return str != null && value != null && str.EndsWith(value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Replaces only the first occurrence of oldValue (ordinal); the string is returned as it is when oldValue does
        /// not occur.
        /// </summary>
        public static string ReplaceFirst(this string str, string oldValue, string newValue) {
            int index = str.IndexOf(oldValue, StringComparison.Ordinal);
            return index < 0 ? str : str.Substring(0, index) + newValue + str.Substring(index + oldValue.Length);
        }

        /// <summary>
        /// True when the segment occurs in the identifier as whole camel-case words: it starts at
        /// the beginning or at a word start and ends at the end or before a word start, so
        /// "UserPassword" contains "Password" and "Identifier" does not contain "Id".
        /// </summary>
        public static bool ContainsSegment(this string str, string segment) {
            return SegmentPositions(str, segment).Any();
        }

        public static bool StartsWithSegment(this string str, string segment) {
            return SegmentPositions(str, segment).Contains(0);
        }

        public static bool EndsWithSegment(this string str, string segment) {
            return str != null && segment != null && SegmentPositions(str, segment).Contains(str.Length - segment.Length);
        }

        private static IEnumerable<int> SegmentPositions(string str, string segment) {
            if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(segment)) {
                yield break;
            }
            for (int i = str.IndexOf(segment, StringComparison.Ordinal); i >= 0; i = str.IndexOf(segment, i + 1, StringComparison.Ordinal)) {
                int end = i + segment.Length;
                bool startsWord = i == 0 || !char.IsLetterOrDigit(str[i - 1]) || char.IsUpper(str[i]);
                bool endsWord = end == str.Length || !char.IsLower(str[end]);
                if (startsWord && endsWord) {
                    yield return i;
                }
            }
        }

        /// <summary>
        /// Position of the first match of the regex at or after startIndex, or -1.
        /// </summary>
        public static int IndexOf(this string text, Regex regex, int startIndex) {
            if (text == null || startIndex > text.Length) {
                return -1;
            }
            var match = regex.Match(text, startIndex);
            return match.Success ? match.Index : -1;
        }

        #endregion

        #region Formatting

        /// <summary>
        /// string.Format with the invariant culture.
        /// </summary>
        public static string F(this string format, params object[] args) {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// Joins the parts that are not empty with the separator.
        /// </summary>
        public static string JoinText(string separator, params string[] parts) {
            return string.Join(separator, parts.Where(p => !string.IsNullOrEmpty(p)));
        }

        public static string SurroundedInQuotes(this string str) {
            return "\"" + str + "\"";
        }

        /// <summary>
        /// Removes one pair of the given quote characters (default the double quote) when the
        /// string starts and ends with the same one.
        /// </summary>
        public static string WithoutSurroundingQuotes(this string str, params char[] quotes) {
            if (str == null || str.Length < 2) {
                return str;
            }
            if (quotes == null || quotes.Length == 0) {
                quotes = new[] { '"' };
            }
            char first = str[0];
            return quotes.Contains(first) && str[str.Length - 1] == first ? str.Substring(1, str.Length - 2) : str;
        }

        /// <summary>
        /// The text repeated <paramref name="count"/> times ("x".Repeat(3) is "xxx").
        /// </summary>
        public static string Repeat(this string value, int count) {
            var sb = new StringBuilder((value ?? string.Empty).Length * Math.Max(count, 0));
            for (int i = 0; i < count; i++) {
                sb.Append(value);
            }
            return sb.ToString();
        }

        public static string SuffixIfNotEmpty(this string str, string suffix) {
            return string.IsNullOrEmpty(str) ? string.Empty : str + suffix;
        }

        public static string PrefixIfNotEmpty(this string str, string prefix) {
            return string.IsNullOrEmpty(str) ? string.Empty : prefix + str;
        }

        /// <summary>
        /// The text cut to maxLength characters followed by "..." when it is longer than that.
        /// </summary>
        public static string TrimWithEllipsis(this string str, int maxLength) {
            if (str == null || str.Length <= maxLength) {
                return str;
            }
            return str.Substring(0, Math.Max(0, maxLength)) + "...";
        }

        /// <summary>
        /// Escapes backslashes, quotes and control characters so that the text can be placed
        /// between double quotes in C# or JavaScript source.
        /// </summary>
        public static string EscapeStringLiteral(this string str) {
            if (str == null) {
                return string.Empty;
            }
            var sb = new StringBuilder(str.Length + 8);
            foreach (char c in str) {
                switch (c) {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\'': sb.Append("\\'"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\0': sb.Append("\\0"); break;
                    default:
                        if (char.IsControl(c) || c == '\u2028' || c == '\u2029') {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        } else {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// The text as a double-quoted source string literal ("null" for null).
        /// </summary>
        public static string ToSourceCode(this string str) {
            return str == null ? "null" : "\"" + EscapeStringLiteral(str) + "\"";
        }

        public static string EscapeXml(this string str) {
            if (str == null) {
                return string.Empty;
            }
            var sb = new StringBuilder(str.Length + 8);
            foreach (char c in str) {
                switch (c) {
                    case '&': sb.Append("&amp;"); break;
                    case '<': sb.Append("&lt;"); break;
                    case '>': sb.Append("&gt;"); break;
                    case '"': sb.Append("&quot;"); break;
                    case '\'': sb.Append("&apos;"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        public static string UnescapeXml(this string str) {
            if (str == null) {
                return string.Empty;
            }
            return str.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
        }

        public static StringWriter CreateUtf8StringWriter() {
            return new Utf8StringWriter();
        }

        private sealed class Utf8StringWriter : StringWriter {
            public Utf8StringWriter() : base(CultureInfo.InvariantCulture) {
            }

            public override Encoding Encoding {
                get { return new UTF8Encoding(false); }
            }
        }

        /// <summary>
        /// Product-name placeholders that message texts may carry, with their replacements.
        /// </summary>
        private static readonly KeyValuePair<string, string>[] BrandingPlaceholders = {
            new KeyValuePair<string, string>("@PRODUCT_NAME@", "BridaNia"),
            new KeyValuePair<string, string>("@IDE_NAME@", "Service Studio"),
        };

        /// <summary>
        /// The text with the product-name placeholders replaced; other text is left as it is.
        /// </summary>
        public static string ReplaceBranding(string text) {
            if (string.IsNullOrEmpty(text)) {
                return text;
            }
            foreach (var placeholder in BrandingPlaceholders) {
                text = text.Replace(placeholder.Key, placeholder.Value);
            }
            return text;
        }

        #endregion

        #region New lines and white space

        public static string RemoveNewLines(this string str) {
            return str == null ? null : NewLinesRegex.Replace(str, string.Empty);
        }

        /// <summary>
        /// Turns every kind of line break (\r\n, \r, \n) into Environment.NewLine.
        /// </summary>
        public static string NormalizeNewLines(this string str) {
            return str == null ? null : NewLinesRegex.Replace(str, Environment.NewLine);
        }

        public static string FixEmptyStringAndRemoveNewLines(this string value) {
            return RemoveNewLines(value ?? string.Empty);
        }

        public static string FixEmptyStringAndNormalizeNewLines(this string value) {
            return NormalizeNewLines(value ?? string.Empty);
        }

        public static string WithoutWhiteSpace(this string str) {
            return str == null ? null : new string(str.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        /// <summary>
        /// Splits on the separator, dropping empty entries; a null or empty string gives no parts.
        /// </summary>
        public static string[] SafeSplit(this string str, char separator) {
            return string.IsNullOrEmpty(str) ? new string[0] : str.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion

        #region Source text (JavaScript, CSS)

        private static readonly Regex BlockCommentsRegex = new Regex(@"/\*.*?\*/", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Regex LineCommentsRegex = new Regex(@"//[^\r\n]*", RegexOptions.Compiled);
        private static readonly Regex StringLiteralsRegex = new Regex(@"""(?:[^""\\\r\n]|\\.)*""|'(?:[^'\\\r\n]|\\.)*'", RegexOptions.Compiled);

        /// <summary>
        /// The text with each /* ... */ comment replaced by what the replacer gives (removed when there is none).
        /// </summary>
        public static string WithoutBlockComments(this string str, MatchEvaluator replacer = null) {
            return str == null ? string.Empty : BlockCommentsRegex.Replace(str, replacer ?? (m => string.Empty));
        }

        /// <summary>
        /// Calls the action with each /* ... */ comment of the text, in order.
        /// </summary>
        public static void ForEachBlockComment(this string str, Action<Match> action) {
            foreach (Match match in BlockCommentsRegex.Matches(str ?? string.Empty)) {
                action(match);
            }
        }

        /// <summary>
        /// The text with each // comment, up to the end of its line, removed.
        /// </summary>
        public static string WithoutLineComments(this string str) {
            return str == null ? string.Empty : LineCommentsRegex.Replace(str, string.Empty);
        }

        /// <summary>
        /// The text with each single- or double-quoted string literal (escapes included) replaced by what the replacer gives.
        /// </summary>
        public static string ReplaceStringLiterals(this string str, MatchEvaluator replacer) {
            return str == null ? string.Empty : StringLiteralsRegex.Replace(str, replacer);
        }

        #endregion

        #region Cutting

        public static string Left(this string str, int length) {
            if (str == null) {
                return null;
            }
            return str.Length <= length ? str : str.Substring(0, Math.Max(0, length));
        }

        public static string Right(this string str, int length) {
            if (str == null) {
                return null;
            }
            return str.Length <= length ? str : str.Substring(str.Length - Math.Max(0, length));
        }

        /// <summary>
        /// The string without its first <paramref name="count"/> characters.
        /// </summary>
        public static string LeftCut(this string str, int count) {
            if (str == null) {
                return null;
            }
            return count >= str.Length ? string.Empty : str.Substring(Math.Max(0, count));
        }

        /// <summary>
        /// The string without its last <paramref name="count"/> characters.
        /// </summary>
        public static string RightCut(this string str, int count) {
            if (str == null) {
                return null;
            }
            return count >= str.Length ? string.Empty : str.Substring(0, str.Length - Math.Max(0, count));
        }

        public static string RemoveIfEndsWith(this string value, string toRemove) {
            if (value == null || string.IsNullOrEmpty(toRemove) || !value.EndsWith(toRemove, StringComparison.Ordinal)) {
                return value;
            }
            return value.Substring(0, value.Length - toRemove.Length);
        }

        public static string RemoveIfStartsWith(this string value, string prefix) {
            if (value == null || string.IsNullOrEmpty(prefix) || !value.StartsWith(prefix, StringComparison.Ordinal)) {
                return value;
            }
            return value.Substring(prefix.Length);
        }

        public static string WithoutTrailingDigits(this string str) {
            return str == null ? null : str.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
        }

        #endregion

        #region Names and identifiers

        /// <summary>
        /// True for the characters allowed in an identifier: letters, digits and underscore.
        /// </summary>
        public static bool IsValidChar(char c) {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        /// <summary>
        /// The string without the characters that are not valid in an identifier.
        /// </summary>
        public static string WithoutInvalidChars(this string str) {
            return str == null ? null : new string(str.Where(IsValidChar).ToArray());
        }

        /// <summary>
        /// The string with every character that <paramref name="isValid"/> rejects replaced.
        /// </summary>
        public static string WithoutInvalidChars(this string str, char replacement, Func<char, bool> isValid) {
            return str == null ? null : new string(str.Select(c => isValid(c) ? c : replacement).ToArray());
        }

        /// <summary>
        /// Makes an element name out of free text. Without extended names only identifier characters
        /// are kept and a leading digit gets an underscore in front; with extended names the text is
        /// kept but line breaks and surrounding blanks go. The result is cut to nameLimit.
        /// </summary>
        public static string FixName(this string name, bool hasExtendedName = false, int nameLimit = int.MaxValue) {
            string result;
            if (hasExtendedName) {
                result = NewLinesRegex.Replace(name ?? string.Empty, " ").Trim();
            } else {
                result = WithoutInvalidChars(name ?? string.Empty);
                if (result.Length > 0 && char.IsDigit(result[0])) {
                    result = "_" + result;
                }
            }
            return result.Left(nameLimit);
        }

        /// <summary>
        /// Replaces the characters that cannot be in a file name with underscores.
        /// </summary>
        public static string FixFileName(this string name) {
            if (name == null) {
                return null;
            }
            var invalid = Path.GetInvalidFileNameChars();
            return new string(name.Select(c => invalid.Contains(c) || c == '/' || c == '\\' || c == ':' ? '_' : c).ToArray());
        }

        public static string Capitalize(this string str) {
            if (string.IsNullOrEmpty(str)) {
                return str;
            }
            return char.ToUpperInvariant(str[0]) + str.Substring(1);
        }

        /// <summary>
        /// Lower-cases the first word: "Name" gives "name", "URLPath" gives "urlPath".
        /// </summary>
        public static string DecapitalizeFirstWord(this string str) {
            if (string.IsNullOrEmpty(str) || !char.IsUpper(str[0])) {
                return str;
            }
            int end = 1;
            while (end < str.Length && char.IsUpper(str[end])) {
                end++;
            }
            // In "URLPath" the 'P' starts the next word, so it stays upper case.
            if (end > 1 && end < str.Length && char.IsLower(str[end])) {
                end--;
            }
            return str.Substring(0, end).ToLowerInvariant() + str.Substring(end);
        }

        /// <summary>
        /// Joins the words of the text, each starting with an upper-case letter: "my new screen"
        /// gives "MyNewScreen".
        /// </summary>
        public static string ToPascalCase(this string str) {
            if (string.IsNullOrEmpty(str)) {
                return str;
            }
            var words = Regex.Split(str, "[^\\p{L}\\p{Nd}]+").Where(w => w.Length > 0);
            return string.Concat(words.Select(Capitalize));
        }

        /// <summary>
        /// Splits an identifier into words for display: "OrderLineID" gives "Order Line ID" and
        /// "first_name" gives "first name".
        /// </summary>
        public static string ToLabel(this string name) {
            if (string.IsNullOrEmpty(name)) {
                return name;
            }
            var sb = new StringBuilder(name.Length + 8);
            for (int i = 0; i < name.Length; i++) {
                char c = name[i];
                if (c == '_') {
                    sb.Append(' ');
                    continue;
                }
                if (i > 0 && char.IsUpper(c)) {
                    char prev = name[i - 1];
                    bool nextIsLower = i + 1 < name.Length && char.IsLower(name[i + 1]);
                    if (char.IsLower(prev) || char.IsDigit(prev) || (char.IsUpper(prev) && nextIsLower)) {
                        sb.Append(' ');
                    }
                }
                sb.Append(c);
            }
            return Regex.Replace(sb.ToString(), " {2,}", " ").Trim();
        }

        #endregion
    }
}
