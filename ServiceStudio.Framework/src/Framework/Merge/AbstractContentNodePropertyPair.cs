/*
 * Sums up widget changes under a content node as one merge property, labelled with the object's
 * kind display name plus "Content". The constructor fills the local and foreign text only for the
 * sides that the difference flags mark, and leaves the other side as an empty string. GetMatches
 * picks the child matches whose local or foreign object is a widget. The provider ORs those
 * children's differences to decide whether to create this pair, and MergeState ORs their merge
 * states.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model;

namespace ServiceStudio.Framework.Merge
{
    public sealed class AbstractContentNodePropertyPair : MergeExtraPropertyPair
    {
        /// <summary>
        /// The {0} placeholder in both formats receives GetDisplayName of the matched object, which
        /// comes from its kind.
        /// </summary>
        const string ContentNodeHasChangedPropName = "{0} Content";
        const string ContentNodeHasChangedValue = "The {0} content has changed";

        public AbstractContentNodePropertyPair(Match match, DifferenceType difference)
            : base(match, PropName(match.AnyObject), DifferenceTypeHelper.HasLocalDifferences(difference) ? PropValue(match.AnyObject) : string.Empty,
                DifferenceTypeHelper.HasForeignDifferences(difference) ? PropValue(match.AnyObject) : string.Empty, difference, false)
        {
        }

        public override bool IsActualObjectProperty
        {
            // The pair is reported as a summary, not as a property that exists on the object.
            get { return false; }
        }

        public override MergeState MergeState
        {
            get
            {
                MergeState mergeState = MergeState.None;
                foreach(Match match in GetMatches(Match))
                {
                    // Because the flags are ORed, a conflict in any single widget child marks the
                    // whole content entry.
                    mergeState |= match.MergeState;
                }

                return mergeState;
            }
        }

        internal static string PropName(AbstractObject obj) => string.Format(ContentNodeHasChangedPropName, GetDisplayName(obj));

        internal static string PropValue(AbstractObject obj) => string.Format(ContentNodeHasChangedValue, GetDisplayName(obj));

        internal static IEnumerable<Match> GetMatches(Match match) => match.Children.Where(m => m.LocalObject is AbstractWidget || m.ForeignObject is AbstractWidget);

        private static string GetDisplayName(AbstractObject obj) => obj.AbstractObjectKind.GetDisplayName(obj);
    }
}
