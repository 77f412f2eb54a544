/*
 * Classifies the cursor position in CSS text for autocompletion and leaves the results in public
 * fields. Strings and comments are matched first, and a cursor inside one is reported as
 * CommentOrString. Otherwise the code scans backwards for the nearest '{', ';', ':' or '}' outside
 * those ranges. A '{' or ';' means a property name and a ':' means a value, and then the partly
 * typed word before the cursor is captured.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace ServiceStudio.Framework.CSSParser
{
    public class SimpleCssAutocompleteParser
    {
        /// <summary>
        /// Matches double- and single-quoted strings with escapes, closed comments and a comment
        /// left open to the end of input; Singleline lets comments span lines.
        /// </summary>
        private static Regex blockMatcher = new Regex(@"(""[^""\\]*(?:\\.[^""\\]*)*"")|('[^'\\]*(?:\\.[^'\\]*)*')|(/\*(.*?)\*/)|(/\*([^\*]*?)$)", RegexOptions.Compiled | RegexOptions.Singleline);
        /// <summary>
        /// RightToLeft makes a match started at the colon find the identifier just before it, so
        /// "color :" yields "color " with its space kept.
        /// </summary>
        private static Regex propertyId = new Regex(@"[a-zA-Z_0-9\-]+(?:\s*)", RegexOptions.RightToLeft);
        private static Regex typedProp = new Regex(@"[^;\}\s]+$", RegexOptions.RightToLeft);

        public string wordToComplete;
        public string propertyNameContext;

        public enum SegmentKind
        {
            PropertyName,
            PropertyValue,
            CommentOrString,
            Other
        }
        public SegmentKind segmentKind = SegmentKind.Other;

        /// <summary>
        /// Detects a simple CSS block
        /// </summary>
        /// <param name="input">The full CSS content</param>
        /// <param name="pos">The cursor position</param>
        public SimpleCssAutocompleteParser(string input, int pos)
        {
            if (input == "")
            {
                this.segmentKind = SegmentKind.Other;
                return;
            }

            var ignoredRanges = blockMatcher.Matches(input)
                        .Cast<Match>().Select(match => new int[] { match.Index, match.Index + match.Length }).ToArray();
            // The range end counts as inside, so a cursor just after a closing quote or comment
            // still reports CommentOrString.
            if (ignoredRanges.Any(m => m[0] <= pos && !(m[1] < pos)))
            {
                this.segmentKind = SegmentKind.CommentOrString;
                return;
            }


            int tokenPos = pos;
            while (tokenPos > 0)
            {
                // Returns -1 when nothing is found, which ends the loop.
                tokenPos = input.LastIndexOfAny(new char[] { '{', ';', ':', '}' }, tokenPos - 1);
                if (!ignoredRanges.Any(m => m[0] <= tokenPos && tokenPos < m[1]))
                    break;
                tokenPos--;
            }

            // With no structural character before the cursor, segmentKind stays Other.
            if (tokenPos >= 0)
            {
                switch (input[tokenPos])
                {
                    case '{':
                    case ';':
                        this.segmentKind = SegmentKind.PropertyName;
                        break;
                    case ':':
                        this.segmentKind = SegmentKind.PropertyValue;

                        var match = propertyId.Match(input, tokenPos);
                        if(match.Success)
                            this.propertyNameContext = input.Substring(match.Index, match.Length);

                        break;
                    default:
                        this.segmentKind = SegmentKind.Other;
                        break;
                }

                if (this.segmentKind == SegmentKind.PropertyName || this.segmentKind == SegmentKind.PropertyValue)
                {
                    // For "{ col" with the cursor at the end, this yields "col"; a trailing space
                    // gives no match and wordToComplete stays null.
                    var m = typedProp.Match(input.Substring(tokenPos + 1, pos - tokenPos - 1));
                    if (m.Success)
                        this.wordToComplete = m.ToString();
                }
            }
        }
    }
}
