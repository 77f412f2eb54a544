using ServiceStudio.Model.HtmlModel;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.BuiltInBehaviors.Styles
{
    public static class StylesGenerator
    {
        #region From StylesEditorViewModel
        /// <summary>
        ///     Promote Custom Style -> Add this custom style to the linked Context Styles.
        ///     Build a rule using the override selector and current properties.
        ///     Write the rule and leave the custom style empty.
        /// </summary>
        public static string PromoteCustomStyle(string rules, CssSelector selector, string customStyle)
        {
            // Later duplicate properties in the inline style overwrite earlier ones before the
            // rule is built.
            var properties = SimpleCssRulesParser.ParseRule(customStyle);

            var newRule = FormatCssRule(selector, properties, true);

            // The promoted rule is appended after the existing rules, separated by a line break.
            return StringUtils.JoinText("\n", rules, newRule);
        }


        /// <summary>
        ///     Update a custom style that is part of a rule (as a rule suffix)
        /// </summary>
        /// <param name="currentCustomStyle">The current state of the style (in the *.css file)</param>
        /// <param name="styleProperties">The updated properties that need to be set/updated</param>
        /// <param name="mergeWithExistingStyles">If set to True, the rule will be merged with the current styles (otherwise, it will override those styles)</param>
        /// <returns>The result rule.</returns>
        public static string UpdateCustomStyle(string currentCustomStyle, CssPropertyDictionary styleProperties, bool mergeWithExistingStyles)
        {
            // The merge walks over a copy of the incoming properties, so the caller's dictionary
            // is not changed.
            var propertiesCopy = new CssPropertyDictionary(styleProperties);
            var resultingProperties = mergeWithExistingStyles
                                          ? SimpleCssRulesParser.ParseRule(currentCustomStyle)
                                          : new CssPropertyDictionary();

            // Merge rule with resulting styles
            propertiesCopy.Apply(s => {
                if (s.Value == null)
                {
                    // 'null' represents deletion of that property
                    resultingProperties.Remove(s.Key);
                }
                else
                {
                    resultingProperties[s.Key] = s.Value;
                }
            });

            // When every property was removed, an empty string is returned instead of an empty
            // rule.
            if (resultingProperties.Count == 0)
                return string.Empty; // there are no styles being defined, return empty 'Style'

            return FormatCssProperties(resultingProperties);
        }


        /// <summary>
        ///     EXPORT OPERATION: Merge CSS rule with exported ones
        ///     Look for a rule preceding the export position and write the exported styles as a merge of both
        /// </summary>
        public static string MergeRulePropertiesAt(string rules, int position, CssPropertyDictionary changedProperties)
        {
            SimpleCssRulesParser.FindSurroundingRulePositionAt(rules, position, out var startPosition, out var length);

            // join two enumerations (changedProperties & default properties from a rule in the provided position) + order by property name
            var propertiesToWrite = SimpleCssRulesParser.ParseRulePreservingPropertiesOrder(rules.Substring(startPosition, length))
                .Concat(changedProperties.OrderBy(p => p.Key));

            var writtenProperties = new CssPropertyDictionary();
            foreach (var p in propertiesToWrite)
            {
                // A changed value always wins over the value read from the rule, even when the
                // entry came from the rule.
                if (!changedProperties.TryGetValue(p.Key, out var propertyValue))
                {
                    // This property was not modified since its initial state
                    propertyValue = p.Value;
                }

                // 'null' represents deletion of that property
                if (propertyValue != null)
                {
                    writtenProperties[p.Key] = propertyValue;
                }
            }

            var propertyCounter = 0;
            Dictionary<string, int> propertiesOrder = new Dictionary<string, int>();
            // The first time a key appears fixes its position. Duplicate keys and keys changed
            // later keep the place of their first occurrence.
            foreach (var p in propertiesToWrite)
            {
                if (!propertiesOrder.ContainsKey(p.Key))
                {
                    propertiesOrder[p.Key] = propertyCounter++;
                }
            }

            var newRuleString = writtenProperties
                .OrderBy(p => CollectionsExtensions.GetValueOrDefault(propertiesOrder, p.Key, int.MaxValue))
                .Select(p =>
                    // Add indentation + Format property
                    "    " + (
                         p.Key.StartsWith(SimpleCssRulesParser.CommentPlaceholder) ? p.Value : FormatCssProperty(p.Key, p.Value)
                     ))
                .StrCat("\n");

            // Add needed formatting characters, if there are properties
            if (!String.IsNullOrEmpty(newRuleString))
            {
                newRuleString = "\n" + newRuleString + "\n";
            }

            // Only the text between the braces is replaced. When no rule was found, start and
            // length are 0, so the new properties are inserted at the very beginning of the rules.
            return rules.Substring(0, startPosition) +
                   newRuleString +
                   rules.Substring(startPosition + length);
        }
        #endregion


        #region StylesUtils
        /// <summary>
        /// Convert a rule blocks (selector + properties) to its string representation
        /// </summary>
        static string FormatCssRule(CssSelector selector, CssPropertyDictionary properties, bool prettyFormat = false)
        {
            var ruleEnd = prettyFormat ? "\n" : " "; // Every new line is shifted and ends with a line-break
            var propertyLineBreak = prettyFormat ? "\n    " : " "; // Every new line is shifted

            // Example without pretty formatting: ".a { color: red; }". With it, each property goes
            // on its own line indented by four spaces, and the closing brace goes on its own line.
            return $"{selector} {{{propertyLineBreak}{FormatCssProperties(properties, propertyLineBreak)}{ruleEnd}}}";
        }


        private static string FormatCssProperties(CssPropertyDictionary properties, string propertiesSeparator = " ")
        {
            // Properties are sorted by name, so the output does not depend on insertion order.
            return properties
                .OrderBy(p => p.Key)
                .Select(p => FormatCssProperty(RemoveNewLinesAndTrim(p.Key), RemoveNewLinesAndTrim(p.Value)))
                .StrCat(propertiesSeparator);
        }


        private static string FormatCssProperty(string name, string value)
        {
            return name + ": " + value + ";";
        }


        private static String RemoveNewLinesAndTrim(String str)
        {
            if (str.IsEmpty()) {
                return String.Empty;
            }
            // Line breaks are removed so that each property stays on one line.
            return str.Replace("\r", null).Replace("\n", null).Trim();
        }
        #endregion
    }
}
