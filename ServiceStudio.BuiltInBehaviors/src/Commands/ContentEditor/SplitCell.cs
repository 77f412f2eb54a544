/*
 * Table command that splits the selected cells into a grid of rows and columns. It takes the
 * dimensions from the table when it can and otherwise asks the user through the table editor
 * provider, then selects the cells that the split returns.
 */
using ServiceStudio.Framework.Commands;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Editors;
using ServiceStudio.PluginAPI.Services;

namespace ServiceStudio.Commands.ContentEditor
{
    [Command(DisplayName = "Split Cell", Icon = "ServiceStudio.BuiltInBehaviors/Images/SplitCell.ico")]
    public sealed class SplitCell : TableCommand<SplitCell>
    {
        protected override bool InnerCanExecute(TableCommandTarget target)
        {
            return target.Table.TableOperations.CanSplitCells(target.SelectedCells);
        }

        protected override CommandResult? InnerExecute(TableCommandTarget target, IPresenter targetPresenter)
        {
            // The prompt runs only when GetSplitDimensions returns false; a cancelled prompt or an
            // answer of 1 by 1 returns null, and nothing is split.
            if (!target.Table.TableOperations.GetSplitDimensions(target.SelectedCells, out var rows, out var columns) && (!PromptUserForRowsAndColumns(targetPresenter, ref rows, ref columns) || (rows == 1 && columns == 1)))
                return null;

            return CommandResult.Select(target.Table.TableOperations.SplitCells(target.SelectedCells, rows, columns));
        }

        private bool PromptUserForRowsAndColumns(IPresenter targetPresenter, ref int rows, ref int columns)
        {
            // The dialog opens with 2 rows and 1 column; the ref arguments change only when the
            // user confirms.
            var _rows = 2;
            var _columns = 1;

            var prompted = ServicesRegistry.GetService<ITableEditorProvider>().PromptRowsAndColumns(targetPresenter.Aggregator, "Split Cell", ref _rows, ref _columns);

            if (prompted)
            {
                rows = _rows;
                columns = _columns;
            }

            return prompted;
        }
    }
}
