/*
 * Every editing operation takes the selected cells as an IEnumerable of AbstractCell. The checks
 * answer with a Boolean, and the operations that change the grid hand back cells, most as a
 * sequence. TakeSnapshot stands apart from the editing pairs: its argument names the cells to
 * include in the snapshot rather than a selection to edit.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model.TableOperations
{
    using static WebWidgets;

    /// <summary>
    /// The editing operations of a table widget's grid (merge and split cells, insert, delete and move rows and columns),
    /// each with its Can... check, on a selection of cells; <see cref="TableOperations"/> is the general implementation.
    /// </summary>
    public interface ITableOperations
    {
        /// <summary>
        /// Builds an ITableSnapshot over exactly the cells passed in.
        /// </summary>
        ITableSnapshot TakeSnapshot(IEnumerable<AbstractCell> cellsToIncludeInSnapshot);
        Boolean CanMergeCells(IEnumerable<AbstractCell> selection);
        /// <summary>
        /// The only editing operation that returns a single cell rather than a sequence of cells.
        /// </summary>
        AbstractCell MergeCells(IEnumerable<AbstractCell> selection);
        Boolean CanSplitCells(IEnumerable<AbstractCell> selection);
        /// <summary>
        /// The Boolean reports whether dimensions could be derived from the selection. The out
        /// values are row and column counts of the same shape as the rows and cols arguments of
        /// SplitCells, so a caller can pass them straight on.
        /// </summary>
        Boolean GetSplitDimensions(IEnumerable<AbstractCell> selection, out Int32 rows, out Int32 cols);
        IEnumerable<AbstractCell> SplitCells(IEnumerable<AbstractCell> selection, Int32 rows, Int32 cols);
        Boolean CanInsertRowBefore(IEnumerable<AbstractCell> selection);
        Boolean CanInsertRowAfter(IEnumerable<AbstractCell> selection);
        IEnumerable<AbstractCell> InsertRowBefore(IEnumerable<AbstractCell> selection);
        IEnumerable<AbstractCell> InsertRowAfter(IEnumerable<AbstractCell> selection);
        Boolean CanInsertColumnBefore(IEnumerable<AbstractCell> selection);
        Boolean CanInsertColumnAfter(IEnumerable<AbstractCell> selection);
        IEnumerable<AbstractCell> InsertColumnBefore(IEnumerable<AbstractCell> selection);
        IEnumerable<AbstractCell> InsertColumnAfter(IEnumerable<AbstractCell> selection);
        Boolean CanDeleteRow(IEnumerable<AbstractCell> selection);
        IEnumerable<AbstractCell> DeleteRow(IEnumerable<AbstractCell> selection);
        Boolean CanDeleteColumn(IEnumerable<AbstractCell> selection);
        IEnumerable<AbstractCell> DeleteColumn(IEnumerable<AbstractCell> selection);
        /// <summary>
        /// Row and column moves come in mirrored pairs, up/down and left/right, each with its own
        /// check.
        /// </summary>
        Boolean CanMoveRowUp(IEnumerable<AbstractCell> selection);
        Boolean CanMoveRowDown(IEnumerable<AbstractCell> selection);
        IEnumerable<AbstractCell> MoveRowUp(IEnumerable<AbstractCell> selection);
        IEnumerable<AbstractCell> MoveRowDown(IEnumerable<AbstractCell> selection);
        Boolean CanMoveColumnLeft(IEnumerable<AbstractCell> selection);
        Boolean CanMoveColumnRight(IEnumerable<AbstractCell> selection);
        IEnumerable<AbstractCell> MoveColumnLeft(IEnumerable<AbstractCell> selection);
        IEnumerable<AbstractCell> MoveColumnRight(IEnumerable<AbstractCell> selection);
    }
}
