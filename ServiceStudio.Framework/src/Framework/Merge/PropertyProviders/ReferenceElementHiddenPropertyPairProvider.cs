/*
 * Summarises changes in a reference element's hidden child merge units as one extra property.
 * AppliesTo takes visible matches whose object is a Reference or a top-level reference element.
 * GetExtraProperties asks GetDifferenceForReferenceElement for a combined difference and yields a
 * ReferenceElementHiddenPropertyPair only when it is not None.
 */
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Framework.DependencyInjection.AutoRegistryDependency;
using ServiceStudio.Framework.DependencyInjection.KnownServices;

namespace ServiceStudio.Framework.Merge.PropertyProviders
{
    [BindKnownService(typeof(IMergePropertyPairProvider))]
	public sealed class ReferenceElementHiddenPropertyPairProvider: DependencyInjection.AutoRegistryDependency.Of<IMergePropertyPairProvider,ReferenceElementHiddenPropertyPairProvider>, IMergePropertyPairProvider
    {
        public bool AppliesTo(Match match)
        {
            return (!match.IsHiddenMergeUnit && (match.AnyObject is Reference || match.AnyObject is ITopLevelReferenceElement));
        }

        /// <see cref="IMergePropertyPairProvider.GetExtraProperties"/>
        public IEnumerable<PropertyPair> GetExtraProperties(Match match)
        {
            DifferenceType diff = GetDifferenceForReferenceElement(match);

            if (diff != DifferenceType.None)
            {
                yield return new ReferenceElementHiddenPropertyPair(match, diff);
            }
        }

       /// <summary>
       /// Looks only at direct children that are hidden merge units, checking each one's visible
       /// difference for local and for foreign changes.
       /// </summary>
       private static DifferenceType GetDifferenceForReferenceElement(Match match)
        {
            bool hasLocalDifference = match.Children.Any(c =>
				c.IsHiddenMergeUnit
				&& (DifferenceTypeHelper.HasLocalDifferences(c.VisibleDifference) || DifferenceTypeHelper.HasDifferenceInLocalMergeUnit(c.VisibleDifference))
			);
			bool hasForeignDifference = match.Children.Any(c =>
			    c.IsHiddenMergeUnit
			    && (DifferenceTypeHelper.HasForeignDifferences(c.VisibleDifference) || DifferenceTypeHelper.HasDifferenceInForeignMergeUnit(c.VisibleDifference))
			);

			// Changes on both sides become a conflict even when they are in different children;
			// for example, one hidden child changed locally and another changed in foreign gives
			// Conflict.
			if (hasLocalDifference && hasForeignDifference)
			{
				return DifferenceType.Conflict;
			}
			if (hasLocalDifference)
			{
				return DifferenceType.DifferenceInLocalChildren;
			}
			if (hasForeignDifference)
			{
				return DifferenceType.DifferenceInForeignChildren;
			}
			return DifferenceType.None;
        }
    }
}
