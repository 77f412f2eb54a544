/*
 * Offers "Swap Connectors" for a ForEach either from the node itself or from one of its links. The
 * node command is enabled when the node has any link at all. Both commands call the node's
 * SwapConnectors and return null.
 */
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Commands.FlowEditor
{
    public static class ForEachCommands
    {
        [Command(InteractionType.FlowEditorContextMenu, DisplayName = "_Swap Connectors")]
        public sealed class SwapConnectors : AutoRegistryCommand<SwapConnectors, ForEach>
        {
            protected override bool InnerCanExecute(ForEach target)
            {
                return !target.Links.IsEmpty();
            }

            protected override CommandResult InnerExecute(ForEach target)
            {
                target.SwapConnectors();
                return null;
            }
        }

        [Command(InteractionType.FlowEditorContextMenu, DisplayName = "_Swap Connectors")]
        public sealed class SwapConnectorsFromLink : AutoRegistryCommand<SwapConnectorsFromLink, AbstractLink>
        {
            /// <summary>
            /// Matching only links whose parent is a ForEach is what makes the cast in InnerExecute
            /// hold.
            /// </summary>
            protected override bool InnerAppliesTo(AbstractLink target)
            {
                return target.GetParent() is ForEach;
            }

            protected override CommandResult InnerExecute(AbstractLink target)
            {
                ((ForEach) target.GetParent()).SwapConnectors();
                return null;
            }
        }
    }
}
