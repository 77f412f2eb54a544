/*
 * Flow editor commands that move a switch link's priority up or down. Each command is enabled by
 * the link's own CanMovePriorityUp or CanMovePriorityDown check and delegates the move to the
 * link. It then selects the object the move returns. Shortcut keys come from the mappings' move up
 * and move down entries rather than from the attribute.
 */
using ServiceStudio.Presenter;
using ServiceStudio.Common;
using static ServiceStudio.Model.Links;

namespace ServiceStudio.Commands.FlowEditor
{
    public static class SwitchCommands
    {
        [Command(InteractionType.FlowEditorContextMenu, DisplayName = "Move Priority _Up", Icon = "ServiceStudio.Common/Images/MoveUp.ico")]
        public sealed class MovePriorityUp : AutoRegistryCommand<MovePriorityUp, AbstractSwitchLink>
        {
            protected override bool InnerCanExecute(AbstractSwitchLink target)
            {
                return target.CanMovePriorityUp();
            }

            protected override CommandResult InnerExecute(AbstractSwitchLink target)
            {
                // The selection goes to whatever MovePriorityUp returns, which need not be the
                // target itself.
                return CommandResult.Select(target.MovePriorityUp());
            }

            /// <summary>
            /// Overrides the shortcut lookup so it follows the user's mapping for move up instead
            /// of a fixed key.
            /// </summary>
            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.MoveUpShortcutKey;
            }
        }

        [Command(InteractionType.FlowEditorContextMenu, DisplayName = "Move Priority _Down", Icon = "ServiceStudio.Common/Images/MoveDown.ico")]
        public sealed class MovePriorityDown : AutoRegistryCommand<MovePriorityDown, AbstractSwitchLink>
        {
            protected override bool InnerCanExecute(AbstractSwitchLink target)
            {
                return target.CanMovePriorityDown();
            }

            protected override CommandResult InnerExecute(AbstractSwitchLink target)
            {
                // As with moving up, the returned object is what gets selected.
                return CommandResult.Select(target.MovePriorityDown());
            }

            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.MoveDownShortcutKey;
            }
        }
    }
}
