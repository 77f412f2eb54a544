using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using BridaNia.Model.Implementation;
using System.Linq;

namespace ServiceStudio.Merge
{
	public static class MergeExtensions
	{
		/// <summary>
		/// True only when every bit of flag is also set in value, so the argument order matters.
		/// </summary>
		public static bool IsSetIn(this DifferenceType flag, DifferenceType value)
		{
			return ((flag & value) == flag);
		}

		public static bool SkipProperty(this Match match, PropertyMetadata property, AbstractExpression foreignValue)
		{
			// Object-valued foreign expressions are always skipped, before any property rule is
			// checked.
			if (foreignValue is AbstractObjectExpression)
				return true;

			return match.SkipProperty(property);
		}

		public static bool SkipProperty(this Match match, PropertyMetadata property)
		{
			var matchProperties = match.Properties.OfType<ObjectPropertyPair>().Where(p => p.Property.GetMetadata(match.LocalObject) == property);

			if (match.SkipDuringMerge() || property.IgnoreForMerge)
				return true;

			// All() is true on an empty set, so a matched property with no pairs is also skipped.
			if (match.MatchType == MatchType.Match && matchProperties.All(p => p.SkipDuringMerge()))
				return true;

			return false;
		}

		/// <summary>
		/// Determines whether the collection section at the specified index of the "match" object should be ignored during merge.
		/// </summary>
		/// <param name="match">The match.</param>
		/// <param name="collectionIndex">Index of the collection section.</param>
        public static bool SkipProperty(this Match match, CollectionIndex collectionIndex)
        {
            if (match.SkipDuringMerge())
				return true;

			if (match.MatchType == MatchType.Match)
            {
				// A section is skipped only when all its order pairs need no action, no child
				// belongs to this section, and no child anywhere needs a merge action.
				if (match.Properties.OfType<CollectionOrderPropertyPair>().Where(p => p.CollectionIndex == collectionIndex).All(p => p.SkipDuringMerge()) &&
					match.Children.All(m => !m.MergeAction.NeedMergeAction() && m.AnyObject.CollectionMetadata.Index != collectionIndex))
						return true;
			}

			return false;
		}

		/// <summary>
		/// Determines whether this match should be ignored during merge.
		/// </summary>
		/// <param name="match">This match.</param>
		private static bool SkipDuringMerge(this Match match)
		{
			// A null local object never causes a skip; only an existing zombie does.
			return ((match.LocalObject != null) && match.LocalObject.IsZombie);
		}

		/// <summary>
		/// Determines whether this property pair should be ignored during merge.
		/// </summary>
		/// <param name="property">This property pair.</param>
		private static bool SkipDuringMerge(this PropertyPair property)
		{
            return !property.MergeAction.NeedMergeAction();
		}

        public static bool TreatAsMissing(this AbstractObject obj, MergeContext context)
        {
            if (context.IsNone())
                return false;

            // && binds tighter than ||, so the two presenter cases are independent; a foreign-only
            // survivor is not treated as missing in the local presenter.
            if (context.IsForeignPresenter() && obj.ForcedMatchOrMatch.MatchType == MatchType.InLocalESpaceOnly ||
                context.IsLocalPresenter() && obj.ForcedMatchOrMatch.MatchType == MatchType.InForeignESpaceOnly && !obj.ForcedMatchOrMatch.IsSurvivor)
                return true;

            AbstractObject matched = obj.MatchedWith;
            // Also treated as missing when this object is hidden but its counterpart is user
            // visible.
            return matched != null && !obj.IsUserVisible && matched.IsUserVisible;
        }
	}
}
