using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using static ServiceStudio.Framework.DependencyInjection.AutoRegistryDependency;
using ServiceStudio.Framework.DependencyInjection.KnownServices;

namespace ServiceStudio.Framework.Merge.PropertyProviders
{
    /// <summary>
    /// Adds node position, flow content and hidden property pairs for flows and for nodes that
    /// contain a flow.
    /// </summary>
    [BindKnownService(typeof(IMergePropertyPairProvider))]
    public sealed class FlowPropertyPairProvider: DependencyInjection.AutoRegistryDependency.Of<IMergePropertyPairProvider,FlowPropertyPairProvider>, IMergePropertyPairProvider
    {
        public bool AppliesTo(Match match)
        {
            // Node-hosting objects always qualify; flows qualify only when they are not
            // intermediate objects. The && binds tighter than ||, so the intermediate check
            // applies only to the AbstractFlow branch.
            return match.AnyObject is INodeWithFlow || match.AnyObject is AbstractFlow && !(match.AnyObject is IIntermediateObject);
        }

        public IEnumerable<PropertyPair> GetExtraProperties(Match match)
        {
            Match matchToCompare = NodesPositionsPropertyPair.GetMatchToCompare(match);

            DifferenceType nodesDifference = DifferenceType.None;
            // Per-node differences are OR-combined, so one moved node is enough to report a
            // position difference for the whole flow.
            foreach (var nodeMatch in NodesPositionsPropertyPair.GetMatches(matchToCompare))
            {
                nodesDifference |= nodeMatch.CheckDifference<AbstractNode>(AbstractNode.NodesHaveSamePosition);
            }
                
            if (nodesDifference != DifferenceType.None)
            {
                // When automatic merge is attempted, the conflict bit is stripped so node position
                // conflicts do not block the merge.
                if (match.Tree.TryAutomaticMergeNonMergeUnitObjects)
                {
                    //Conflicts of nodes are not supported, so just remove it from the difference and continue 
                    //with the automatic merge.
                    nodesDifference = nodesDifference.RemoveDifferences(DifferenceType.Conflict);
                }

                yield return new NodesPositionsPropertyPair(match, nodesDifference);

                //Do not check any more differences if there are already node or flow differences.
                //It will be registered as conflict for sure.
                //Also it is not possible to have both conflicts and difference in local/foreign nodes or flow.
            }
            else
            {
                // Flow content is only compared when no node position difference was found, so at
                // most one of the two pairs is yielded.
                DifferenceType flowContentDiff = DifferenceType.None;
                foreach (var matchFlowContent in FlowContentPropertyPair.GetMatches(matchToCompare))
                {
                    flowContentDiff |= matchFlowContent.Difference;
                }

                if (flowContentDiff != DifferenceType.None)
                {
                    yield return new FlowContentPropertyPair(match, flowContentDiff);
                }
            }

            // Hidden properties are checked regardless of the node or flow outcome, so a third
            // pair can follow either one.
            DifferenceType hiddenProperties = DifferenceType.None;
            foreach (var hiddenProperty in HiddenPropertiesPropertyPair.GetProperties(match))
            {
                hiddenProperties |= hiddenProperty.Difference;
            }

            if (hiddenProperties != DifferenceType.None)
            {
                //Hidden properties of flows are conficts of flows.
                yield return new HiddenPropertiesPropertyPair(match, hiddenProperties);
            }
        }
    }
}
