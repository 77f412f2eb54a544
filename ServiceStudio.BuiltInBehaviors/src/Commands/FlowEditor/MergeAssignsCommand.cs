/*
 * Offers a flow-editor context-menu action that merges a chain of linked Assign nodes into the
 * chain's first node. The action applies only when every selected node is an Assign on one chain,
 * which GetAssignsInOrder rebuilds from the links by walking backwards from the chain's end.
 * Execution copies each later node's variable and value texts into new assignments built on the
 * first node, deletes the later nodes, logs telemetry and selects the first node.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Commands.FlowEditor
{
    [Command(InteractionType.FlowEditorContextMenu, "Merge Assigns")]
    public sealed class MergeAssignsCommand : AutoRegistryCommand<MergeAssignsCommand, MultipleSelectionCommandTarget>
    {
        internal static readonly Icon ClientSideIcon = "ServiceStudio.Framework/Images/AssignClient.ico".ToIcon();
        internal static readonly Icon ServerSideIcon = "ServiceStudio.Framework/Images/Assign.ico".ToIcon();

        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
        {
            return IsValidSelection(target);
        }

        /// <summary>
        /// The icon follows whether the first selected node is inside client-side logic.
        /// </summary>
        protected override Icon GetIcon(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return GetIcon(target.Objects.OfType<AbstractNode>().First().IsInsideClientSide);
        }

        public static Icon GetIcon(bool IsClientSide)
        {
            return IsClientSide ? ClientSideIcon : ServerSideIcon;
        }

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return Execute(target, targetPresenter);
        }

        /// <summary>
        /// Non-Assign nodes and assigns off the chain make the two counts differ. With nothing
        /// selected both counts are zero, so the Any check is what rejects that case.
        /// </summary>
        internal bool IsValidSelection(MultipleSelectionCommandTarget target)
        {
            return target.Objects.OfType<AbstractNode>().Any() &&
                   target.Objects.OfType<AbstractNode>().Count() == GetAssignsInOrder(target).Count();
        }

        internal IEnumerable<Assign> GetAssignsInOrder(MultipleSelectionCommandTarget target)
        {
            var connectedAssigns = target.Objects.OfType<Assign>();
            // For A→B→C, where C links to a node outside the selection, C is chosen as the end.
            var currentNode = connectedAssigns.FirstOrDefault(n => n.Links.Count() == 1 && !connectedAssigns.Contains(n.Links.Single().TargetNode)); //Get the last by searching for one that doesn't have any connection to the other assigns
            var result = new List<Assign>();
            while (currentNode != null)
            {
                // Inserting at the front turns the backward walk into first-to-last order, giving
                // [A, B, C].
                result.Insert(0, currentNode);
                // The walk stops when no selected assign links into the current one, which is the
                // chain's start.
                currentNode = connectedAssigns.FirstOrDefault(n => n.Links.Any(l => l.TargetNode == currentNode));
            }
            return result;
        }

        private CommandResult Execute(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            var startTime = DateTime.UtcNow;
            var ordered = GetAssignsInOrder(target);
            InnerExecute(ordered);

            var commandParam = new TelemetryParameters
            {
                {"numberOfAssigns", ordered.Count()},
                {"numberOfAssigments", ordered.Sum(node => node.Assignments.Count())}
            };
            SSTelemetry.Command.General("Merge assigns", "MergeAssigns", duration: DateTime.UtcNow - startTime, extraInfo: commandParam);
            // Selects the surviving first assign, the one the copies were built on.
            return CommandResult.Select(ordered.First());
        }

        internal void InnerExecute(IEnumerable<Assign> orderedNodes)
        {
            //Clone and move all assigments to previous assigns
            orderedNodes.Skip(1).Apply(assignToMerge => assignToMerge.Assignments.Apply(assignmentToMove =>
            {
                var clonedAssignment = new Assignment(orderedNodes.First()); //we can always get the first because the edge case of an empty enumerable is checked in appliesto
                clonedAssignment.SetVariable(assignmentToMove.Variable.GetText());
                clonedAssignment.SetValue(assignmentToMove.Value.GetText());
            }));
            //Delete merged assigns
            orderedNodes.Skip(1).ToArray().Apply(assign => assign.Delete());
        }
    }
}
