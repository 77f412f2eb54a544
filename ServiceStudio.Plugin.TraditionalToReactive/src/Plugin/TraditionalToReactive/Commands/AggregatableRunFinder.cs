/*
 * Finds runs of aggregatable nodes in a flow by walking forward from its Start node along flow
 * links. Straight stretches build up a candidate list, which is recorded when a non-aggregatable
 * node, a dead end, a split or an already visited node ends it. A node accepted by the
 * fusable-branch predicate instead tries to merge the preceding candidate and all of its branch
 * regions into one run with a pivot exit. One visited set is shared by every nested walk, so loops
 * and joins end a walk rather than repeating nodes.
 */
namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Commands.FlowEditor;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.Flows;
    using static ServiceStudio.Model.Nodes;

    /// <summary>Walks the Start branch to gather consecutive aggregatable runs.</summary>
    internal sealed class AggregatableRunFinder(Func<AbstractNode, bool> isAggregatable, Func<AbstractNode, bool> isFusableBranchNode)
    {
        /// <summary>
        /// Smallest node count that QualifiesAsRun accepts.
        /// </summary>
        private const int MinRunSize = 2;

        /// <summary>
        /// Only the first Start node is used; a flow without one yields an empty list.
        /// </summary>
        internal List<AggregatableRun> FindAllRuns(AbstractFlow flow)
        {
            List<AggregatableRun> runs = [];
            HashSet<AbstractNode> visited = [];
            Start? start = flow.Nodes.OfType<Start>().FirstOrDefault();
            if (start != null) WalkBranch(start, runs, visited);
            return runs;
        }

        private void WalkBranch(AbstractNode branchStart, List<AggregatableRun> runs, HashSet<AbstractNode> visited)
        {
            List<AbstractNode> candidate = [];
            AbstractNode? current = branchStart;
            while (current != null)
            {
                // A revisited node means a loop or a join with an earlier branch, so the walk ends
                // here and closes the current candidate.
                if (!visited.Add(current)) { TryFinalize(candidate, runs); return; }

                if (isFusableBranchNode(current))
                {
                    // If fusion fails, the fusable node acts like a plain split: the prefix is
                    // closed on its own and each branch is walked separately.
                    if (TryFuseBranch(current, candidate, visited, runs)) return;
                    FinalizeAndWalkEachBranch(current, candidate, runs, visited);
                    return;
                }
                // A non-aggregatable node closes the candidate, and a fresh list is started so the
                // list already stored in a run is not changed later.
                if (isAggregatable(current)) { candidate.Add(current); }
                else { TryFinalize(candidate, runs); candidate = []; }

                IReadOnlyList<AbstractLink> outgoing = NodeGraph.FlowLinks(current);
                if (outgoing.Count == 0) { TryFinalize(candidate, runs); return; }
                // A split that is not fusable ends the candidate, and each outgoing branch starts
                // its own walk.
                if (outgoing.Count > 1) { FinalizeAndWalkEachBranch(current, candidate, runs, visited); return; }
                current = outgoing[0].TargetNode;
            }
            TryFinalize(candidate, runs);
        }

        private void FinalizeAndWalkEachBranch(AbstractNode node, List<AbstractNode> candidate, List<AggregatableRun> runs, HashSet<AbstractNode> visited)
        {
            TryFinalize(candidate, runs);
            foreach (AbstractLink link in NodeGraph.FlowLinks(node))
                if (link.TargetNode != null) WalkBranch(link.TargetNode, runs, visited);
        }

        /// <summary>Fuses the prefix, the fusable node and its branch regions into one run.</summary>
        private bool TryFuseBranch(AbstractNode branchNode, List<AbstractNode> prefix, HashSet<AbstractNode> visited, List<AggregatableRun> runs)
        {
            // A region that reaches any already walked node, the prefix or the branch node itself,
            // for example through a loop back, aborts the fusion. claimedInRegion is shared across
            // branches, so branches that merge are explored only once.
            HashSet<AbstractNode> foreignExits = [.. visited, .. prefix, branchNode];
            HashSet<AbstractNode> claimedInRegion = [];
            List<AbstractNode> combined = [.. prefix, branchNode];
            List<AbstractNode> rawExternals = [];
            foreach (AbstractLink link in NodeGraph.FlowLinks(branchNode))
            {
                if (link.TargetNode == null) return false;
                RegionResult? region = ExploreRegion(link.TargetNode, foreignExits, claimedInRegion);
                if (region == null) return false;
                combined.AddRange(region.Nodes);
                rawExternals.AddRange(region.ExternalTargets);
            }
            // Fusion fails before anything is added to visited, which lets the caller fall back to
            // walking each branch separately.
            if (!QualifiesAsRun(combined)) return false;

            combined.ForEach(node => visited.Add(node));

            List<AbstractNode> distinctExternals = [.. rawExternals.Distinct()];
            // With one exit, that exit is the pivot. With several, the first terminal node that is
            // not a destination node is preferred. For exits [X, T], where only T is such a node,
            // the pivot is T and X is relocated.
            AbstractNode pivot = distinctExternals.Count == 1
                ? distinctExternals[0]
                : distinctExternals.FirstOrDefault(candidate => candidate is AbstractTerminalNode && candidate is not AbstractDestinationNode) ?? distinctExternals[0];
            List<AbstractNode> otherTargets = distinctExternals.Where(candidate => candidate != pivot).ToList();
            // The other terminal non-destination exits are mergeable and the rest are relocated;
            // each keeps the combined nodes with a direct link to it.
            List<AbstractNode> mergeable = otherTargets.Where(candidate => candidate is AbstractTerminalNode && candidate is not AbstractDestinationNode).ToList();
            List<AbstractNode> relocated = otherTargets.Except(mergeable).ToList();

            List<RelocatedTarget> relocatedTargets = [.. relocated.Select(otherTarget => new RelocatedTarget(otherTarget,
                [.. combined.Where(node => node.Links.Any(link => link.TargetNode == otherTarget))]))];
            List<RelocatedTarget> mergeableTargets = [.. mergeable.Select(otherTarget => new RelocatedTarget(otherTarget,
                [.. combined.Where(node => node.Links.Any(link => link.TargetNode == otherTarget))]))];
            runs.Add(new AggregatableRun(combined, pivot, relocatedTargets, mergeableTargets));
            // Walking resumes past the run from every exit, pivot first; an exit that is already
            // visited ends its walk at once.
            WalkBranch(pivot, runs, visited);
            relocated.ForEach(relocatedTarget => WalkBranch(relocatedTarget, runs, visited));
            mergeable.ForEach(mergeableTarget => WalkBranch(mergeableTarget, runs, visited));
            return true;
        }

        /// <summary>Walks a region downstream from start and returns its nodes and its external exits.</summary>
        private RegionResult? ExploreRegion(AbstractNode startNode, HashSet<AbstractNode> foreign, HashSet<AbstractNode> claimed)
        {
            List<AbstractNode> regionNodes = [];
            AbstractNode? node = startNode;
            while (true)
            {
                // Hitting a foreign node fails the whole region, and with it the fusion.
                if (foreign.Contains(node)) return null;
                // A node claimed by a sibling branch means this branch joins it, so the region
                // adds no exits.
                if (claimed.Contains(node)) return new RegionResult(regionNodes, []);
                // A nested fusable node is explored through each of its branches, and the exits of
                // all those branches are collected; any failure fails this region too.
                if (isFusableBranchNode(node))
                {
                    claimed.Add(node);
                    regionNodes.Add(node);
                    List<AbstractNode> fusableBranchExits = [];
                    foreach (AbstractLink link in NodeGraph.FlowLinks(node))
                    {
                        if (link.TargetNode == null) return null;
                        RegionResult? nestedRegion = ExploreRegion(link.TargetNode, foreign, claimed);
                        if (nestedRegion == null) return null;
                        regionNodes.AddRange(nestedRegion.Nodes);
                        fusableBranchExits.AddRange(nestedRegion.ExternalTargets);
                    }
                    return new RegionResult(regionNodes, fusableBranchExits);
                }
                else if (isAggregatable(node))
                {
                    claimed.Add(node);
                    regionNodes.Add(node);
                    IReadOnlyList<AbstractLink> outgoing = NodeGraph.FlowLinks(node);
                    // An aggregatable node must have exactly one non-null successor; a split or a
                    // dead end aborts the region.
                    if (outgoing.Count == 1 && outgoing[0].TargetNode != null) { node = outgoing[0].TargetNode; }
                    else return null;
                }
                else
                {
                    // The first node that is neither fusable nor aggregatable is the region's exit
                    // and is not part of the region.
                    return new RegionResult(regionNodes, [node]);
                }
            }
        }

        private sealed class RegionResult(IReadOnlyList<AbstractNode> nodes, IReadOnlyList<AbstractNode> externalTargets)
        {
            internal IReadOnlyList<AbstractNode> Nodes { get; } = nodes;
            internal IReadOnlyList<AbstractNode> ExternalTargets { get; } = externalTargets;
        }

        /// <summary>
        /// A run needs at least two nodes, at least one ExecuteAction, and a set that
        /// ExtractToActionCommand can resolve into root and leaf nodes.
        /// </summary>
        private bool QualifiesAsRun(List<AbstractNode> nodes) =>
            nodes.Count >= MinRunSize &&
            nodes.Any(node => node is ExecuteAction) &&
            ExtractToActionCommand.CalculateSelectionRootAndLeafNodes(nodes, out _, out _);

        /// <summary>Records the candidate as a run without pivot when it qualifies.</summary>
        private void TryFinalize(List<AbstractNode> candidate, List<AggregatableRun> runs)
        {
            // Runs from linear walks carry no pivot and no relocated or mergeable targets.
            if (!QualifiesAsRun(candidate)) return;
            runs.Add(new AggregatableRun(candidate, null, [], []));
        }
    }
}
