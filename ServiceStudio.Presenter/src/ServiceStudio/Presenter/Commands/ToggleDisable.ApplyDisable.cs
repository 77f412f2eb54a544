/*
 * Disables or re-enables the selected nodes of a flow, ignoring comments, and repairs the links
 * around them. CanSetDisabled and GetDisableText decide whether the menu command is offered and
 * what it says. ApplyDisable makes the change, and all three filter the selection through
 * GetSelectedNodesByType. The enable flag is the IsDisabled value the nodes should end up with, so
 * true means disable. ApplyDisable clears breakpoints, toggles the nodes, swaps the links that
 * cross the disabled boundary for a bridging link, and then sends telemetry.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.ProcessNodes;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.Verify;

namespace ServiceStudio.Presenter.Commands
{
    public sealed class ToggleDisable
    {
        internal static Icon GetToggleIcon(AbstractFlow af) { return af.IsInsideClientSide ? ServiceStudio.Properties.Resources.Icons_Action_ClientSide_Disable.ToIcon() : ServiceStudio.Properties.Resources.Icons_Action_Disable.ToIcon(); }


        [global::BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal static bool CanSetDisabled(IEnumerable<AbstractObject> selection, bool enable)
        {
            var nodes = GetSelectedNodesByType(selection);

            var node = nodes.FirstOrDefault();
            // Only the first node's type and parent are checked here.
            if (node != null && !(node is AbstractProcessActivity) && node.Parent is AbstractFlowWithScope)
            {
                // With a uniform selection the command is offered only if it changes the state:
                // all enabled with the flag true, or all disabled with it false. A mixed selection
                // is always offered.
                if (nodes.All(n => n.IsDisabled == node.IsDisabled))
                    return !node.IsDisabled == enable;

                return true;
            }

            return false;
        }

        [global::BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal static CommandResult ApplyDisable(IEnumerable<AbstractObject> selection, IPresenter presenter, bool enable)
        {
            var start = DateTime.UtcNow;

            var nodes = GetSelectedNodesByType(selection);

            // Counted before toggling, so telemetry reports the errors that existed before the
            // change.
            int numVerifyErrors = nodes.Sum(n => n.GetVerifyErrors().Count());
            bool isEnabled = !nodes.First().IsDisabled;

            foreach (var node in nodes)
            {
                // Runs before toggling, on nodes that are enabled at that moment, whatever the
                // flag is.
                if (!node.IsDisabled && node is IBreakpointable && node.BreakpointTarget != null)
                {
                    if (DebuggerManager.HasBreakpoint(node.BreakpointTarget))
                        DebuggerManager.RemoveBreakpoint(presenter.Aggregator(), node.BreakpointTarget);
                }
            }

            // Nodes already in the target state are left alone, so every node ends with IsDisabled
            // equal to the flag.
            nodes.Apply(n =>
            {
                if (n.IsDisabled != enable)
                    n.ToggleDisabled();
            });

            // These queries run lazily after the toggle. Links between two selected nodes now
            // match in state and are kept.
            var inLinks = nodes.SelectMany(n => n.NonCommentInLinks.Where(l => l.SourceNode.IsDisabled != l.TargetNode.IsDisabled));
            var outLinks = nodes.SelectMany(n => n.Links.Where(l => l.SourceNode.IsDisabled != l.TargetNode.IsDisabled));

            AbstractNode inNode = inLinks.Select(l => l.SourceNode).Distinct().FirstIfSingleOrDefault();
            AbstractNode outNode = outLinks.Select(l => l.TargetNode).Distinct().FirstIfSingleOrDefault();

            // ToArray captures the links first, because deleting them changes the collections the
            // queries read.
            foreach (var link in inLinks.Concat(outLinks).ToArray())
                link.Delete();

            // For A -> X -> B, disabling X deletes A->X and X->B, then adds A->B if allowed.
            if(inNode != null && outNode != null && inNode.CanBeLinkedTo(outNode))
                inNode.LinkTo(outNode);

            TrackAction(nodes, DateTime.UtcNow - start, isEnabled, numVerifyErrors);
            return CommandResult.Select(selection.Where(o => o.IsLoaded));
        }

        private static IEnumerable<AbstractNode> GetSelectedNodesByType(IEnumerable<AbstractObject> selection)
        {
            return selection.OfType<AbstractNode>().Where(n => !(n is Comment));
        }

        private static void TrackAction(IEnumerable<AbstractNode> nodes, TimeSpan duration, bool isEnabled, int numVerifyErrors)
        {
            // The cast fails unless the first node's parent is an AbstractFlow.
            AbstractFlow flow = (AbstractFlow)nodes.First().Parent;
            var parameters = new TelemetryParameters {
                { "Activity", flow.TagName },
                { "Disable", nodes.GroupBy(n => n.TagName).ToDictionary(o => o.First().TagName, o => o.Count()) },
                { "NumVerifyErrors", numVerifyErrors },
                { "ActivityNumOfTotalNodes", flow.Nodes.Count() },
                { "NumOfSelectedNodes", nodes.Count() }
            };

            SSTelemetry.Command.General((isEnabled ? "Disable" : "Enable") + " Nodes", "Double-click", "", "", "", duration, null, parameters);
        }

        [global::BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal static string GetDisableText(IEnumerable<AbstractObject> selection, bool enable)
        {
            var nodes = GetSelectedNodesByType(selection);
            var count = nodes.Count() > 1 ? "s" : "";

            // A true flag yields the disable label, and "s" is appended when more than one node is
            // selected.
            return (enable ? AssemblyResources.MenuDisable : AssemblyResources.MenuEnable) + " Selected Node" + count;
        }
    }
}
