/*
 * Lays out a flow's nodes as a top-down tree. Arrange gathers the nodes that are neither comments
 * nor loading or importing. BuildForwardEdges turns their links into an acyclic successor map by
 * dropping links back into nodes still on the depth-first path. ComputeTiers gives each node a row
 * from the longest path reaching it, and ComputeColumns gives it a column by a second depth-first
 * walk. The steps must run in this order, because tiers need the acyclic map and columns need the
 * map, the tiers and the roots list collected by the first step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static class FlowTreeLayout
    {
        private static readonly int VerticalSpacing = 2660;
        private static readonly int HorizontalSpacing = 2660;
        private static readonly int BaseX = 3196;
        private static readonly int BaseY = 800;
        private static readonly int GridInterval = 227 + 1;
        /// <summary>
        /// Marks a node whose column is not yet chosen; real columns start at 0, so -1 never
        /// collides with one.
        /// </summary>
        private const int UnresolvedColumn = -1;

        /// <summary>
        /// None is the default value, so TryGetValue on a node that has not been visited yet yields
        /// None.
        /// </summary>
        private enum VisitState
        {
            None,
            InProgress,
            Done
        }

        internal static void Arrange(AbstractFlow flow)
        {
            var nodes = flow.Nodes
                .Where(node => !node.IsLoadingOrImporting && !(node is ServiceStudio.Model.Nodes.Comment))
                .ToList();
            // With zero or one node there is no layout to compute, and the flow is returned
            // untouched.
            if (nodes.Count < 2) return;

            List<AbstractNode> orderedRoots;
            var forward = BuildForwardEdges(nodes, out orderedRoots);
            var tiers = ComputeTiers(nodes, forward);
            var columns = ComputeColumns(forward, orderedRoots, tiers);

            foreach (AbstractNode node in nodes)
            {
                int tier, column;
                // A node missing from either map keeps its current position.
                if (tiers.TryGetValue(node, out tier) && columns.TryGetValue(node, out column))
                {
                    // For example, column 1 and tier 2 give X = 3196 + 1 * 2660 = 5856 and Y = 800
                    // + 2 * 2660 = 6120, each then snapped to the 228 grid.
                    node.X = FlowArrange.SnapToGrid(BaseX + column * HorizontalSpacing, GridInterval);
                    node.Y = FlowArrange.SnapToGrid(BaseY + tier * VerticalSpacing, GridInterval);
                }
            }

            FlowArrange.ArrangeAllNodesInFlow(flow);
        }

        /// <summary>
        /// Builds the forward successor map of every arranged node by a depth-first search
        /// that leaves out the links leading back into a node still being visited.
        /// </summary>
        private static Dictionary<AbstractNode, List<AbstractNode>> BuildForwardEdges(List<AbstractNode> nodes, out List<AbstractNode> orderedRoots)
        {
            HashSet<AbstractNode> nodeSet = new HashSet<AbstractNode>(nodes);
            Dictionary<AbstractNode, List<AbstractNode>> forward = nodes.ToDictionary(node => node, _ => new List<AbstractNode>());
            Dictionary<AbstractNode, VisitState> state = new Dictionary<AbstractNode, VisitState>();
            orderedRoots = new List<AbstractNode>();

            // Roots are nodes with no incoming non-comment link from another arranged node. Start
            // nodes come first, then the rest top to bottom and left to right, so their order
            // fixes which root claims shared descendants and which gets the leftmost columns.
            foreach (AbstractNode root in nodes
                .Where(node => !node.NonCommentInLinks.Any(link => link.SourceNode != null && nodeSet.Contains(link.SourceNode)))
                .OrderBy(node => node is Start ? 0 : 1)
                .ThenBy(node => node.Y)
                .ThenBy(node => node.X)
                .ToList())
            {
                // A root already reached from an earlier root is skipped, so it gets no column of
                // its own.
                if (!state.ContainsKey(root))
                {
                    orderedRoots.Add(root);
                    ClassifyEdges(root, forward, state, nodeSet);
                }
            }

            // Cycles without an in-degree-0 node, and any cyclic components those roots did not reach.
            foreach (AbstractNode node in nodes.OrderBy(node => node.Y).ThenBy(node => node.X).ToList())
            {
                if (!state.ContainsKey(node))
                {
                    orderedRoots.Add(node);
                    ClassifyEdges(node, forward, state, nodeSet);
                }
            }

            return forward;
        }

        /// <summary>
        /// Iterative depth-first search with explicit frames, so deep flows cannot overflow the
        /// call stack. Links into a node still InProgress close a cycle and are left out, which
        /// makes the resulting forward map acyclic.
        /// </summary>
        private static void ClassifyEdges(AbstractNode start, Dictionary<AbstractNode, List<AbstractNode>> forward, Dictionary<AbstractNode, VisitState> state, HashSet<AbstractNode> nodeSet)
        {
            Stack<(AbstractNode Node, List<AbstractNode> Successors, int Index)> stack = new Stack<(AbstractNode, List<AbstractNode>, int)>();
            state[start] = VisitState.InProgress;
            stack.Push((start, ForwardSuccessors(start, nodeSet), 0));

            while (stack.Count > 0)
            {
                var frame = stack.Pop();
                if (frame.Index >= frame.Successors.Count)
                {
                    state[frame.Node] = VisitState.Done;
                    continue;
                }

                AbstractNode successor = frame.Successors[frame.Index];
                // The frame is pushed back with the next index before the child is pushed, so the
                // child's subtree finishes first and the parent then resumes at its next
                // successor.
                stack.Push((frame.Node, frame.Successors, frame.Index + 1));
                state.TryGetValue(successor, out VisitState successorState);
                if (successorState == VisitState.InProgress)
                    continue;

                // Edges to Done nodes are kept but not revisited; only tree and cross edges enter
                // the map.
                forward[frame.Node].Add(successor);
                if (successorState == VisitState.None)
                {
                    state[successor] = VisitState.InProgress;
                    stack.Push((successor, ForwardSuccessors(successor, nodeSet), 0));
                }
            }
        }

        /// <summary>Distinct targets of the non-comment links out of <paramref name="node"/>, primary successor first.</summary>
        private static List<AbstractNode> ForwardSuccessors(AbstractNode node, HashSet<AbstractNode> nodeSet)
        {
            List<AbstractNode> successors = node.Links
                .Where(link => !(link is ServiceStudio.Model.Links.Comment) && link.TargetNode != null && nodeSet.Contains(link.TargetNode))
                .Select(link => link.TargetNode)
                .Distinct()
                .ToList();
            AbstractNode primary = PrimarySuccessor(node);
            // The primary successor moves to the front only when it is an actual successor;
            // otherwise the link order stays as it is.
            if (primary != null && successors.Remove(primary))
                successors.Insert(0, primary);
            return successors;
        }

        /// <summary>
        /// The successor followed first: the False branch of an If, the Otherwise branch of a
        /// Switch, the Out link of a ForEach, and otherwise the target of the first non-comment link.
        /// </summary>
        private static AbstractNode PrimarySuccessor(AbstractNode node)
        {
            switch (node)
            {
                case If ifNode: return ((AbstractLink)ifNode.FalseLink)?.TargetNode;
                case Switch switchNode: return ((AbstractLink)switchNode.OtherwiseLink)?.TargetNode;
                case ForEach forEachNode: return ((AbstractLink)forEachNode.OutLink)?.TargetNode;
                default: return node.Links.FirstOrDefault(link => !(link is ServiceStudio.Model.Links.Comment))?.TargetNode;
            }
        }

        /// <summary>
        /// Longest-path tiering over the forward edges, processed in topological order.
        /// </summary>
        private static Dictionary<AbstractNode, int> ComputeTiers(List<AbstractNode> nodes, Dictionary<AbstractNode, List<AbstractNode>> forward)
        {
            // Because the forward map has no cycles, this queue-based topological pass dequeues
            // every node, so every tier is final.
            Dictionary<AbstractNode, int> indegree = nodes.ToDictionary(node => node, _ => 0);
            foreach (List<AbstractNode> successors in forward.Values)
                foreach (AbstractNode successor in successors)
                    indegree[successor] += 1;

            Dictionary<AbstractNode, int> tiers = nodes.ToDictionary(node => node, _ => 0);
            Queue<AbstractNode> queue = new Queue<AbstractNode>(nodes.Where(node => indegree[node] == 0));
            while (queue.Count > 0)
            {
                AbstractNode node = queue.Dequeue();
                foreach (AbstractNode successor in forward[node])
                {
                    // Each node takes the longest path reaching it: with A to B, A to C and B to
                    // C, C gets tier 2 rather than 1.
                    if (tiers[successor] < tiers[node] + 1)
                        tiers[successor] = tiers[node] + 1;
                    if (--indegree[successor] == 0)
                        queue.Enqueue(successor);
                }
            }

            return tiers;
        }

        /// <summary>
        /// Column of each node in depth-first order: the first successor (highest tier) continues
        /// its parent's column, every other successor takes the column after the widest one used so far.
        /// </summary>
        private static Dictionary<AbstractNode, int> ComputeColumns(Dictionary<AbstractNode, List<AbstractNode>> forward, List<AbstractNode> orderedRoots, Dictionary<AbstractNode, int> tiers)
        {
            Dictionary<AbstractNode, int> columns = new Dictionary<AbstractNode, int>();
            // Starting at -1 makes the first unresolved node, the first root, land in column 0.
            int maxColumn = UnresolvedColumn;
            Stack<(AbstractNode Node, int KnownColumn)> stack = new Stack<(AbstractNode, int)>();

            foreach (AbstractNode root in orderedRoots)
            {
                stack.Push((root, UnresolvedColumn));
                while (stack.Count > 0)
                {
                    var frame = stack.Pop();
                    // A node reached along several paths keeps the column from its first visit.
                    if (columns.ContainsKey(frame.Node))
                        continue;

                    // An unresolved column is taken only when the node is popped, after earlier
                    // siblings' subtrees are placed, so it lands to the right of all of them.
                    int column = frame.KnownColumn == UnresolvedColumn ? maxColumn + 1 : frame.KnownColumn;
                    columns[frame.Node] = column;
                    maxColumn = Math.Max(maxColumn, column);
                    // OrderByDescending is stable, so successors with equal tiers keep
                    // ForwardSuccessors' order with the primary successor first.
                    List<AbstractNode> successors = forward[frame.Node]
                        .OrderByDescending(successor => tiers[successor])
                        .ToList();
                    // Pushing in reverse makes successor 0 pop first and continue the parent's
                    // column. For an If whose branches both have tier 1, the False target shares
                    // the If's column and the True target takes the next free one.
                    for (int i = successors.Count - 1; i >= 0; i--)
                        stack.Push((successors[i], i == 0 ? column : UnresolvedColumn));
                }
            }

            return columns;
        }
    }
}
