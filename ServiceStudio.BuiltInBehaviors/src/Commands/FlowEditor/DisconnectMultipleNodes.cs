/*
 * Provides a flow-editor Disconnect command for a multiple selection of nodes. It applies when the
 * selected nodes share one scoped flow as parent, is enabled when any of them has incoming or
 * outgoing links, and disconnects each linked node.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Presenter;
using System.Linq;

namespace ServiceStudio.Commands.FlowEditor
{
    [Command(InteractionType.All, "Disconnect")]
    public sealed class DisconnectMultipleNodes : AutoRegistryCommand<DisconnectMultipleNodes, MultipleSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
        {
            // Non-node objects in the selection are ignored, and nodes from different parents do
            // not yield a single parent.
            return target.Objects.OfType<AbstractNode>().Select(node => node.Parent).Distinct().FirstIfSingleOrDefault() is AbstractFlowWithScope;
        }

        protected override bool InnerCanExecute(MultipleSelectionCommandTarget target)
        {
            return target.Objects.OfType<AbstractNode>().Any(node => node.Links.Any() || node.InLinks.Any());
        }

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target)
        {
            // Nodes with no links are skipped, so Disconnect is called only on nodes that have
            // links.
            target.Objects.OfType<AbstractNode>().Where(node => node.Links.Any() || node.InLinks.Any()).Apply(node => node.Disconnect());
            return null;
        }
    }
}
