/*
 * Deletes the table columns covered by the selected cells, then chooses what to select next. The
 * command is refused when the table itself is among the selected objects; otherwise the table's
 * operations decide. After deletion, the first item returned by the operation is selected, falling
 * back to the table, or to its parent when the table is no longer loaded.
 */
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using System.Linq;

namespace ServiceStudio.Commands.ContentEditor
{
    /// <summary>
    /// Command that deletes a column of a table
    /// </summary>
    [Command(DisplayName = "Delete Column", Icon = "ServiceStudio.BuiltInBehaviors/Images/DeleteColumn.ico")]
    public sealed class DeleteColumn : TableCommand<DeleteColumn>
    {
        protected override bool InnerCanExecute(TableCommandTarget target)
        {
            return !target.SelectedObjects.Contains(target.Table) &&
                target.Table.TableOperations.CanDeleteColumn(target.SelectedCells);
        }

        protected override CommandResult InnerExecute(TableCommandTarget target)
        {
            // The parent is read before the deletion, so it is still at hand if the table ends up
            // not loaded afterward.
            AbstractObject tableParent = target.Table.GetParent();
            var itemsToSelect = target.Table.TableOperations.DeleteColumn(target.SelectedCells);

            if (!itemsToSelect.IsEmpty())
            {
                return CommandResult.Select(itemsToSelect.First());
            }

            // An empty result with IsLoaded false selects the parent instead of the table.
            return target.Table.IsLoaded ? CommandResult.Select(target.Table) : CommandResult.Select(tableParent);
        }

        protected override void CustomizeInteractionItem(InteractionItem interactionItem, TableCommandTarget target, IPresenter targetPresenter, InteractionType interactionType)
        {
            // The second argument is false here, while DeleteItem passes true.
            TableCommandUtils.CustomizeTableCommandInteractionItem(this, false, interactionItem, target, targetPresenter, interactionType);
        }
    }
}
