/*
 * Reports a design-mode difference for widgets that support a design mode. GetExtraProperties
 * compares DesignMode values across the match and yields one WidgetsDesignModePropertyPair only
 * when the result is not None.
 */
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using static ServiceStudio.Framework.DependencyInjection.AutoRegistryDependency;
using ServiceStudio.Framework.DependencyInjection.KnownServices;

namespace ServiceStudio.Framework.Merge.PropertyProviders
{
    [BindKnownService(typeof(IMergePropertyPairProvider))]
    public sealed class WidgetDesignModePropertyPairProvider: DependencyInjection.AutoRegistryDependency.Of<IMergePropertyPairProvider,WidgetDesignModePropertyPairProvider>, IMergePropertyPairProvider
    {
        public bool AppliesTo(Match match)
        {
            return match.AnyObject is IWidgetWithDesignMode;
        }

        /// <see cref="IMergePropertyPairProvider.GetExtraProperties"/>
        public IEnumerable<PropertyPair> GetExtraProperties(Match match)
        {
            // Local function used as the equality test for CheckDifference; DesignMode values are
            // compared with ==.
            bool AreEqual(IWidgetWithDesignMode widget1, IWidgetWithDesignMode widget2) => widget1.DesignMode == widget2.DesignMode;

            DifferenceType diff = match.CheckDifference<IWidgetWithDesignMode>(AreEqual);

            // Unchanged widgets add no entry.
            if (diff != DifferenceType.None)
            {
                yield return new WidgetsDesignModePropertyPair(match, diff);
            }
        }
    }
}
