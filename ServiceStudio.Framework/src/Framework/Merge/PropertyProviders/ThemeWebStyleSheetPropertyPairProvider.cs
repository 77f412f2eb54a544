/*
 * Adds a generated-CSS comparison for themes whose web style sheet has the theme editor active.
 * AppliesTo walks that chain of types, and GetExtraProperties always yields exactly one
 * ThemeWebStyleSheetPropertyPair, even when the difference is None.
 */
using System.Collections.Generic;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;
using static ServiceStudio.Framework.DependencyInjection.AutoRegistryDependency;
using ServiceStudio.Framework.DependencyInjection.KnownServices;

namespace ServiceStudio.Framework.Merge.PropertyProviders
{
    [BindKnownService(typeof(IMergePropertyPairProvider))]
    sealed class ThemeWebStyleSheetPropertyPairProvider: DependencyInjection.AutoRegistryDependency.Of<IMergePropertyPairProvider,ThemeWebStyleSheetPropertyPairProvider>, IMergePropertyPairProvider
    {
        public bool AppliesTo(Match match)
        {
            if (match.AnyObject is ITheme theme)
            {
                if (theme.StyleSheet is WebStyleSheet styleSheet)
                {
                    return styleSheet.IsThemeEditorActive();
                }
            }
            return false;
        }

       /// <see cref="IMergePropertyPairProvider.GetExtraProperties"/>
        public IEnumerable<PropertyPair> GetExtraProperties(Match match)
        {
            yield return new ThemeWebStyleSheetPropertyPair(match, CalculateDifference(match));
        }

        /// <summary>
        /// Relies on AppliesTo having accepted the match, since the casts are not checked here. The
        /// difference comes from the style sheet's own Match, judged by whether the generated CSS
        /// is equal.
        /// </summary>
        private static DifferenceType CalculateDifference(Match match)
        {
            return ((match.AnyObject as ITheme).StyleSheet as WebStyleSheet).Match.CheckDifference<WebStyleSheet>(WebStyleSheet.GeneratedCssAreEqual);
        }
    }
}
