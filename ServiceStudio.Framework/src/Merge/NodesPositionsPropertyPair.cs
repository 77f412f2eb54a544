using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Merge
{
    /// <summary>
    /// Concrete property pair to merge the Nodes positions in the application flows.
    /// Nodes positions between the local and foreign are not comparable as node positions can differ between the foreign and local and in between sockets.
    /// This means that we must provide it with 2 types of nodes: local <-> foreign and local's intermediate object <-> foreign's intermediate object.
    /// </summary>
    /// <remarks>
    /// Nodes between local and foreign can be positionally different in the canvas. As such, which child node is in which position (left, middle, right) can't be used to create the merge pairs.
    /// </remarks>
    public sealed class NodesPositionsPropertyPair : MergeExtraPropertyPair
    {
        #region Private members

        internal const string NodesPositionChangedPropName = "Elements Position";
        internal const string NodesPositionChangedValue = "The position of elements in the {0} has changed";

        #endregion

        /// <summary>
        /// Each side shows the description text only when that side has differences; otherwise it
        /// is empty.
        /// </summary>
        public NodesPositionsPropertyPair(Match match, DifferenceType difference) :
            base(match, NodesPositionChangedPropName, DifferenceTypeHelper.HasLocalDifferences(difference) ? PropValue(match.AnyObject) : string.Empty,
                DifferenceTypeHelper.HasForeignDifferences(difference) ? PropValue(match.AnyObject) : string.Empty, difference, false)
        {}

        /// <summary>
        /// Does this pair's merge have specific behaviour?
        /// </summary>
        public override bool HasSpecificMerge => true;

        /// <summary>
        /// Merge this pair.
        /// </summary>
        public override void Merge()
        {
            base.Merge();

            // When automatic merge of non-merge-unit objects is on and merge units are enabled,
            // node positions are not copied here, so only the base merge runs.
            if (MatchTree.TryAutomaticMergeNonMergeUnitObjects && Match.IsMergeOfMergeUnitsEnabled)
            {
                return;
            }

            var match = GetMatchToCompare(Match);
            // Only flows own nodes to reposition; for any other local object the merge does
            // nothing beyond the base merge.
            if (match.LocalObject is AbstractFlow)
            {
                // Each match yielded exists in both sides, so the local node's MatchedWith is
                // expected to be its foreign counterpart node.
                foreach(var m in GetMatches(match))
                {
                    var localNodeMatch = m.LocalObject as AbstractNode;
                    var foreignNodeMatch = localNodeMatch.MatchedWith as AbstractNode;
                    // Positions are taken wholesale from the foreign node, so local layout changes
                    // to matched nodes are overwritten.
                    localNodeMatch.X = foreignNodeMatch.X;
                    localNodeMatch.Y = foreignNodeMatch.Y;
                }
            }
        }

        public override MergeState MergeState
        {
            get
            {
                MergeState state = MergeState.None;
                // For a node that owns a flow, the state is read from its intermediate child
                // rather than the node itself, since positions of the two sides are compared
                // through that object.
                var nodeMatch = GetMatchToCompare(Match);
                foreach (var m in GetMatches(nodeMatch))
                {
                    // Flags are OR-ed, so the pair reports every state any matched node has; with
                    // no matched nodes it stays None.
                    state |= m.MergeState;
                }

                return state;
            }
        }

        internal static IEnumerable<Match> GetMatches(Match match)
        {
            var flow = match.LocalObject as AbstractFlow;
            var matches = new List<Match>();
            // Nodes added or removed on only one side are skipped because they have no counterpart
            // whose position could be copied.
            var nodes = flow.Nodes.Where(n => n.ForcedMatchOrMatch.MatchType == MatchType.InBothESpaces);
            foreach (var node in nodes)
            {
                matches.Add(node.Match);
            }
            return matches;
        }

        internal static Match GetMatchToCompare(Match match)
        {
            if (match.AnyObject is INodeWithFlow)
            {
                // First throws if the node has no intermediate-object child, so such a node must
                // always have one.
                return match.Children.First(c => c.AnyObject is IIntermediateObject);
            }

            return match;
        }

        private static string PropValue(AbstractObject obj)
        {
            return string.Format(NodesPositionChangedValue, obj.AbstractObjectKind.GetDisplayName(obj));
        }
    }
}
