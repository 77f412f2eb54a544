/*
 * Parses CSS text into the shapes the HTML model uses, working on text with comments replaced by
 * spaces. GetStyleDefinitions walks the sheet rule by rule, using FindBlockEnd to find where each
 * block ends, and ParseSelector to turn each comma-separated selector into CssSelectorElement
 * lists. Each accepted selector is paired with a property cache built from its block.
 * GetCssPropertyDefinitions splits a declaration block into a name-to-value dictionary. ToPx
 * converts a length string to pixels.
 */
namespace ServiceStudio.Model.HtmlModel {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Reads style sheet text into style definitions (selector plus declarations) and declaration text into property
    /// dictionaries, turns widget properties (width, padding, ...) into CSS properties, and converts CSS lengths to
    /// pixels.
    /// </summary>
    public static class CssParser {
        /// <summary>
        /// The CSS color keywords ("aliceblue", "red", ...): the Color* constants of CssPropertyValues.
        /// </summary>
        public static readonly IReadOnlyList<string> Colors = typeof(CssPropertyValues)
            .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .Where(f => f.IsLiteral && f.Name.StartsWith("Color", StringComparison.Ordinal))
            .Select(f => (string)f.GetRawConstantValue())
            .ToArray();

        private static readonly Regex Comments = new Regex(@"/\*.*?\*/", RegexOptions.Singleline);
        /// <summary>
        /// One compound selector with no combinator: an optional tag or "*", then any run of #id,
        /// .class, [attribute] and :pseudo parts.
        /// </summary>
        private static readonly Regex SimpleSelector = new Regex(
            @"^(?<tag>[A-Za-z][\w-]*|\*)?(?<parts>(?:#[\w-]+|\.[\w-]+|\[[^\]]+\]|::?[\w-]+)*)$");
        private static readonly Regex SelectorPart = new Regex(@"#[\w-]+|\.[\w-]+|\[[^\]]+\]|::?[\w-]+");
        /// <summary>
        /// Accepts forms like "12", "12.", "12.5" and ".5" with an optional sign, then an optional
        /// unit of letters or "%", with spaces allowed around both.
        /// </summary>
        private static readonly Regex Length = new Regex(@"^\s*(?<number>[-+]?(?:\d+\.?\d*|\.\d+))\s*(?<unit>[a-z%]*)\s*$", RegexOptions.IgnoreCase);

        /// <summary>
        /// The style definitions of a style sheet, in order, each with a running index. At-rules (@media, @import,
        /// @font-face...) are skipped. A selector this model can't represent (an unknown pseudo-class, a sibling
        /// combinator) gives no definition. <paramref name="allCssClasses"/> gets the classes of the element each
        /// selector styles (its last element); <paramref name="reallyAllCssClasses"/> every class any selector names.
        /// </summary>
        public static IEnumerable<CssStyleDefinition> GetStyleDefinitions(string styleSheet, out HashSet<string> allCssClasses, out HashSet<string> reallyAllCssClasses) {
            allCssClasses = new HashSet<string>();
            reallyAllCssClasses = new HashSet<string>();
            var definitions = new List<CssStyleDefinition>();
            string text = Comments.Replace(styleSheet ?? string.Empty, " ");
            int position = 0;
            while (position < text.Length) {
                // Both searches start at the current position, so a semicolon inside a later block
                // can still be found here; the at-rule test below only acts when it comes before
                // the next brace.
                int open = text.IndexOf('{', position);
                int semicolon = text.IndexOf(';', position);
                string prelude = open < 0 ? text.Substring(position) : text.Substring(position, open - position);
                // A statement at-rule ends at its semicolon, so parsing resumes right after it.
                if (prelude.TrimStart().StartsWith("@") && semicolon >= 0 && (open < 0 || semicolon < open)) {
                    position = semicolon + 1; // @import, @charset
                    continue;
                }
                // Text after the last block that has no brace is ignored.
                if (open < 0) {
                    break;
                }
                // If the braces never balance, close is the text length and the block runs to the
                // end of the text.
                int close = FindBlockEnd(text, open);
                string block = text.Substring(open + 1, close - open - 1);
                position = Math.Min(close + 1, text.Length);
                // Block at-rules are skipped whole, nested rules included, because FindBlockEnd
                // matched their outer brace.
                if (prelude.TrimStart().StartsWith("@")) {
                    continue; // @media, @font-face, @keyframes
                }
                // All selectors of one comma list share this one cache. For "h1, .x {color:red}"
                // both definitions get it, with indexes 0 and 1.
                var propertiesCache = new CssPropertyDictionaryCache(block.Trim());
                foreach (string selectorText in prelude.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0)) {
                    CssSelector selector = ParseSelector(selectorText, reallyAllCssClasses);
                    if (selector != null) {
                        // The index counts only selectors accepted so far, so a rejected selector
                        // leaves no gap.
                        definitions.Add(new CssStyleDefinition(selector, propertiesCache, definitions.Count));
                        var classes = selector.Elements.Last().Classes;
                        // An element with no class carries null rather than an empty array.
                        if (classes != null) {
                            allCssClasses.UnionWith(classes);
                        }
                    }
                }
            }
            return definitions;
        }

        /// <summary>
        /// Counts nesting from the opening brace and returns the index of the brace that brings
        /// depth back to zero.
        /// </summary>
        private static int FindBlockEnd(string text, int open) {
            int depth = 0;
            for (int i = open; i < text.Length; i++) {
                if (text[i] == '{') {
                    depth++;
                } else if (text[i] == '}' && --depth == 0) {
                    return i;
                }
            }
            return text.Length;
        }

        private static CssSelector ParseSelector(string selectorText, HashSet<string> classesSeen) {
            var elements = new List<CssSelectorElement>();
            bool valid = true;
            bool nextIsChild = false;
            // Padding ">" with spaces lets "a>b" and "a > b" split into the same tokens.
            foreach (string token in Regex.Split(selectorText.Replace(">", " > "), @"\s+").Where(t => t.Length > 0)) {
                if (token == ">") {
                    nextIsChild = true;
                    continue;
                }
                var match = SimpleSelector.Match(token);
                // The loop goes on after a failed token, so classes in later tokens are still
                // recorded in classesSeen.
                if (!match.Success) {
                    valid = false; // "+", "~" and other combinators
                    continue;
                }
                string tag = match.Groups["tag"].Success && match.Groups["tag"].Value.Length > 0 ? match.Groups["tag"].Value : null;
                var classes = new List<string>();
                string id = null, attribute = null, attributeValue = null;
                var pseudoClass = CssPseudoClass.None;
                foreach (Match part in SelectorPart.Matches(match.Groups["parts"].Value)) {
                    string value = part.Value;
                    // An element keeps one id, one attribute condition and one pseudo-class; a
                    // later part of the same kind replaces an earlier one.
                    if (value[0] == '#') {
                        id = value.Substring(1);
                    } else if (value[0] == '.') {
                        classes.Add(value.Substring(1));
                    } else if (value[0] == '[') {
                        // Splits at the first "=" only. "[type='text']" gives attribute "type" and
                        // value "text"; "[disabled]" gives a null value.
                        string[] condition = value.Substring(1, value.Length - 2).Split(new[] { '=' }, 2);
                        attribute = condition[0].Trim();
                        attributeValue = condition.Length > 1 ? condition[1].Trim().Trim('"', '\'') : null;
                    } else if (!Enum.TryParse(value.TrimStart(':').Replace("-", string.Empty), true, out pseudoClass) || pseudoClass == CssPseudoClass.None) {
                        valid = false;
                    }
                }
                // Classes are collected before validity is decided, so a rejected selector still
                // adds its classes here.
                classesSeen.UnionWith(classes);
                // Reached, for example, by a token holding only an unrecognised pseudo-class,
                // which leaves nothing to match on.
                if (tag == null && classes.Count == 0 && id == null && attribute == null && pseudoClass == CssPseudoClass.None) {
                    valid = false;
                    continue;
                }
                elements.Add(new CssSelectorElement(tag, classes.Count == 0 ? null : classes.ToArray(), id, pseudoClass, attribute, attributeValue, nextIsChild));
                // The child flag applies only to the element right after ">".
                nextIsChild = false;
            }
            return valid && elements.Count > 0 ? new CssSelector(elements) : null;
        }

        /// <summary>
        /// The declarations of a rule ("color: red; width: 10px") by property name (lower case); a later declaration
        /// of a property replaces an earlier one.
        /// </summary>
        public static CssPropertyDictionary GetCssPropertyDefinitions(string definitions) {
            var properties = new CssPropertyDictionary();
            foreach (string declaration in Comments.Replace(definitions ?? string.Empty, " ").Split(';')) {
                int colon = declaration.IndexOf(':');
                // Skips pieces with no colon or with nothing before it, such as the empty text
                // after a final semicolon.
                if (colon <= 0) {
                    continue;
                }
                string name = declaration.Substring(0, colon).Trim().ToLowerInvariant();
                string value = declaration.Substring(colon + 1).Trim();
                if (name.Length > 0 && value.Length > 0) {
                    properties[name] = value;
                }
            }
            return properties;
        }

        public static void ParseWidth(string value, CssPropertyDictionary dictionary) {
            Set(CssProperty.Width, value, dictionary);
        }

        public static void ParseHeight(string value, CssPropertyDictionary dictionary) {
            Set(CssProperty.Height, value, dictionary);
        }

        public static void ParseVerticalAlign(string value, CssPropertyDictionary dictionary) {
            Set(CssProperty.VerticalAlign, value, dictionary);
        }

        public static void ParseTextAlign(string value, CssPropertyDictionary dictionary) {
            Set(CssProperty.TextAlign, value, dictionary);
        }

        public static void ParseMarginLeft(string value, CssPropertyDictionary dictionary) {
            Set(CssProperty.MarginLeft, value, dictionary);
        }

        public static void ParseBorderSpacing(string value, CssPropertyDictionary dictionary) {
            Set(CssProperty.BorderSpacing, value, dictionary);
        }

        /// <summary>
        /// The padding shorthand: one value for all sides; two for top/bottom and right/left; three for top,
        /// right/left and bottom; four for top, right, bottom and left.
        /// </summary>
        public static void ParsePadding(string value, CssPropertyDictionary dictionary) {
            // Values are split on spaces only. Zero values or more than four leave the dictionary
            // unchanged.
            string[] values = (value ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length == 0 || values.Length > 4) {
                return;
            }
            string top = values[0];
            string right = values.Length > 1 ? values[1] : top;
            string bottom = values.Length > 2 ? values[2] : top;
            // A missing left copies right, and a missing right or bottom copies top. "1px 2px 3px"
            // gives top 1px, right 2px, bottom 3px and left 2px.
            string left = values.Length > 3 ? values[3] : right;
            Set(CssProperty.PaddingTop, top, dictionary);
            Set(CssProperty.PaddingRight, right, dictionary);
            Set(CssProperty.PaddingBottom, bottom, dictionary);
            Set(CssProperty.PaddingLeft, left, dictionary);
        }

        private static void Set(CssProperty property, string value, CssPropertyDictionary dictionary) {
            // A blank value leaves any existing entry in place; any other value is trimmed and
            // replaces it.
            if (!string.IsNullOrWhiteSpace(value)) {
                dictionary[property] = value.Trim();
            }
        }

        /// <summary>
        /// A CSS length in pixels: px or no unit as is, em and rem times the font size, percentages of the font size,
        /// and the absolute units (pt, pc, in, cm, mm) at 96 pixels an inch. Anything else is 0.
        /// </summary>
        public static double ToPx(string size, double fontSize) {
            var match = Length.Match(size ?? string.Empty);
            // Text such as "auto" or an empty string fails the pattern and gives 0.
            if (!match.Success) {
                return 0;
            }
            // The pattern allows only digits, a sign and a dot, so parsing with the invariant
            // culture can't fail on its match.
            double number = double.Parse(match.Groups["number"].Value, CultureInfo.InvariantCulture);
            switch (match.Groups["unit"].Value.ToLowerInvariant()) {
                case "":
                case "px":
                    return number;
                case "em":
                case "rem":
                    // "2em" with a font size of 14 gives 28. rem also uses the passed font size.
                    return number * fontSize;
                case "%":
                    // "50%" with a font size of 16 gives 8.
                    return number * fontSize / 100;
                case "pt":
                    // 72 points make an inch, so "12pt" gives 16.
                    return number * 96 / 72;
                case "pc":
                    return number * 16;
                case "in":
                    return number * 96;
                case "cm":
                    // "2.54cm" gives 96.
                    return number * 96 / 2.54;
                case "mm":
                    return number * 96 / 25.4;
                default:
                    // Units such as "vw" or "ex" match the pattern but give 0.
                    return 0;
            }
        }
    }
}
