/*
 * Merges the selected table cells by handing the same selection to the table's own operations,
 * first to check and then to merge.
 */
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Commands.ContentEditor
{
    /// <summary>
    /// Merges the selected table cells into one; the merged result becomes the new selection.
    /// </summary>
    [Command(DisplayName = "Merge Cells", Icon = "ServiceStudio.BuiltInBehaviors/Images/MergeCells.ico")]
    public sealed class MergeCells : TableCommand<MergeCells>
    {
        protected override bool InnerCanExecute(TableCommandTarget target)
        {
            var selectedCells = target.SelectedCells;
            // This command adds no checks of its own, so the merge rules live entirely in the
            // table operations.
            return target.Table.TableOperations.CanMergeCells(selectedCells);
        }

        protected override CommandResult InnerExecute(TableCommandTarget target)
        {
            var selectedCells = target.SelectedCells;
            // The merge's return value is selected, so the selection follows the merged result
            // rather than the cells picked before.
            return CommandResult.Select(target.Table.TableOperations.MergeCells(selectedCells));
        }
    }
}
