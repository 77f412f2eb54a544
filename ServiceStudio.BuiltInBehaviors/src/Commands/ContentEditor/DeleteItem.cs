/*
 * Deletes the selected cells of a single-record table and selects what the deletion returns, or
 * else the table. The table is cast to AbstractSingleRecordTable and the cells to
 * AbstractSingleRecordCell, both in the check and in the execution. A cell of another type makes
 * Cast throw when it is enumerated.
 */
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using System.Linq;

namespace ServiceStudio.Commands.ContentEditor
{
    /// <summary>
    /// Command that deletes a given cell of a single record table
    /// </summary>
    [Command(DisplayName = "Delete Item", Icon = "ServiceStudio.BuiltInBehaviors/Images/DeleteRow.ico")]
    public class DeleteItem : SingleRecordTableCommand<DeleteItem>
    {
        protected override bool InnerCanExecute(TableCommandTarget target)
        {
            // Selecting the table itself blocks the command, as in the row and column deletions.
            return !target.SelectedObjects.Contains(target.Table) &&
                ((AbstractSingleRecordTable)target.Table).TableOperations.CanDeleteItem(target.SelectedCells.Cast<AbstractSingleRecordCell>());
        }

        protected override CommandResult InnerExecute(TableCommandTarget target)
        {
            var itemsToSelect = ((AbstractSingleRecordTable)target.Table).TableOperations.DeleteItem(target.SelectedCells.Cast<AbstractSingleRecordCell>());

            if (!itemsToSelect.IsEmpty())
            {
                return CommandResult.Select(itemsToSelect.First());
            }

            // Unlike row and column deletion, there is no IsLoaded check and no fallback to the
            // parent.
            return CommandResult.Select(target.Table);
        }

        protected override void CustomizeInteractionItem(InteractionItem interactionItem, TableCommandTarget target, IPresenter targetPresenter, InteractionType interactionType)
        {
            // The true flag differs from the false passed by DeleteRow and DeleteColumn.
            TableCommandUtils.CustomizeTableCommandInteractionItem(this, true, interactionItem, target, targetPresenter, interactionType);
        }
    }
}
