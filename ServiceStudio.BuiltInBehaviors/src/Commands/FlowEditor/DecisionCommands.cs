/*
 * Adds a flow editor context-menu command that swaps a Decision's connectors. It is enabled only
 * when the Decision has exactly two links, and it returns null after changing the model.
 */
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using static ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Commands.FlowEditor
{
    public static class DecisionCommands
    {
        [Command(InteractionType.FlowEditorContextMenu, DisplayName = "_Swap Connectors")]
        public sealed class SwapConnectors : AutoRegistryCommand<SwapConnectors, Decision>
        {
            protected override bool InnerCanExecute(Decision target)
            {
                return target.Links.Count == 2;
            }

            protected override CommandResult InnerExecute(Decision target)
            {
                target.SwapConnectors();
                return null;
            }
        }
    }
}
