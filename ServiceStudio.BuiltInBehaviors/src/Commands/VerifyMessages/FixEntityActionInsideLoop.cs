/*
 * Offers to replace a ForEach whose only cycle node is an entity action with the equivalent bulk
 * entity action. CanBeFixed checks that shape: the node sits in a cycle, it is the only node
 * there, and its Source argument is '<list>.Current' for the list the ForEach iterates. ApplyFix
 * then creates the bulk node at the ForEach's position and sets SourceList for CreateOrUpdateAll.
 * It rewires the incoming and Sequence links, deletes both old nodes, plays an animation and sends
 * a telemetry event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.Verify;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Links;

namespace ServiceStudio.Commands.VerifyMessages
{
    [Command(InteractionType.ContextMenu)]
    public sealed class FixEntityActionInsideLoop : VerifyMessageCommand<FixEntityActionInsideLoop, AbstractExecuteAction>
    {
        /// <summary>
        /// {0} is the bulk action's name, or GenericBulkActionMsg when the eSpace has no
        /// equivalent.
        /// </summary>
        private const string DisplayNameTemplate = "Replace the cycle with the '{0}' Action.";
        // name used when corresponding bulk entity action doesn't exist in ESpace
        private const string GenericBulkActionMsg = "corresponding Bulk";
        /// <summary>
        /// Event and table names reported to telemetry when the fix is applied.
        /// </summary>
        private const string BulkEntityActionsEventName = "BulkEntityActions";
        private const string AutoFixAppliedEventTableName = "EntityActionInsideLoopFixApplied";

        protected override IEnumerable<VerifyMessageId> VerifyMessageIds
        {
            get { yield return VerifyMessageId.EntityActionInsideLoop; }
        }

        protected override string GetDisplayName(AbstractExecuteAction target)
        {
            // Example: with no equivalent, the label reads Replace the cycle with the
            // 'corresponding Bulk' Action.
            string bulkActionName = target.Action is AbstractEntityAction nodeAction && nodeAction.TryGetEquivalentBulkEntityAction(out var equivalentAction)
                ? equivalentAction.Name
                : GenericBulkActionMsg;

            return StringUtils.F(DisplayNameTemplate, bulkActionName);
        }

        protected override Icon GetIcon(AbstractExecuteAction target)
        {
            return target.Icon;
        }

        protected override bool InnerAppliesTo(AbstractExecuteAction target)
        {
            // Base applicability is checked first, then the loop-shape check.
            return base.InnerAppliesTo(target) && CanBeFixed(target);
        }

        protected override CommandResult InnerExecute(VerifyMessage target, IPresenter targetPresenter)
        {
            // Resolves the flagged action node from the message and applies the fix. Null requests
            // no selection.
            ApplyFix(GetObject(target), targetPresenter);
            return null;
        }

        private static bool CanBeFixed(AbstractExecuteAction node)
        {
            if (node.Action is AbstractEntityAction && node.IsInsideCycle())
            {
                // Single expects exactly one Cycle in-link on the node, and its source is taken to
                // be the ForEach.
                var forEach = (ForEach)node.InLinks.Single(l => l is Cycle).SourceNode;
                // Any other node in the cycle would have no place once the loop is replaced by a
                // single bulk call.
                if (forEach.NodesWithinCycle.Except(node.ToEnumerable()).IsEmpty())
                {
                    // A null at any step, such as a missing argument or value, leaves primaryKey
                    // null and the check below false.
                    string primaryKey = GetCorrespondingArgumentByKey(node, SourceRecordKey)?.Value?.GetText()?.Trim();
                    // Example: 'Orders.Current' (14 chars) is longer than '.Current' (8 chars).
                    // Cutting 8 characters leaves 'Orders', which the ForEach must be iterating.
                    // Text of 8 characters or fewer returns false.
                    if (primaryKey?.Length > CurrentSuffix.Length)
                        return forEach.IsIterating(primaryKey.RightCut(CurrentSuffix.Length));
                }
            }
            return false;
        }

        private static void ApplyFix(AbstractExecuteAction node, IPresenter targetPresenter)
        {
            // The model changes only when a bulk equivalent exists.
            if (node.Action is AbstractEntityAction nodeAction && nodeAction.TryGetEquivalentBulkEntityAction(out var equivalentAction))
            {
                // We already know it's a ForEach because CanBeFixed as been applied, and the rest of the method depends on it
                var forEach = (ForEach)node.InLinks.Single(l => l is Cycle).SourceNode;
                // The new node has the same execute-action kind and is created in the same parent
                // as the old one.
                var bulkNode = (AbstractExecuteAction)node.AbstractExecuteActionKind.CreateInstanceInParent(node.Parent);
                bulkNode.Action = equivalentAction;
                // Delete the node after we have copied its properties, in order to save copying and pasting it and thus losing the connections
                bulkNode.X = forEach.X;
                bulkNode.Y = forEach.Y;

                // Only CreateOrUpdateAll gets SourceList, which is filled with the ForEach's
                // record-list expression text.
                if (equivalentAction.AbstractEntityActionKind is ServiceStudio.Model.EntityActions.CreateOrUpdateAllEntity.Kind)
                    GetCorrespondingArgumentByKey(bulkNode, SourceListKey)?.SetValue(forEach.RecordList.GetText());

                // The ForEach's in-links include the link back from node. Excluding that one
                // leaves the link from the preceding flow, which is retargeted to the bulk node.
                AbstractLink inLink = forEach.InLinks.SingleOrDefault(l => l.SourceNode != node);
                if (inLink != null)
                    inLink.TargetNode = bulkNode;

                // Moving the Sequence link's source keeps whatever followed the ForEach connected
                // to the bulk node.
                var seqLink = forEach.Links.SingleOrDefault(l => l is Sequence);
                if (seqLink != null)
                    seqLink.SourceNode = bulkNode;

                // Both deletes come after the rewiring, so the moved links no longer hang on the
                // removed nodes.
                node.Delete();
                forEach.Delete();

                // When TargetAggregator is null, no animation plays.
                targetPresenter.GetPresenterContext().TargetAggregator()?.StartStarsAnimation(bulkNode);

                // Gather some telemetry data
                SSTelemetry.SystemEvent.Generic(AutoFixAppliedEventTableName, parameters: new Telemetry.Data.TelemetryParameters()
                    {
                        { "eventName", BulkEntityActionsEventName },
                        { "entityActionKind", nodeAction.AbstractEntityActionKind.TagName }
                    });
            }
        }

        /// <summary>
        /// Finds the action's input parameter whose key matches key regardless of parent, then
        /// returns the node's argument for it, cast to Argument.
        /// </summary>
        private static Argument GetCorrespondingArgumentByKey(AbstractExecuteAction node, BridaNia.ObjectKeys.LocalKeyValue key)
        {
            return (Argument)node.GetCorrespondingArgument(
                node.Action.InputParameters.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(key.ToObjectKey())));
        }

        /// <summary>
        /// The suffix CanBeFixed expects on the Source argument text. Its length, 8, is what gets
        /// cut to obtain the iterated list.
        /// </summary>
        internal static readonly string CurrentSuffix = ".Current";

        // The keys ServiceStudio.Framework's entity actions give their "Source" record input (Create, Update, CreateOrUpdate) and the
        // "SourceList" input of CreateOrUpdateAll (EntityActions*.cs).
        private const BridaNia.ObjectKeys.LocalKeyValue SourceRecordKey = (BridaNia.ObjectKeys.LocalKeyValue)314;
        private const BridaNia.ObjectKeys.LocalKeyValue SourceListKey = (BridaNia.ObjectKeys.LocalKeyValue)315;
    }
}
