/*
 * Context-menu Extract to Action command for a selection of several objects. It is offered under
 * unit tests, or when the first selected node's flow qualifies and the selection holds an
 * extractable node. Execution first strips Start and terminal edges through FilterEdgeNodes, then
 * delegates to ExtractToActionCommand.Execute.
 */
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.FlowEditor
{
    [Command(InteractionType.ContextMenu, "Extract to Action")]
    public sealed class ExtractToActionMultipleNodes : AutoRegistryCommand<ExtractToActionMultipleNodes, MultipleSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
        {
            var flow = target.Objects.OfType<AbstractNode>().Select(node => node.Parent).OfType<AbstractFlow>().FirstOrDefault();

            return Runtime.Instance.RunningUnitTests ||
                ExtractToActionCommand.AppliesToFlow(flow) &&
                ExtractToActionCommand.AppliesToNodes(target.Objects);
        }

        protected override Icon GetIcon(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // The icon follows the client or server side of the first selected node.
            return ExtractToActionCommand.GetIcon(target.Objects.OfType<AbstractNode>().FirstOrDefault()!.IsInsideClientSide);
        }

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return ExtractToActionCommand.Execute(ExtractToActionCommand.FilterEdgeNodes(target.Objects), targetPresenter);
        }
    }
}
