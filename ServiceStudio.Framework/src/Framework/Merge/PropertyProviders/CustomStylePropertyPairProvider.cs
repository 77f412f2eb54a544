/*
 * Adds a Widget Style property when a widget's custom style differs between the merge sides.
 */
using System.Collections.Generic;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.Merge;
using ServiceStudio.Model;

namespace ServiceStudio.Framework.Merge.PropertyProviders
{
    public sealed class CustomStylePropertyPairProvider: DependencyInjection.AutoRegistryDependency.Of<IMergePropertyPairProvider, CustomStylePropertyPairProvider>, IMergePropertyPairProvider
    {
        public bool AppliesTo(Match match) => match.AnyObject is AbstractWidget;

        public IEnumerable<PropertyPair> GetExtraProperties(Match match)
        {
            // The base widget may be absent, in which case a null base style is passed on.
            var baseWidget = match.BaseObject as AbstractWidget;
            // Both local and foreign must be widgets, so a widget present on only one side yields
            // nothing here.
            if(match.LocalObject is AbstractWidget localWidget &&
                match.ForeignObject is AbstractWidget foreignWidget)
            {
                // Equality of the two CustomStyle strings is the test that CheckDifference
                // receives.
                DifferenceType difference = match.CheckDifference<AbstractWidget>((widget1, widget2) => widget1.CustomStyle == widget2.CustomStyle);
                if(difference != DifferenceType.None)
                {
                    yield return new CustomStylePropertyPair(match, difference, localWidget.CustomStyle, foreignWidget.CustomStyle, baseWidget?.CustomStyle);
                }
            }
        }
    }
}
