/*
 * Shows a widget's custom style as a Widget Style merge property, passing the local, foreign and
 * base values through SplitInLines.
 */
using ServiceStudio.Merge;
using ServiceStudio.Model;

namespace ServiceStudio.Framework.Merge
{
    public sealed class CustomStylePropertyPair: MergeExtraPropertyPair
    {
        const string CustomStyleChangedPropName = "Widget Style";

        public CustomStylePropertyPair(Match match, DifferenceType difference, string localValue, string foreignValue, string baseValue)
            : base(match, CustomStyleChangedPropName, SplitInLines(localValue), SplitInLines(foreignValue), SplitInLines(baseValue), difference, true)
        {
        }

        /// <summary>
        /// For example, "color: red; margin: 0" becomes "color: red;\nmargin: 0". A null value
        /// stays null, and a semicolon with no space after it is not split.
        /// </summary>
        static string SplitInLines(string cssProperties) => cssProperties?.Replace("; ", ";\n");
    }
}
