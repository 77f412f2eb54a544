/*
 * Offers "Swap Connectors" for an If node from the node or from any link whose parent is an If.
 * The node command needs at least one link. Either path calls the node's SwapConnectors and
 * returns null.
 */
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Commands.FlowEditor
{
    public static class IfCommands
    {
        [Command(InteractionType.FlowEditorContextMenu, DisplayName = "_Swap Connectors")]
        public sealed class SwapConnectors : AutoRegistryCommand<SwapConnectors, If>
        {
            protected override bool InnerCanExecute(If target)
            {
                return !target.Links.IsEmpty();
            }

            protected override CommandResult InnerExecute(If target)
            {
                target.SwapConnectors();
                return null;
            }
        }

        [Command(InteractionType.FlowEditorContextMenu, DisplayName = "_Swap Connectors")]
        public sealed class SwapConnectorsFromLink : AutoRegistryCommand<SwapConnectorsFromLink, AbstractLink>
        {
            /// <summary>
            /// This parent check guarantees the cast to If in InnerExecute succeeds.
            /// </summary>
            protected override bool InnerAppliesTo(AbstractLink target)
            {
                return target.GetParent() is If;
            }

            protected override CommandResult InnerExecute(AbstractLink target)
            {
                ((If) target.GetParent()).SwapConnectors();
                return null;
            }
        }
    }
}
