using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using System.Collections;
using System.Collections.Generic;
using static ServiceStudio.Framework.DependencyInjection.AutoRegistryDependency;
using ServiceStudio.Framework.DependencyInjection.KnownServices;

namespace ServiceStudio.Framework.Merge.PropertyProviders
{
    /// <summary>
    /// Adds a position pair for a single node matched on both local and foreign sides.
    /// </summary>
    [BindKnownService(typeof(IMergePropertyPairProvider))]
    public sealed class NodePositionPropertyPairProvider: DependencyInjection.AutoRegistryDependency.Of<IMergePropertyPairProvider,NodePositionPropertyPairProvider>, IMergePropertyPairProvider
    {
        public bool AppliesTo(Match match)
        {
            return (match.AnyObject is AbstractNode);
        }

        /// <see cref="IMergePropertyPairProvider.GetExtraProperties"/>
        public IEnumerable<PropertyPair> GetExtraProperties(Match match)
        {
            //Do not calculate extra properties if the flavor hides the node position differences
            if (!FeaturesProvider.Values.HideNodePositionDifferences)
            {
                AbstractNode localObject = match.LocalObject as AbstractNode, foreignObject = match.ForeignObject as AbstractNode; 
                //Also do not calculate extra properties if one of the nodes does not exist in one of the sides
                if (localObject != null && foreignObject != null)
                {
                    // Positions are compared with AbstractNode.NodesHaveSamePosition across the
                    // three versions of the match.
                    DifferenceType positionDifference = match.CheckDifference<AbstractNode>(AbstractNode.NodesHaveSamePosition);
                    if (positionDifference != DifferenceType.None)
                    {
                        // Same rule as for flows: the conflict bit is dropped when automatic merge
                        // of non-merge-unit objects is attempted.
                        if (match.Tree.TryAutomaticMergeNonMergeUnitObjects)
                        {
                            //Conflicts of nodes are not supported, so just remove it from the difference and continue 
                            //with the automatic merge.
                            positionDifference = positionDifference.RemoveDifferences(DifferenceType.Conflict);
                        }

                        yield return new NodePositionPropertyPair(match, positionDifference);
                    }
                }
            }
        }
    }
}
