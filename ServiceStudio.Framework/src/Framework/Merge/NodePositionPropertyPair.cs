/*
 * Reports that a node's position changed as a fixed Element Position property, with the value text
 * present only on the sides the difference flags.
 */
using ServiceStudio.Merge;

namespace ServiceStudio.Framework.Merge
{
    public sealed class NodePositionPropertyPair: MergeExtraPropertyPair
    {
        internal const string NodePositionChangedPropName = "Element Position";
        internal const string NodePositionChangedValue = "The position of the node has changed";

        public NodePositionPropertyPair(Match match, DifferenceType difference)
            : base(match, NodePositionChangedPropName, DifferenceTypeHelper.HasLocalDifferences(difference) ? NodePositionChangedValue : string.Empty,
                DifferenceTypeHelper.HasForeignDifferences(difference) ? NodePositionChangedValue : string.Empty, difference, false)
        {
        }

        public override bool IsActualObjectProperty
        {
            // Unlike the content summaries, this pair counts as a real property of the object.
            get { return true; }
        }

        public override MergeState MergeState
        {
            get
            {
                // The state is Conflict exactly when the difference contains a conflict. A move on
                // only one side gives None, never a merged state.
                if(!DifferenceTypeHelper.HasConflict(this.Difference))
                {
                    return MergeState.None;
                }
                return MergeState.Conflict;
            }
        }
    }
}
