using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.BuiltInBehaviors.Styles
{
    public static class SimpleCssRulesParser
    {
        private static Regex cssColorRegex;
        internal const string CommentPlaceholder = "---comment-"; //Should not be a valid CSS property name, to avoid conflicts


        private static Regex CssColorRegex
        {
            get
            {
                if (cssColorRegex == null)
                {
                    cssColorRegex = new Regex(@"#([\da-fA-F]{3}){1,2}\b" + // #<hex number>
                                              @"|\b(rgb|hsl)a?\s*\((\s*-?\d+%?\s*,){2,3}\s*[\d\.]+%?\s*\)" + // rgb(Rint, Rint, Rint[, Rint]), rgba(Rint, Rint, Rint[, Rint]), hsl(Rint, Rint, Rint[, Rint]) e hsla(Rint, Rint, Rint[, Rint])
                                              @"|\b(" + CssParser.Colors.StrCat("|") + @")\b", RegexOptions.Compiled);   // Color Name
                }

                return cssColorRegex;
            }
        }


        private static readonly Regex SimpleAtRulesRegex = new Regex("@[^;{]*;", RegexOptions.Compiled);
        private static readonly Regex NonWhiteSpaceRegex = new Regex(@"\S", RegexOptions.Compiled);

        // Removes patterns from CSS rules such as String Literals ("asd") or block comments (/* ... */)
        // Meant to be used during parsing only, automatically blanks the pattern out in the process
        private static string RemovePatterns(string rules, params Regex[] additionalRemovals)
        {
            // Each match is replaced by the same number of spaces, so every index in the result
            // still points at the same character in the input.
            MatchEvaluator replacer = m => new string(' ', m.Value.Length);

            rules = rules.WithoutBlockComments(replacer);
            rules = rules.ReplaceStringLiterals(replacer);

            // Each extra regex runs on text whose comments and string literals are already
            // blanked, so a '{', ';' or '@' inside them is never seen.
            additionalRemovals.Apply(regex => rules = regex.Replace(rules, replacer));

            return rules;
        }


        public static void FindSurroundingRulePositionAt(string rules, int position, out int startPosition, out int length)
        {
            FindSurroundingRulePositionAt(rules, position, out _, out startPosition, out length);
        }


        // Returns the CSS properties of the rule that surrounds the specified position in the rules file (string)
        public static void FindSurroundingRulePositionAt(string rules, int position, out int selectorStartPosition, out int startPosition, out int length)
        {
            // Block comments, string literals and at-rules are blanked here without changing the
            // length, so the positions found below can be used on the original rules.
            var rulesWithoutLineBreakComments = RemoveNonBlockDeclarationDelimiters(rules);

            // Look for the first '}' after position to see if we are inside a block declaration
            var endingBlockPos = rulesWithoutLineBreakComments.IndexOf("}", position);
            // A '}' at index 0 cannot close a block, so only a result above 0 counts as a block
            // end.
            if (endingBlockPos > 0)
            {
                // A count of endingBlockPos + 1 searches backward from the '}' to the start of the
                // string.
                var startingBlockPos = rulesWithoutLineBreakComments.LastIndexOf("{", endingBlockPos, endingBlockPos + 1);
                if (startingBlockPos > 0)
                {
                    // Find start of declaration that contains this block
                    var previousBeginningBlock = rulesWithoutLineBreakComments.LastIndexOf("{", startingBlockPos - 1, startingBlockPos) + 1; // covers unmatched "}{"
                    var previousEndingBlock = rulesWithoutLineBreakComments.LastIndexOf("}", startingBlockPos - 1, startingBlockPos) + 1; // covers general case
                    // The selector starts at the first non-white-space character after whichever
                    // brace comes later, the previous '{' or the previous '}'.
                    selectorStartPosition = IndexOfNonWhiteSpaceChar(rulesWithoutLineBreakComments, Math.Max(previousBeginningBlock, previousEndingBlock));

                    // A position before the selector lies between two rules, so no rule is
                    // reported.
                    if (position >= selectorStartPosition)
                    {
                        startPosition = startingBlockPos + 1;
                        length = endingBlockPos - startingBlockPos - 1;

                        // A '{' between the braces means a nested block, and that case falls
                        // through to the empty result.
                        if (rulesWithoutLineBreakComments.IndexOf("{", startPosition, length) == -1)
                        {
                            // No nested block declaration found
                            return;
                        }
                    }
                }
            }

            // A length of 0 means no rule was found. Callers can still call Substring(0, 0)
            // safely.
            selectorStartPosition = 0;
            startPosition = 0;
            length = 0;
        }


        private static int IndexOfNonWhiteSpaceChar(string str, int startIndex = 0)
        {
            return str.IndexOf(NonWhiteSpaceRegex, startIndex);
        }


        // Makes it easier to look for declaration boundaries by replacing at-rules and other non-blocks at-rules by white space
        private static string RemoveNonBlockDeclarationDelimiters(string rules)
        {
            // Simple at-rules ending in ';' are blanked first, so any '@' left here starts a block
            // at-rule.
            rules = RemovePatterns(rules, SimpleAtRulesRegex);

            var nextAt = rules.IndexOf('@');

            if (nextAt != -1)
            {
                // This should only go into this if for advanced scenarios of nested at-rules (see https://developer.mozilla.org/en-US/docs/Web/CSS/At-rule#Nested_statements)
                // Not handling this case will result in the current filed being ignored for operations of searching and replacing (e.g. ProEdit updating styles)
                // This is acceptable as Forge has complex logic to check-out CSS changes to a generated file, which would incur in a lot of false positives
                var filtered = new StringBuilder(rules);

                while (nextAt != -1)
                {
                    // If an '@' has no following '{', nothing is blanked for it and the search
                    // moves on one character.
                    var atRuleBlockBegin = rules.IndexOf('{', nextAt);

                    if (atRuleBlockBegin != -1)
                    {
                        // The at-rule prelude is blanked up to its opening brace.
                        for (var i = nextAt; i < atRuleBlockBegin; i++)
                        {
                            filtered[i] = ' ';
                        }

                        var atRuleBlockDeclarationCount = 0;
                        // The depth goes up on '{' and down on '}', and every character up to the
                        // matching brace is blanked, braces included. If the block is never
                        // closed, blanking runs to the end of the text.
                        while (atRuleBlockBegin < rules.Length)
                        {
                            switch (rules[atRuleBlockBegin])
                            {
                                case '{':
                                    atRuleBlockDeclarationCount++;

                                    break;

                                case '}':
                                    atRuleBlockDeclarationCount--;

                                    break;
                            }

                            filtered[atRuleBlockBegin] = ' ';
                            atRuleBlockBegin++;

                            if (atRuleBlockDeclarationCount == 0)
                            {
                                break;
                            }
                        }
                    }

                    // Math.Max makes sure the search always moves past the current '@', so the
                    // loop ends.
                    nextAt = rules.IndexOf('@', Math.Max(atRuleBlockBegin, nextAt + 1));
                }

                rules = filtered.ToString();
            }

            return rules;
        }


        public static CssPropertyDictionary ParseRule(string ruleValue)
        {
            var properties = new CssPropertyDictionary();
            var rules = ParseRulePreservingPropertiesOrder(ruleValue);
            // The indexer overwrites, so when a property name appears twice, the last value wins.
            rules.Apply(r => properties[r.Key] = r.Value); // Make sure you use an indexer to access/set the CssPropertyDictionary values

            return properties;
        }


        /// <summary>
        /// Lookup the CSS rule that surrounds a particular position in the enclosing file.
        /// </summary>
        public static CssPropertyDictionary GetRulePropertiesAt(string rules, int position, out bool ruleFound)
        {
            FindSurroundingRulePositionAt(rules, position, out var startPosition, out var length);

            // The rule is reported only when its body is not empty. When nothing is found, the
            // empty substring parses to an empty dictionary.
            ruleFound = length > 0;
            return ParseRule(rules.Substring(startPosition, length));
        }
        
        
        private static readonly Regex UrlsRegex = new Regex(@"url\([^\)]*\)", RegexOptions.Compiled);
        /// <summary>
        /// A match is either a declaration that starts with a word character, '_' or '-' and runs
        /// up to the next ';', or a run of white space. Blanked comments end up in the white-space
        /// matches.
        /// </summary>
        private static readonly Regex RuleContentRegex = new Regex(@"([_\w-][^;]*)|\s+", RegexOptions.Compiled);
        /// Returns the list (key value pairs) that contain the rule values preserving the properties order
        public static IEnumerable<KeyValuePair<string, string>> ParseRulePreservingPropertiesOrder(string ruleValue)
        {
            var properties = new List<KeyValuePair<string, string>>();
            if (ruleValue.IsEmpty())
            {
                return properties;
            }

            // Remove url paths from rule's values, as they can contain a semi-colon (and cause a false negative)
            var rulesWithoutUrls = RemovePatterns(ruleValue, UrlsRegex);

            var allRules = RuleContentRegex.Matches(rulesWithoutUrls).Cast<Match>();

            foreach (var ruleMatch in allRules)
            {
                var matchIndex = ruleMatch.Index;
                var matchLength = ruleMatch.Length;
                var rule = rulesWithoutUrls.Substring(matchIndex, matchLength);

                var nameValueSeparator = rule.IndexOf(":");
                // A ':' at index 0 or no ':' at all means there is no property name.
                if (nameValueSeparator > 0)
                {
                    var propertyName = rule.Substring(0, nameValueSeparator).Trim();
                    var propertyValueIndex = matchIndex + nameValueSeparator + 1;

                    // The value is read from the original text, so url(...) contents and inline
                    // comments inside the value are kept.
                    var propertyValue = ruleValue.Substring(propertyValueIndex, matchIndex + matchLength - propertyValueIndex).Trim();
                    properties.Add(new KeyValuePair<string, string>(propertyName, propertyValue));
                }
                else
                {
                    // No property name -> propertyValue holds either a comment or a non-valid property
                    var propertyValue = ruleValue.Substring(matchIndex, matchLength).Trim();
                    if (!propertyValue.IsEmpty())
                    {
                        // A blank match whose original text is not blank was a comment or a string
                        // literal.
                        var onlyWhiteSpaceWasRemoved = rule.Trim().IsEmpty();
                        if (onlyWhiteSpaceWasRemoved)
                        {
                            // If only white space was removed, the whole rule is a comment or non-valid property
                            properties.Add(new KeyValuePair<string, string>(CommentPlaceholder + properties.Count, propertyValue));
                        }
                        else
                        {
                            // If something other than whitespace was removed, the rule is an invalid property
                            properties.Add(new KeyValuePair<string, string>(rule.Trim(), string.Empty));
                        }
                    }
                }
            }

            return properties;
        }


        /// <summary>
        /// Get the count of each color in the rules
        /// </summary>
        public static IEnumerable<Tuple<string, int>> GetColorsUsageCount(string rules)
        {
            var matches = CssColorRegex.Matches(rules);

            if (matches.Count > 0)
            {
                // Keys are normalised by removing spaces and lower-casing, so "RGB(0, 0, 0)" and
                // "rgb(0,0,0)" are counted as one colour.
                return (from m in matches.Cast<Match>()
                        group m by m.Value.Replace(" ", "").ToLowerInvariant()
                        into g
                        select Tuple.Create(g.Key, g.Count())).ToArray();
            }

            return Enumerable.Empty<Tuple<string, int>>();
        }


        /// <summary>
        /// Returns the starting location for a set of css rules and the classToHighlight, given a specific ruleIndex
        /// </summary>
        public static void GetRuleTextPosition(string rules, int ruleIndex, string classToHighlight, out int selectorStart, out string selector)
        {
            var fileLines = rules.NormalizeNewLines();
            // Braces inside comments, strings and at-rules are blanked so that they are not
            // counted as rules.
            fileLines = RemoveNonBlockDeclarationDelimiters(fileLines);
            var blockStart = 0;
            // The loop runs ruleIndex + 1 times, so ruleIndex 0 finds the first '{' after index 0.
            while (ruleIndex-- >= 0)
                blockStart = fileLines.IndexOf("{", blockStart + 1);

            var declarationsStart = fileLines.LastIndexOf('}', blockStart) + 1; // Get the end of the previous block, or 0 when unexisting ('-1 + 1 = 0')

            selectorStart = IndexOfNonWhiteSpaceChar(fileLines, declarationsStart);

            // The selector has to be terminated in the beginning of the rule selectors definition
            var selectorLength = blockStart - selectorStart;

            if (!classToHighlight.IsEmpty())
            {
                var cssSelectorRegex = GetCssSelectorRegex(classToHighlight);
                // With a class given, the reported start moves to that class inside the selector,
                // and the length covers "." plus the class name.
                selectorStart = fileLines.IndexOf(cssSelectorRegex, selectorStart);
                selectorLength = classToHighlight.Length + 1; // The length of the searched class + The dot ".".
            }

            selector = fileLines.Substring(selectorStart, selectorLength).TrimEnd();
        }


        /// <summary>
        /// Returns a regular expression that can find the given class as part of an css selector
        /// </summary>
        /// <param name="style">Checked against CSS class</param>
        /// <param name="forSearchInSelectorOnly">True if the regex needs to be checked against the end of a CSS selector (used for joining selectors, for instance)</param>
        public static Regex GetCssSelectorRegex(string style, bool forSearchInSelectorOnly = false)
        {
            var replaceRegexString = @"[^-_\w]"; // everything other than an alphabetic character, an underscore and a dash
            // With this option, the class may also end the searched text, as happens when the
            // selector is checked on its own.
            if (forSearchInSelectorOnly)
                replaceRegexString = "($|" + replaceRegexString + ")";

            if (!string.IsNullOrEmpty(style))
                return new Regex(Regex.Escape("." + style) + replaceRegexString);
            return null;
        }
    }
}
