/*
 * Shows the CSS that the theme editor generates for a theme's style sheet as one merge property.
 * The local, foreign and base values are each side's GeneratedEffectiveValue. Choosing a merge
 * action here reads and writes the MergeAction of the GeneratedCssSource property pair on the
 * style sheet's own match, so this entry and that pair stay in step. Property returns a wrapper
 * descriptor around that pair's descriptor.
 */
using System.Linq;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Framework.Merge
{
    public sealed class ThemeWebStyleSheetPropertyPair: MergeExtraPropertyPair
    {
        private ThemeGeneratedCssWrapperPropertyDescriptor propertyDescriptor;
        internal const string ThemeWebStyleSheetChangedPropName = "Style Sheet (Theme Editor)";

        PropertyPair generatedCssPropertyPair;

        internal ThemeWebStyleSheetPropertyPair(Match match, DifferenceType difference)
            : base(match, ThemeWebStyleSheetChangedPropName, GetStyleSheet(match.LocalObject as ITheme)?.GeneratedEffectiveValue,
                    GetStyleSheet(match.ForeignObject as ITheme)?.GeneratedEffectiveValue,
                    GetStyleSheet(match.BaseObject as ITheme)?.GeneratedEffectiveValue, difference, false)
        {
            // AnyObject is cast directly, so it must implement ITheme. The next lines read
            // .Property from the GeneratedCssSource pair, so that pair must exist on the style
            // sheet's match.
            var themeStyleSheet = GetStyleSheet((ITheme)match.AnyObject);
            generatedCssPropertyPair = GetGeneratedCssSourcePropertyPair(themeStyleSheet);
            propertyDescriptor = new ThemeGeneratedCssWrapperPropertyDescriptor(themeStyleSheet, generatedCssPropertyPair.Property, ThemeWebStyleSheetChangedPropName);
        }

        public override MergeAction MergeAction
        {
            get
            {
                return generatedCssPropertyPair.MergeAction;
            }
            set
            {
                generatedCssPropertyPair.MergeAction = value;
            }
        }

        public override PropertyDescriptor Property
        {
            get
            {
                return propertyDescriptor;
            }
        }

        /// <summary>
        /// A null theme, or a style sheet that is not a WebStyleSheet, gives null; the base call
        /// then passes a null value for that side.
        /// </summary>
        static WebStyleSheet GetStyleSheet(ITheme obj) => ((IObjectWithWebStyleSheet)obj)?.StyleSheet as WebStyleSheet;

        static PropertyPair GetGeneratedCssSourcePropertyPair(WebStyleSheet styleSheet) => styleSheet.Match.Properties.FirstOrDefault(p => p.Property?.Name == "GeneratedCssSource");
    }
}
