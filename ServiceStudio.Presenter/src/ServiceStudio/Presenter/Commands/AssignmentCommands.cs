/*
 * Provides two property-suggestion commands that act on one Assignment row inside an Assign node.
 * The split command creates a new Assign in the same flow and connects it after the original,
 * either by dropping it onto the original's link or by linking to it directly. It then copies
 * every row after the chosen one into the new Assign, deletes those rows from the original and
 * reports the counts through telemetry. The delete command removes a row and returns a selection
 * of a neighbouring row.
 */
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Presenter.Commands;

public static class AssignmentCommands
{
    private const string SplitAssignsLabel = "Split all below into new Assign";

    /// <summary>
    /// This command is used to split all instructions below an Assignment instruction into a new Assign node.
    /// </summary>
    [Command(InteractionType.PropertySuggestions, SplitAssignsLabel, "")]
    public sealed class SplitAssignsCommand : PropertyCommand<SplitAssignsCommand, Assignment>
    {
        [DoNotObfuscate]
        internal static readonly Icon SplitIconInsideScreen = global::StringResources.LookupString(235632).ToIcon();

        [DoNotObfuscate]
        internal static readonly Icon SplitIconOutsideScreen = global::StringResources.LookupString(235680).ToIcon();

        /// <summary>
        /// Public so callers can test applicability without a property descriptor; the row must be
        /// orderable and pass CanMoveAfter.
        /// </summary>
        public static bool AppliesTo(Assignment target)
        {
            return target.IsOrderable && target.CanMoveAfter();
        }

        protected override bool InnerAppliesTo(Assignment target, PropertyDescriptor prop)
        {
            return AppliesTo(target);
        }

        protected override Icon GetIcon(Assignment target, PropertyDescriptor prop)
        {
            // Chooses between the two icon fields by whether the parent Assign is in a screen or
            // client-side context.
            return target.GetParent().IsInsideScreenOrClientSideContext() ? SplitIconInsideScreen : SplitIconOutsideScreen;
        }

        protected override CommandResult InnerExecute(Assignment obj, PropertyDescriptor prop, IPresenter targetPresenter)
        {
            Assignment targetAssignment = obj;

            Assign assign = targetAssignment.GetParent() as Assign;
            // The row's parent Assign is the node being split, and the new Assign is created in
            // that node's flow.
            Assign newAssign = new Assign(assign.GetParent() as AbstractFlow);
            AbstractLink link = assign.Links.FirstIfSingleOrDefault();
            if (link != null)
            {
                // When a link is found, the new node is dropped onto it at the midpoint between
                // the original and the link's target; e.g. an original at (100, 200) and a target
                // at (100, 600) give a drop point of (100, 400).
                DragDropCommands.Drop(targetPresenter.GetPresenterContext(), newAssign, link, targetPresenter, new InSpecificPointDropTargetRelativeLocation((assign.X + link.TargetNode.X) / 2, (assign.Y + link.TargetNode.Y) / 2), AllowedDropTypes.ExpressionInput, null, null);
            }
            else
            {
                // Without a link, the new node keeps the original's X, sits 1330 units lower, and
                // the original is linked to it so the flow continues into the moved rows.
                newAssign.X = assign.X;
                newAssign.Y = assign.Y + 1330;
                assign.LinkTo(newAssign);
            }
            int firstIndexToMove = 0;
            bool hasCopiedAny = false;
            // Row count is taken before any deletion so telemetry can report the original size.
            int num = assign.Assignments.Count();
            assign.Assignments.Apply(delegate (Assignment current)
            {
                if (current == targetAssignment)
                {
                    // Index just past the target; e.g. five rows with the target at index 1 give
                    // 2, so rows 2 to 4 are copied here and deleted below.
                    firstIndexToMove = current.GetIndexInParentSequence() + 1;
                    hasCopiedAny = true;
                }
                else if (hasCopiedAny)
                {
                    // Each later row is recreated in the new Assign with the same Variable and
                    // Value, in its original order.
                    Assignment assignment = new Assignment(newAssign);
                    Assignment.VariablePropertyDescriptor.SetValue(assignment, current.Variable);
                    Assignment.ValuePropertyDescriptor.SetValue(assignment, current.Value);
                }
            });
            // ToArray takes a snapshot so deleting does not change the sequence being iterated;
            // deletion starts only after all copies exist.
            assign.Assignments.Skip(firstIndexToMove).ToArray().Apply(delegate (Assignment toDelete)
            {
                toDelete.Delete();
            });
            string eventName = global::StringResources.LookupString(235566);
            TelemetryParameters telemetryParameters = new TelemetryParameters();
            telemetryParameters.Add(global::StringResources.LookupString(235598), $"{targetAssignment}");
            telemetryParameters.Add(global::StringResources.LookupString(235611), $"{prop}");
            telemetryParameters.Add(global::StringResources.LookupString(235602), num);
            // Number of rows moved; 3 in the five-row example.
            telemetryParameters.Add(global::StringResources.LookupString(235617), num - firstIndexToMove);
            SSTelemetry.SystemEvent.Change(eventName, null, null, null, telemetryParameters);
            return CommandResult.Select(targetAssignment, prop);
        }
    }

    [Command(InteractionType.PropertySuggestions, Icon = "ServiceStudio.Common/Images/Delete.ico", ShortcutDescription = "Delete Assignment row within an Assign", ShortcutGroup = ShortcutGroup.Edit, ShortcutPosition = 3)]
    public sealed class DeleteAssignmentFromProperty : PropertyCommand<DeleteAssignmentFromProperty, Assignment>
    {
        protected override bool InnerAppliesTo(Assignment obj, PropertyDescriptor prop)
        {
            // Offered only when the focused property is an expression.
            return prop is IExpressionPropertyDescriptor;
        }

        protected override CommandResult InnerExecute(Assignment obj, PropertyDescriptor prop, IPresenter targetPresenter)
        {
            Assignment targetAssignment = obj;

            Assign assign = (Assign)targetAssignment.GetParent();
            int num = assign.Assignments.FindIndex((Assignment current) => current == targetAssignment);
            targetAssignment.Delete();
            int count = assign.Assignments.Count;
            // The index is taken before deletion, so an index equal to the new count means the
            // removed row was last; e.g. deleting index 2 of three rows leaves count 2 and selects
            // the new last row, while deleting index 0 selects the row that moved into slot 0.
            bool wasLast = num == count;
            // Null means nothing is selected: either the list is now empty or the row was not
            // found (index -1).
            if (count == 0 || (!wasLast && num == -1))
            {
                return null;
            }
            Assignment result;
            if (wasLast)
            {
                result = assign.Assignments.Last;
            }
            else
            {
                result = assign.Assignments[num];
            }
            return CommandResult.Select(result, prop);
        }

        public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
        {
            return mappings.DeleteAssignmentOrPropertyOrElementShortcutKey;
        }

        protected override string GetDisplayName(Assignment obj, PropertyDescriptor prop)
        {
            // The label ends with the description of the same shortcut that GetShortcutKey
            // returns.
            return global::StringResources.LookupString(235742) + BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings.Current.DeleteAssignmentOrPropertyOrElementShortcutKey.GetDescription();
        }
    }
}
