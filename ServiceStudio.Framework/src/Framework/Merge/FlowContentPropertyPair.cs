/*
 * Sums up changes to the links inside a flow as one merge property named after the flow. Its name
 * and value text come from PropName and PropValue, which HiddenPropertiesPropertyPair also uses.
 * MergeState does not read Match directly. It first passes Match through
 * NodesPositionsPropertyPair.GetMatchToCompare, then ORs the merge states of the link matches
 * found two levels below. Each side's text is filled only when the difference flags that side.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model;

namespace ServiceStudio.Framework.Merge
{
    public sealed class FlowContentPropertyPair : MergeExtraPropertyPair
    {
        const string FlowName = "Flow";
        const string FlowContentChangedPropName = "{0}";
        const string FlowContentChangedValue = "The {0} has changed";

        public FlowContentPropertyPair(Match match, DifferenceType difference)
            : base(match, PropName(match.AnyObject), DifferenceTypeHelper.HasLocalDifferences(difference) ? PropValue(match.AnyObject) : string.Empty, 
                   DifferenceTypeHelper.HasForeignDifferences(difference) ? PropValue(match.AnyObject) : string.Empty, difference, false)
        {
        }

        public override MergeState MergeState
        {
            get
            {
                MergeState mergeState = MergeState.None;
                // The links are collected from the match that GetMatchToCompare returns, which may
                // not be this pair's own Match.
                foreach(Match match in GetMatches(NodesPositionsPropertyPair.GetMatchToCompare(Match)))
                {
                    mergeState |= match.MergeState;
                }

                return mergeState;
            }
        }

        internal static string PropName(AbstractObject obj) => string.Format(FlowContentChangedPropName, GetDisplayName(obj));

        internal static string PropValue(AbstractObject obj) => string.Format(FlowContentChangedValue, GetDisplayName(obj));

        /// <summary>
        /// Looks at node children first, then at the link children of each node. A link match that
        /// sits directly under match, and not under a node, is not collected.
        /// </summary>
        internal static IEnumerable<Match> GetMatches(Match match)
        {
            List<Match> linksMatch = [];
            IEnumerable<Match> nodeMatches = match.Children.Where(m => m.LocalObject is AbstractNode || m.ForeignObject is AbstractNode);
            foreach(Match nodeMatch in nodeMatches)
            {
                IEnumerable<Match> linkMatches = nodeMatch.Children.Where(m => m.LocalObject is AbstractLink || m.ForeignObject is AbstractLink);
                foreach(Match linkMatch in linkMatches)
                {
                    linksMatch.Add(linkMatch);
                }
            }

            return linksMatch;
        }

        private static string GetDisplayName(AbstractObject obj)
        {
            // For example, a display name "Preparation" becomes "Preparation Flow". A name that
            // already ends in "Flow" is left as it is, and the check is case-sensitive.
            string displayName = obj.AbstractObjectKind.GetDisplayName(obj);
            // Append the word Flow if the name does not end in it
            if(!displayName.EndsWith(FlowName))
            {
                displayName += " Flow";
            }
            return displayName;
        }
    }
}
