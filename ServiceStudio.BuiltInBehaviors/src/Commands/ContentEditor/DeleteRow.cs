/*
 * Deletes the table rows covered by the selected cells and chooses what to select afterward, in
 * the same way as column deletion. The command is limited to tables that are not single-record and
 * offers Ctrl+Minus as a shortcut when a row widget is targeted. The shortcut check reuses
 * InnerCanExecute, so the shortcut appears only when the deletion could actually run.
 */
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using System.Linq;

namespace ServiceStudio.Commands.ContentEditor
{
    /// <summary>
    /// Command that deletes a row of a table
    /// </summary>
    [Command(DisplayName = "Delete Row", Icon = "ServiceStudio.BuiltInBehaviors/Images/DeleteRow.ico")]
    public sealed class DeleteRow : TableCommand<DeleteRow>
    {
        protected override bool InnerCanExecute(TableCommandTarget target)
        {
            return !target.SelectedObjects.Contains(target.Table) &&
                target.Table.TableOperations.CanDeleteRow(target.SelectedCells);
        }

        protected override CommandResult InnerExecute(TableCommandTarget target)
        {
            // The parent is captured before deletion, so it can still be selected if the table is
            // no longer loaded afterward.
            AbstractObject tableParent = target.Table.GetParent();
            var itemsToSelect = target.Table.TableOperations.DeleteRow(target.SelectedCells);

            if (!itemsToSelect.IsEmpty())
            {
                return CommandResult.Select(itemsToSelect.First());
            }

            // Selection falls back in order: first returned item, then the table if still loaded,
            // then the parent.
            return target.Table.IsLoaded ? CommandResult.Select(target.Table) : CommandResult.Select(tableParent);
        }

        protected override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
        {
            // Only an AbstractRow target is wrapped in a WidgetTableCommandTarget and tested. Any
            // other target, or a row whose deletion is refused, gets ShortcutKey.None.
            if (target is AbstractRow cellWidget && InnerCanExecute(new WidgetTableCommandTarget(cellWidget)))
                return ShortcutKey.CtrlMinus;

            return ShortcutKey.None;
        }

        /// <summary>
        /// Single-record tables are excluded from this command.
        /// </summary>
        protected override SingleRecordSupport SingleRecordSupport => SingleRecordSupport.NotSingleRecords;

        protected override void CustomizeInteractionItem(InteractionItem interactionItem, TableCommandTarget target, IPresenter targetPresenter, InteractionType interactionType)
        {
            TableCommandUtils.CustomizeTableCommandInteractionItem(this, false, interactionItem, target, targetPresenter, interactionType);
        }
    }
}
