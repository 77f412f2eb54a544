using System;
using System.Text.RegularExpressions;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// CSS custom properties ("--name: value;") as the styles editor and the theme editor read them
    /// from style sheet text.
    /// </summary>
    public static class CssVariables
    {
        /// <summary>
        /// The prefix every CSS custom property name starts with.
        /// </summary>
        public const string DefaultCssVariablePrefix = "--";

        private static readonly Regex VarReference = new Regex(@"^\s*var\(\s*(--[\w-]+)\s*(?:,\s*(.*?))?\s*\)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// True for a value that is a var(--name) reference (with or without a fallback).
        /// </summary>
        public static bool IsCssVariable(string value) => value != null && VarReference.IsMatch(value);

        /// <summary>
        /// The value the style sheet text gives to a variable, or an empty string when it defines none.
        /// The variable is named by the reference when that is a var(--name) expression; otherwise by
        /// the name argument, joined with the reference when the name is only the prefix (so
        /// ("--", "color") names "--color"). When the sheet defines the variable more than once, the
        /// last definition counts, as in the cascade; a var(--name, fallback) gives its fallback when
        /// the variable is not defined.
        /// </summary>
        public static string GetCssVariableValue(string css, string name, string reference)
        {
            if (string.IsNullOrEmpty(css)) return string.Empty;

            string variable;
            string fallback = null;
            var match = reference == null ? null : VarReference.Match(reference);
            if (match != null && match.Success)
            {
                variable = match.Groups[1].Value;
                fallback = match.Groups[2].Success ? match.Groups[2].Value : null;
            }
            else if (string.IsNullOrEmpty(name) || name == DefaultCssVariablePrefix)
            {
                if (string.IsNullOrEmpty(reference)) return string.Empty;
                variable = reference.StartsWith(DefaultCssVariablePrefix, StringComparison.Ordinal) ? reference : DefaultCssVariablePrefix + reference;
            }
            else
            {
                variable = name.StartsWith(DefaultCssVariablePrefix, StringComparison.Ordinal) ? name : DefaultCssVariablePrefix + name;
            }

            string value = null;
            foreach (Match definition in Regex.Matches(css, @"(?<![\w-])" + Regex.Escape(variable) + @"\s*:\s*([^;}]*)"))
            {
                value = definition.Groups[1].Value.Trim();
            }
            return value ?? fallback?.Trim() ?? string.Empty;
        }
    }
}
