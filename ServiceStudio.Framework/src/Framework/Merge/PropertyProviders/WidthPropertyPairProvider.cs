/*
 * Reports width changes for widgets placed in a grid. GetExtraProperties yields a
 * WidthPropertyPair with the local, foreign and base widths only when both sides exist, both
 * declare Width among their supported grid dimensions, neither is a server web widget, and their
 * widths differ.
 */
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using static ServiceStudio.Framework.DependencyInjection.AutoRegistryDependency;
using ServiceStudio.Framework.DependencyInjection.KnownServices;

namespace ServiceStudio.Framework.Merge.PropertyProviders
{
    [BindKnownService(typeof(IMergePropertyPairProvider))]
    public sealed class WidthPropertyPairProvider: DependencyInjection.AutoRegistryDependency.Of<IMergePropertyPairProvider,WidthPropertyPairProvider>, IMergePropertyPairProvider
    {
        public bool AppliesTo(Match match)
        {
            return (match.AnyObject is IGridChildWidget);
        }

        /// <see cref="IMergePropertyPairProvider.GetExtraProperties"/>
        public IEnumerable<PropertyPair> GetExtraProperties(Match match)
        {
            IGridChildWidget localObject = match.LocalObject as IGridChildWidget;
            IGridChildWidget foreignObject = match.ForeignObject as IGridChildWidget;
            // The base object may be missing, in which case the base width passed on is null.
            IGridChildWidget baseObject = match.BaseObject as IGridChildWidget;

            // Widgets lacking the Width dimension on either side, or server web widgets on either
            // side, are skipped entirely, so no width entry appears for them.
            if (localObject != null && foreignObject != null &&
                Dimension.Width.IsSetIn(localObject.SupportedGridDimensions) &&
                Dimension.Width.IsSetIn(foreignObject.SupportedGridDimensions) &&
                !(localObject is IAbstractServerWebWidget) && !(foreignObject is IAbstractServerWebWidget))
            {
                DifferenceType difference = match.CheckDifference<IGridChildWidget>(delegate(IGridChildWidget widget1, IGridChildWidget widget2) { return (widget1.Width == widget2.Width); });
                if (difference != DifferenceType.None)
                {
                    yield return new WidthPropertyPair(match, difference, localObject.Width, foreignObject.Width, baseObject?.Width);
                }
            }
        }
    }
}
