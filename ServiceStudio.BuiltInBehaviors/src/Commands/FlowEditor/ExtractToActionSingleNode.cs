/*
 * Context-menu Extract to Action command for a single node. It delegates to ExtractToActionCommand
 * with a one-element selection and picks the client or server icon from the node's side.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.FlowEditor
{
    [Command(InteractionType.ContextMenu, "Extract to Action")]
    public sealed class ExtractToActionSingleNode : AutoRegistryCommand<ExtractToActionSingleNode, AbstractNode>
    {
        protected override bool InnerAppliesTo(AbstractNode target)
        {
            if (!(target.Parent is AbstractFlow flow))
            {
                return false;
            }

            // Because && binds tighter than ||, under unit tests the command applies to any node
            // whose parent is a flow.
            return Runtime.Instance.RunningUnitTests ||
                ExtractToActionCommand.AppliesToFlow(flow) &&
                ExtractToActionCommand.AppliesToNodes(target.ToEnumerable());
        }

        protected override CommandResult InnerExecute(AbstractNode target, IPresenter targetPresenter)
        {
            return ExtractToActionCommand.Execute(new[] { target }, targetPresenter);
        }

        protected override Icon GetIcon(AbstractNode target, IPresenter targetPresenter)
        {
            return ExtractToActionCommand.GetIcon(target.IsInsideClientSide);
        }
    }
}
