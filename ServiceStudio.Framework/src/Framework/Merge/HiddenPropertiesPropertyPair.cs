/*
 * Gathers the changes to properties that are hidden but still take part in the diff into one merge
 * property. It borrows FlowContentPropertyPair's name and value text, so the label is the object's
 * display name ending in "Flow". MergeState ORs the states of those hidden properties, so a
 * conflict in any one of them shows on this entry.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Merge;

namespace ServiceStudio.Framework.Merge
{
    public sealed class HiddenPropertiesPropertyPair: MergeExtraPropertyPair
    {
        public HiddenPropertiesPropertyPair(Match match, DifferenceType difference)
            : base(match, FlowContentPropertyPair.PropName(match.AnyObject),
                DifferenceTypeHelper.HasLocalDifferences(difference) ? FlowContentPropertyPair.PropValue(match.AnyObject) : string.Empty,
                DifferenceTypeHelper.HasForeignDifferences(difference) ? FlowContentPropertyPair.PropValue(match.AnyObject) : string.Empty, difference, false)
        {
        }

        public override MergeState MergeState
        {
            get
            {
                MergeState mergeState = MergeState.None;
                foreach(PropertyPair pair in GetProperties(Match))
                {
                    mergeState |= pair.MergeState;
                }

                return mergeState;
            }
        }

        internal static IEnumerable<PropertyPair> GetProperties(Match match)
        {
            // Only properties that are invisible and also marked IncludeForDiff count.
            return match.Properties.Where(p => !p.IsVisible && p.IncludeForDiff);
        }
    }
}
