/*
 * Adds flow-editor context-menu commands that line up or evenly space the selected nodes of one
 * flow, plus a command that removes a node's links. AlignAndDistribute holds the shared checks
 * that decide when the align and distribute commands show up and are enabled, and it computes the
 * distribute step. Each command class wires InnerAppliesTo and InnerCanExecute to those checks,
 * then rewrites node coordinates in place in InnerExecute before returning the base result. Align
 * commands copy one extreme X or Y onto every node, while distribute commands sort the nodes along
 * one axis and reassign positions at a fixed step from the first node.
 */
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Commands.FlowEditor
{
    using ServiceStudio.Model;
    using static ServiceStudio.Model.Flows;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Presenter;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class AlignAndDistribute
    {
        /// <summary>
        /// Selected objects that are not nodes are ignored. The nodes' parents are deduplicated,
        /// and the commands apply only when FirstIfSingleOrDefault on that result yields an
        /// AbstractFlow, so a selection spread over two flows hides every align and distribute
        /// entry.
        /// </summary>
        public static bool AppliesTo(MultipleSelectionCommandTarget target)
        {
            //Check if all selected items belong to the same flow
            return target.Objects.OfType<AbstractNode>()
                .Select(node => node.Parent)
                .Distinct()
                .FirstIfSingleOrDefault() is AbstractFlow;
        }

        /// <summary>
        /// Each chosen coordinate is snapped to the grid interval before comparing, so nodes whose
        /// raw positions differ but snap to the same grid line count as already aligned. A
        /// selection of zero or one node gives at most one distinct value and returns false, which
        /// keeps the Min and Max calls in the align commands away from empty input.
        /// </summary>
        public static bool CanExecuteAlign(MultipleSelectionCommandTarget target, Func<AbstractNode, int> filterCoordinate)
        {
            return target.Objects.OfType<AbstractNode>()
                .Select(node => (int)FlowArrange.SnapToGrid(filterCoordinate(node), ModelFrameworkConstants.NodePositions.GridInterval))
                .Distinct()
                .Count() > 1;
        }

        public static bool CanExecuteHorizontalAlign(MultipleSelectionCommandTarget target)
        {
            return CanExecuteAlign(target, n => n.X);
        }

        public static bool CanExecuteVerticalAlign(MultipleSelectionCommandTarget target)
        {
            return CanExecuteAlign(target, n => n.Y);
        }

        /// <summary>
        /// Needs a difference along the axis and at least three nodes, because with two nodes both
        /// endpoints stay where they are and nothing would change.
        /// </summary>
        public static bool CanExecuteDistribute(MultipleSelectionCommandTarget target, Func<AbstractNode, int> filterCoordinate)
        {
            //Distributing 2 items does not make any sense
            return CanExecuteAlign(target, filterCoordinate) && target.Objects.OfType<AbstractNode>().Count() > 2;
        }

        public static bool CanExecuteHorizontalDistribute(MultipleSelectionCommandTarget target)
        {
            return CanExecuteDistribute(target, n => n.X);
        }

        public static bool CanExecuteVerticalDistribute(MultipleSelectionCommandTarget target)
        {
            return CanExecuteDistribute(target, n => n.Y);
        }

        /// <summary>
        /// Returns the integer gap between consecutive nodes, rounded down. For first 10, last 100
        /// and count 4 it is floor(90 / 3) = 30, giving 10, 40, 70, 100. For 0, 100 and 4 it is
        /// floor(33.3) = 33, so the last node ends at 99. Callers require a count above 2, so the
        /// divisor is never zero.
        /// </summary>
        public static int GetDistributeStepSize(int firstNode, int lastNode, int count)
        {
            return (int)Math.Floor((double)(lastNode - firstNode) / (count - 1));
        }
    }

    [Command(InteractionType.ContextMenu, DisplayName = "Align Left", ParentDisplayName = "Align")]
    public sealed class AlignNodesToLeft : AutoRegistryCommand<AlignNodesToLeft, MultipleSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
        {
            return AlignAndDistribute.AppliesTo(target);
        }

        protected override bool InnerCanExecute(MultipleSelectionCommandTarget target)
        {
            return AlignAndDistribute.CanExecuteHorizontalAlign(target);
        }

        /// <summary>
        /// Every node takes the smallest X among them, so the left-most node keeps its place and
        /// the others move to its column.
        /// </summary>
        internal void AlignLeft(IEnumerable<AbstractNode> nodes)
        {
            int leftMostNodeX = nodes.Select(n => n.X).Min();

            nodes.Apply(node => node.X = leftMostNodeX);
        }

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target)
        {
            AlignLeft(target.Objects.OfType<AbstractNode>());
            return base.InnerExecute(target);
        }
    }

    [Command(InteractionType.ContextMenu, DisplayName = "Align Right", ParentDisplayName = "Align")]
    public sealed class AlignNodesToRight : AutoRegistryCommand<AlignNodesToRight, MultipleSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
        {
            return AlignAndDistribute.AppliesTo(target);
        }

        protected override bool InnerCanExecute(MultipleSelectionCommandTarget target)
        {
            return AlignAndDistribute.CanExecuteHorizontalAlign(target);
        }

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target)
        {
            AlignRight(target.Objects.OfType<AbstractNode>());
            return base.InnerExecute(target);
        }

        internal void AlignRight(IEnumerable<AbstractNode> nodes)
        {
            // The node with the largest X is the anchor and keeps its place.
            int rightMostNodeX = nodes.Select(n => n.X).Max();

            nodes.Apply(node => node.X = rightMostNodeX);
        }
    }

    [Command(InteractionType.ContextMenu, DisplayName = "Align Top", ParentDisplayName = "Align")]
    public sealed class AlignNodesToTop : AutoRegistryCommand<AlignNodesToTop, MultipleSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
        {
            return AlignAndDistribute.AppliesTo(target);
        }

        protected override bool InnerCanExecute(MultipleSelectionCommandTarget target)
        {
            return AlignAndDistribute.CanExecuteVerticalAlign(target);
        }

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target)
        {
            AlignTop(target.Objects.OfType<AbstractNode>());
            return base.InnerExecute(target);
        }

        internal void AlignTop(IEnumerable<AbstractNode> nodes)
        {
            // The node with the smallest Y is the anchor and keeps its place.
            int topMostNodeY = nodes.Select(n => n.Y).Min();

            nodes.Apply(node => node.Y = topMostNodeY);
        }
    }

    [Command(InteractionType.ContextMenu, DisplayName = "Align Bottom", ParentDisplayName = "Align")]
    public sealed class AlignNodesToBottom : AutoRegistryCommand<AlignNodesToBottom, MultipleSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
        {
            return AlignAndDistribute.AppliesTo(target);
        }

        protected override bool InnerCanExecute(MultipleSelectionCommandTarget target)
        {
            return AlignAndDistribute.CanExecuteVerticalAlign(target);
        }

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target)
        {
            AlignBottom(target.Objects.OfType<AbstractNode>());
            return base.InnerExecute(target);
        }

        internal void AlignBottom(IEnumerable<AbstractNode> nodes)
        {
            // The node with the largest Y is the anchor and keeps its place.
            int bottomMostNodeY = nodes.Select(n => n.Y).Max();

            nodes.Apply(node => node.Y = bottomMostNodeY);
        }
    }

    [Command(InteractionType.ContextMenu, DisplayName = "Distribute Horizontally", ParentDisplayName = "Align")]
    public sealed class DistributeNodesHorizontally : AutoRegistryCommand<DistributeNodesHorizontally, MultipleSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
        {
            return AlignAndDistribute.AppliesTo(target);
        }

        protected override bool InnerCanExecute(MultipleSelectionCommandTarget target)
        {
            return AlignAndDistribute.CanExecuteHorizontalDistribute(target);
        }

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target)
        {
            DistributeHorizontally(target.Objects.OfType<AbstractNode>());
            return base.InnerExecute(target);
        }

        internal void DistributeHorizontally(IEnumerable<AbstractNode> nodes)
        {
            // OrderBy is lazy and stable: First, Last, Count and Apply each run the sort again,
            // and nodes with equal X keep their selection order. OrderBy reads all keys before it
            // yields anything, so setting X inside Apply does not reorder the nodes still being
            // visited.
            var nodesOrdered = nodes.OrderBy(n => n.X);

            var leftMostNodeX = nodesOrdered.First().X;
            var step = AlignAndDistribute.GetDistributeStepSize(leftMostNodeX, nodesOrdered.Last().X, nodesOrdered.Count());

            // The counter goes up once per visited node, so the n-th node in sorted order,
            // counting from 0, gets leftMostNodeX + step * n. The first node stays put, and the
            // last one moves only when the step was rounded down.
            var counter = 0;
            nodesOrdered.Apply(node => node.X = leftMostNodeX + step * counter++);
        }
    }

    [Command(InteractionType.ContextMenu, DisplayName = "Distribute Vertically", ParentDisplayName = "Align")]
    public sealed class DistributeNodesVertically : AutoRegistryCommand<DistributeNodesVertically, MultipleSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
        {
            return AlignAndDistribute.AppliesTo(target);
        }

        protected override bool InnerCanExecute(MultipleSelectionCommandTarget target)
        {
            return AlignAndDistribute.CanExecuteVerticalDistribute(target);
        }

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target)
        {
            DistributeVertically(target.Objects.OfType<AbstractNode>());
            return base.InnerExecute(target);
        }

        internal void DistributeVertically(IEnumerable<AbstractNode> nodes)
        {
            // Same scheme as DistributeHorizontally, applied to Y: nodes are sorted by Y and the
            // one with the smallest Y is the fixed start.
            var nodesOrdered = nodes.OrderBy(n => n.Y);

            var topMostNodeY = nodesOrdered.First().Y;
            var step = AlignAndDistribute.GetDistributeStepSize(topMostNodeY, nodesOrdered.Last().Y, nodesOrdered.Count());

            var counter = 0;
            nodesOrdered.Apply(node => node.Y = topMostNodeY + step * counter++);
        }
    }


    [Command(InteractionType.ContextMenu, "Disconnect")]
    public sealed class Disconnect : AutoRegistryCommand<Disconnect, AbstractNode>
    {
        protected override bool InnerAppliesTo(AbstractNode target)
        {
            // The entry is offered only for nodes whose parent is an AbstractFlowWithScope.
            return target.Parent is AbstractFlowWithScope;
        }

        protected override bool InnerCanExecute(AbstractNode target)
        {
            // The command is enabled when the node has any outgoing or incoming link.
            return target.Links.Any() || target.InLinks.Any();
        }

        protected override CommandResult InnerExecute(AbstractNode target)
        {
            target.Disconnect();

            return null;
        }
    }
}
