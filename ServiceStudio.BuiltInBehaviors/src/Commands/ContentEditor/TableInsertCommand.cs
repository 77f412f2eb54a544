/*
 * Base for table insert commands: the sealed InnerExecute captures the table state, runs the
 * concrete insertion through the abstract overload, and chooses what to select afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.TableOperations;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Commands.ContentEditor;

public abstract class TableInsertCommand<TConcreteCommand> : TableCommand<TConcreteCommand>
    where TConcreteCommand : TableInsertCommand<TConcreteCommand>, new()
{

    protected abstract bool InsertBefore { get; }

    protected abstract CommandResult InnerExecute(TableCommandTarget target, out IEnumerable<AbstractCell> newCells);

    protected sealed override CommandResult InnerExecute(TableCommandTarget target)
    {

        // The table counts as empty when no row has any cells; this is checked before the
        // insertion changes it.
        bool emptyTable = target.Table.AllRows.SelectMany(row => row.AllCells).IsEmpty();
        // Each selected web widget is resolved to the cell that contains it, and Distinct keeps
        // each cell once even when several widgets share it.
        AbstractCell[] selectedCells = target.SelectedObjects.OfType<AbstractWebWidget>()
                                         .SelectMany(w => target.GetContainingTableCell(w).ToEnumerable())
                                         .Distinct()
                                         .ToArray();

        // The snapshot is taken before the insertion so the selected cells can be mapped to their
        // versions in the changed table.
        ITableSnapshot oldTableSnapshot = target.Table.TableOperations.TakeSnapshot(selectedCells);
        CommandResult result = InnerExecute(target, out IEnumerable<AbstractCell> newCells);
        // A non-null result from the concrete command is returned as is and skips the selection
        // logic.
        if (result != null)
        {
            return result;
        }

        // The table was empty, so the first cell of the first row is selected. Otherwise the
        // current versions of the previously selected cells are selected, and only with no
        // selected cells is the first new cell used.
        return emptyTable
                   ? CommandResult.Select(target.Table.AllRows.First().AllCells.First())
                   : !selectedCells.IsEmpty()
                       ? CommandResult.Select(oldTableSnapshot.GetPresentVersion(selectedCells))
                       : CommandResult.Select(newCells.First());

    }

}
