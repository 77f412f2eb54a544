/*
 * Editing operations for a table laid out as a TableLayoutView grid: merging and splitting cells,
 * and inserting, deleting and moving rows and columns. Each public action has a matching Can...
 * check, and those checks are gated by the virtual CanChangeRows and CanChangeColumns flags that
 * subclasses may override. Layout edits run inside OpenLayoutChangingOperation scopes, and new
 * cells copy properties from a neighbouring source cell through CopyProperties. Merging and
 * deleting finish with NormalizeTable, which removes rows or columns that no cell starts on and
 * drops a table left with no rows or columns. Actions return the cell widgets to select
 * afterwards, and row and column moves track them with a TableSnapshot.
 */
using ServiceStudio.Model.TableOperations.LayoutGridView;
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using System.Linq;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model.TableOperations
{
    using static WebWidgets;

    public class TableOperations : ITableOperations
    {
        /// <summary>
        /// Grid view that every operation reads and mutates; it is shared with subclasses and never
        /// replaced after construction.
        /// </summary>
        protected readonly TableLayoutView layout;

        public TableOperations(TableLayoutView layout)
        {
            this.layout = layout;
        }

        /// <summary>
        /// Subclasses override these flags to forbid adding, removing or moving rows or columns;
        /// every Can... check, CanMergeCells and the split defaults consult them.
        /// </summary>
        protected virtual Boolean CanChangeRows => true;

        protected virtual Boolean CanChangeColumns => true;

        /// <summary>
        /// When a subclass returns false here, NormalizeTable leaves a table with zero rows or
        /// columns in place instead of deleting it.
        /// </summary>
        protected virtual Boolean DeleteTableWhenEmpty => true;

        /// <summary>
        /// Moves every child widget of one cell to the end of another; after each move, text
        /// widgets that end up adjacent may be merged into one.
        /// </summary>
        protected static void CopyCellContent(AbstractCell from, AbstractCell to)
        {
            if (from.ChildWidgets != null)
                foreach (var child in from.ChildWidgets.ToArray())
                {
                    // Captured before the move, so this is the target's last child from before the
                    // current child arrives, if that child is a text widget.
                    var maybeTarget = to.ChildWidgets == null ? null : to.ChildWidgets.LastOrDefault() as ITextWidget;
                    ObjectCloner.MoveObject(child as AbstractObject, to);
                    // The sibling that TryGetSiblingWidget(false) reports for the earlier last
                    // child is taken as the second merge candidate; it is null when there is no
                    // earlier text widget.
                    var maybeSource = maybeTarget == null ? null : maybeTarget.AsAbstractWidget.TryGetSiblingWidget(false) as ITextWidget;
                    var adjacentTextWidgets = new[] { maybeTarget, maybeSource }.Where(w => w != null);
                    // Merging needs two non-null text widgets, so a list with zero or one entry is
                    // skipped, as is a pair that CanMergeText rejects.
                    if (!adjacentTextWidgets.IsEmptyOrSingle() && adjacentTextWidgets.CanMergeText())
                        adjacentTextWidgets.MergeText();
                }
        }

        /// <summary>
        /// With onlyEssentialProperties nothing is copied for rows. Otherwise every property that
        /// both rows have is copied except Name, and the source's extended properties are cloned
        /// onto the target.
        /// </summary>
        protected static void CopyProperties(AbstractRow from, AbstractRow to, Boolean onlyEssentialProperties)
        {
            if (onlyEssentialProperties)
                return;

            var exceptions = new[] { "Name" };
            foreach (var property in from.Properties.Where(property => !exceptions.Contains(property.Name) && to.Properties.Contains(property)))
                property.SetValue(to, property.GetValue(from));
            from.ExtendedProperties.Apply(extendedProperty => ObjectCloner.CloneObject(extendedProperty, to));
        }

        /// <summary>
        /// Essential mode copies only the Type of a single-record cell, and only when the source
        /// spans one column. Full mode copies every shared property except Name and the two spans,
        /// so the new cell keeps the size the layout gave it, then clones the extended properties.
        /// </summary>
        protected static void CopyProperties(AbstractCell from, AbstractCell to, Boolean onlyEssentialProperties)
        {
            if (onlyEssentialProperties)
            {
                if (to is AbstractSingleRecordCell singleRecordTarget && from.ColumnSpanIntValue == 1)
                    // Do not copy Type if the developer is trying to define the cell span to 2 columns
                    singleRecordTarget.Type = ((AbstractSingleRecordCell)from).Type;
                return;
            }

            var exceptions = new[] { "Name", "RowSpan", "ColumnSpan" };
            foreach (var property in from.Properties.Where(property => !exceptions.Contains(property.Name) && to.Properties.Contains(property)))
                property.SetValue(to, property.GetValue(from));
            from.ExtendedProperties.Apply(extendedProperty => ObjectCloner.CloneObject(extendedProperty, to));
        }

        /// <summary>
        /// Records which layout cell holds each given widget right now, so callers can find the
        /// matching widgets after the layout has been rearranged.
        /// </summary>
        public ITableSnapshot TakeSnapshot(IEnumerable<AbstractCell> cellsToIncludeInSnapshot)
        {
            return new TableSnapshot(layout, cellsToIncludeInSnapshot);
        }

        /// <summary>
        /// Maps each widget, as it was when the snapshot was taken, to its layout Cell object;
        /// asking a Cell for CellWidget later yields whatever widget it holds at that time.
        /// </summary>
        private class TableSnapshot : ITableSnapshot
        {
            private readonly Dictionary<AbstractCell, TableLayoutView.Cell> cells;

            public TableSnapshot(TableLayoutView layout, IEnumerable<AbstractCell> cellsToIncludeInSnapshot)
            {
                cells = new Dictionary<AbstractCell, TableLayoutView.Cell>();
                // Distinct drops duplicate cells, so repeated selections map once.
                foreach (var cell in cellsToIncludeInSnapshot.Distinct())
                    cells[cell] = layout.GetCell(cell);
            }

            public Boolean IsEmpty => cells.IsEmpty();

            /// <summary>
            /// Uses the dictionary indexer, so a cell that was not part of the snapshot throws
            /// KeyNotFoundException.
            /// </summary>
            public AbstractCell GetPresentVersion(AbstractCell cellWhenSnapshotWasTaken)
            {
                return cells[cellWhenSnapshotWasTaken].CellWidget;
            }

            public IEnumerable<AbstractCell> GetPresentVersion(IEnumerable<AbstractCell> cellsWhenSnapshotWasTaken)
            {
                return cellsWhenSnapshotWasTaken.Select(cell => GetPresentVersion(cell));
            }

            public IEnumerable<AbstractCell> GetPresentVersion()
            {
                return GetPresentVersion(cells.Keys);
            }
        }

        /// <summary>
        /// Removes rows and columns that no cell starts on, which remain when spanning cells cover
        /// them completely. A table with no rows or columns is deleted instead, unless
        /// DeleteTableWhenEmpty is false.
        /// </summary>
        protected void NormalizeTable()
        {
            if (layout.Rows == 0 || layout.Columns == 0)
            {
                if (DeleteTableWhenEmpty)
                    layout.DeleteTable();
                return;
            }

            // Delete empty rows and columns
            for (var i = 0; i < layout.Rows; i++)
            {
                // A row is kept if any fragment on it belongs to a cell whose block starts on that
                // row. Example: in a one-column table whose only cell spans rows 0 and 1, row 1
                // has no starting cell and is removed.
                var rowBlock = layout.TransformRange(TableBlock.SingleRow(i, layout.Columns));
                if (rowBlock.Any(fragment => fragment.Cell.LayoutBlock.Start.Row == i))
                    continue;

                using (layout.OpenLayoutChangingOperation())
                {
                    rowBlock.Apply(fragment => fragment.Delete());
                    // The post-decrement re-examines index i, which now holds the row that used to
                    // follow the deleted one.
                    layout.DeleteRow(i--);
                }
            }

            // Column cleanup is skipped for SingleRecordTableOperations; only rows are normalized
            // there.
            if (!(this is SingleRecordTableOperations))
            {
                for (var j = 0; j < layout.Columns; j++)
                {
                    var colBlock = layout.TransformRange(TableBlock.SingleColumn(j, layout.Rows));
                    if (colBlock.Any(fragment => fragment.Cell.LayoutBlock.Start.Column == j))
                        continue;

                    using (layout.OpenLayoutChangingOperation())
                    {
                        colBlock.Apply(fragment => fragment.Delete());
                        layout.DeleteColumn(j--);
                    }
                }
            }
        }

        #region Merging of cells

        /// <summary>
        /// Needs at least two cells that TryGetBlock can fit to a rectangular block; the protected
        /// overload then checks that the block's shape is permitted.
        /// </summary>
        public virtual Boolean CanMergeCells(IEnumerable<AbstractCell> selection)
        {
            if (selection.IsEmptyOrSingle())
                return false;
            var maybeBlock = layout.TryGetBlock(layout.Transform(selection));
            return maybeBlock.HasValue && CanMergeCells(maybeBlock.Value);
        }

        /// <summary>
        /// A block spanning several rows needs CanChangeRows, and one spanning several columns
        /// needs CanChangeColumns. Example: a 1×3 block when CanChangeColumns is false gives false.
        /// </summary>
        protected virtual Boolean CanMergeCells(TableBlock tableBlock)
        {
            return (tableBlock.RowSpan == 1 || CanChangeRows) && (tableBlock.ColumnSpan == 1 || CanChangeColumns);
        }

        /// <summary>
        /// Expects a selection that CanMergeCells accepted; otherwise .Value on the empty block
        /// throws. Returns the widget now at the block's start, which holds the merged content.
        /// </summary>
        public virtual AbstractCell MergeCells(IEnumerable<AbstractCell> selection)
        {
            var block = layout.TryGetBlock(layout.Transform(selection)).Value;
            MergeCells(block);
            return layout.GetCell(block.Start).CellWidget;
        }

        /// <summary>
        /// The first distinct widget in the block receives the content of all the others, whose
        /// cells are deleted before it is resized to cover the whole block. NormalizeTable then
        /// removes rows or columns that the merge left without a starting cell.
        /// </summary>
        protected void MergeCells(TableBlock block)
        {
            var cells = layout.TransformRange(block).Select(f => f.CellWidget).Distinct().ToArray();
            var toCell = cells.First();
            foreach (var c in cells.Skip(1))
            {
                CopyCellContent(c, toCell);
                layout.GetCell(c).Delete();
            }
            layout.GetCell(toCell).ChangeSize(block.RowSpan, block.ColumnSpan);
            NormalizeTable();
        }

        #endregion

        #region Splitting of cells

        /// <summary>
        /// Only a single selected cell qualifies; it can be split when GetSplitDimensions proposes
        /// dimensions or when the subclass allows splitting the cell anyway.
        /// </summary>
        public Boolean CanSplitCells(IEnumerable<AbstractCell> selection)
        {
            if (!selection.IsSingle())
                return false;
            int rows, cols;
            return GetSplitDimensions(selection, out rows, out cols) || CanSplitSingleCell(selection.Single());
        }

        protected virtual Boolean CanSplitSingleCell(AbstractCell cell)
        {
            return CanChangeRows || CanChangeColumns;
        }

        protected virtual Int32 DefaultSplitRows => CanChangeRows ? 2 : 1;

        protected virtual Int32 DefaultSplitColumns => CanChangeColumns ? 2 : 1;

        /// <summary>
        /// Proposes split dimensions for the single selected cell; Single() throws for any other
        /// count. A spanned cell proposes its own spans, so splitting it breaks it into 1×1 pieces.
        /// A 1×1 cell under a restricted subclass gets the defaults, for example 2×1 when only rows
        /// may change. A 1×1 cell with both flags set yields 0×0 and false.
        /// </summary>
        public Boolean GetSplitDimensions(IEnumerable<AbstractCell> selection, out Int32 rows, out Int32 cols)
        {
            if (selection.Single().RowSpanIntValue != 1 || selection.Single().ColumnSpanIntValue != 1)
            {
                rows = selection.Single().RowSpanIntValue;
                cols = selection.Single().ColumnSpanIntValue;
                return true;
            }
            //we limit to DefaultSplitRows or DefaultSplitColumns so the dialog box doesn't display a number higher
            //than the maximum number of rows or columns that are allowed on a given widget. This will be ignored by
            //the widgets that support any number of rows or columns.
            if (!CanChangeRows || !CanChangeColumns)
            {
                rows = DefaultSplitRows;
                cols = DefaultSplitColumns;
                return true;
            }
            if (CanChangeRows && !CanChangeColumns)
            {
                rows = 2;
                cols = 1;
                return true;
            }
            rows = 0;
            cols = 0;
            return false;
        }

        /// <summary>
        /// Asserts that at least one dimension exceeds 1. If the requested size equals the cell's
        /// spans, the cell is broken into 1×1 cells; otherwise it must be 1×1 and new rows and
        /// columns are inserted. Returns the distinct widgets in the rows×cols block at the cell's
        /// start.
        /// </summary>
        public virtual IEnumerable<AbstractCell> SplitCells(IEnumerable<AbstractCell> selection, Int32 rows, Int32 cols)
        {
            DebugExtensions.MustBeFalse(rows <= 1 && cols <= 1);
            var cell = layout.GetCell(selection.Single());
            if (rows == cell.LayoutBlock.RowSpan && cols == cell.LayoutBlock.ColumnSpan)
            {
                // explode into individual fragments -> "Split all"
                SplitCellIntoFragments(cell);
            }
            else
            {
                // split into cells
                DebugExtensions.MustBeEqualTo(cell.LayoutBlock.RowSpan, 1);
                DebugExtensions.MustBeEqualTo(cell.LayoutBlock.ColumnSpan, 1);
                SplitSingleFragmentCell(cell, rows, cols);
            }
            return layout.TransformRange(new TableBlock(cell.LayoutBlock.Start, rows, cols)).Select(f => f.CellWidget).Distinct();
        }

        /// <summary>
        /// Shrinks the cell to 1×1 at its start, then fills every free coordinate of its former
        /// block with a new 1×1 cell that copies all of the original's properties. Example: a 2×3
        /// cell becomes the original plus five new cells.
        /// </summary>
        protected void SplitCellIntoFragments(TableLayoutView.Cell cell)
        {
            var block = cell.LayoutBlock;
            cell.ChangeSize(1, 1);
            foreach (var coord in layout.AvailableCoordinates(block))
            {
                var newCell = layout.AddEmptyCell(coord, 1, 1);
                CopyProperties(cell.CellWidget, newCell.CellWidget,false);
            }
        }

        /// <summary>
        /// Inserts rows−1 rows below and cols−1 columns to the right of the cell, inside one
        /// layout-changing scope, then fills the free coordinates of the rows×cols block with 1×1
        /// cells that copy the original's properties.
        /// </summary>
        protected void SplitSingleFragmentCell(TableLayoutView.Cell cell, Int32 rows, Int32 cols)
        {
            var start = cell.LayoutBlock.Start;
            using (layout.OpenLayoutChangingOperation())
            {
                for (var i = 1; i < rows; i++)
                    layout.AddEmptyRow(start.Row + i);
                for (var j = 1; j < cols; j++)
                    layout.AddEmptyColumn(start.Column + j);
            }

            var split = new TableBlock(start, rows, cols);
            foreach (var coord in layout.AvailableCoordinates(split))
            {
                var newCell = layout.AddEmptyCell(coord, 1, 1);
                CopyProperties(cell.CellWidget, newCell.CellWidget, false);
            }

            // Cells elsewhere on the start row that end on that row are stretched by rows−1, so
            // they cover the inserted rows. Example: with rows = 3, a 1×1 neighbour becomes 3 rows
            // tall.
            for (var col = 0; col < layout.Columns; col++)
            {
                var coord = new TableCoordinates(start.Row, col);
                if (split.Contains(coord))
                    continue;

                var partialOverlappingCell = layout.GetCell(coord);
                if (partialOverlappingCell.LayoutBlock.End.Row == start.Row)
                    partialOverlappingCell.ChangeSize(
                        partialOverlappingCell.LayoutBlock.RowSpan + rows - 1,
                        partialOverlappingCell.LayoutBlock.ColumnSpan);
            }

            // The same adjustment for columns: cells elsewhere in the start column that end there
            // grow by cols−1, so they cover the inserted columns.
            for (var row = 0; row < layout.Rows; row++)
            {
                var coord = new TableCoordinates(row, start.Column);
                if (split.Contains(coord))
                    continue;

                var partialOverlappingCell = layout.GetCell(coord);
                if (partialOverlappingCell.LayoutBlock.End.Column == start.Column)
                    partialOverlappingCell.ChangeSize(
                        partialOverlappingCell.LayoutBlock.RowSpan,
                        partialOverlappingCell.LayoutBlock.ColumnSpan + cols - 1);
            }
        }
        #endregion

        #region Inserting a row

        public Boolean CanInsertRowBefore(IEnumerable<AbstractCell> selection)
        {
            return CanChangeRows && CanInsertRowCore(selection);
        }

        public Boolean CanInsertRowAfter(IEnumerable<AbstractCell> selection)
        {
            return CanChangeRows && CanInsertRowCore(selection);
        }

        /// <summary>
        /// An empty selection is accepted because insertion then creates the first row; otherwise
        /// the selection must form a HorizontalTableBlock.
        /// </summary>
        protected Boolean CanInsertRowCore(IEnumerable<AbstractCell> selection)
        {
            return selection.IsEmpty() || HorizontalTableBlock.FromSelection(layout, selection) != null;
        }

        /// <summary>
        /// With an empty selection InsertFirstRow is used, which throws in this class unless a
        /// subclass overrides it, and row 0 is reported. Otherwise the new row goes at the topmost
        /// selected row and copies from that row, which shifts down. Returns the widgets of cells
        /// that start on the new row.
        /// </summary>
        public IEnumerable<AbstractCell> InsertRowBefore(IEnumerable<AbstractCell> selection)
        {
            Int32 rowPosition;
            if (selection.IsEmpty())
            {
                InsertFirstRow();
                layout.Invalidate();
                rowPosition = 0;
            }
            else
            {
                var minRow = layout.Transform(selection).Min(f => f.Coordinates.Row);
                rowPosition = minRow;
                InsertRow(rowPosition, minRow);
            }

            return layout.TransformRange(new TableBlock(new TableCoordinates(rowPosition, 0), 1, layout.Columns))
                .Where(fragment => fragment.Cell.LayoutBlock.Start.Row == rowPosition)
                .Select(fragment => fragment.CellWidget)
                .Distinct();
        }

        /// <summary>
        /// With a selection, the new row goes just below the lowest selected row and copies from
        /// that row, which does not move.
        /// </summary>
        public IEnumerable<AbstractCell> InsertRowAfter(IEnumerable<AbstractCell> selection)
        {
            Int32 rowPosition;
            if (selection.IsEmpty())
            {
                InsertFirstRow();
                layout.Invalidate();
                rowPosition = 0;
            }
            else
            {
                var maxRow = layout.Transform(selection).Max(f => f.Coordinates.Row);
                rowPosition = maxRow + 1;
                InsertRow(rowPosition, maxRow);
            }

            return layout.TransformRange(new TableBlock(new TableCoordinates(rowPosition, 0), 1, layout.Columns))
                .Where(fragment => fragment.Cell.LayoutBlock.Start.Row == rowPosition)
                .Select(fragment => fragment.CellWidget)
                .Distinct();
        }

        protected virtual void InsertFirstRow()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Adds an empty row and fills its free coordinates with cells one row tall whose width
        /// matches the cell at the same column of the source row. Row and cell properties are
        /// copied fully only when the source is a TableRow or TableCell.
        /// </summary>
        protected void InsertRow(Int32 rowPosition, Int32 copyFromPosition)
        {
            using (layout.OpenLayoutChangingOperation())
                layout.AddEmptyRow(rowPosition);

            // A source at or after the insertion point has shifted down by one. Example: inserting
            // at row 2 and copying from 2 reads row 3, while inserting at 3 and copying from 2
            // reads row 2.
            copyFromPosition = copyFromPosition < rowPosition ? copyFromPosition : copyFromPosition + 1;

            var copyFromRowWidget = layout.GetRow(copyFromPosition);

            CopyProperties(copyFromRowWidget, layout.GetRow(rowPosition), copyFromRowWidget is not TableRow);

            foreach (var position in layout.AvailableCoordinates(TableBlock.SingleRow(rowPosition, layout.Columns)))
            {
                var copyFromCell = layout.GetCell(new TableCoordinates(copyFromPosition, position.Column));
                var newCell = layout.AddEmptyCell(position, 1, copyFromCell.LayoutBlock.ColumnSpan);

                CopyProperties(copyFromCell.CellWidget, newCell.CellWidget, copyFromCell.CellWidget is not TableCell);
            }
        }

        #endregion

        #region Inserting a column

        public Boolean CanInsertColumnBefore(IEnumerable<AbstractCell> selection)
        {
            return CanChangeColumns && CanInsertColumnCore(selection);
        }

        public Boolean CanInsertColumnAfter(IEnumerable<AbstractCell> selection)
        {
            return CanChangeColumns && CanInsertColumnCore(selection);
        }

        protected Boolean CanInsertColumnCore(IEnumerable<AbstractCell> selection)
        {
            return selection.IsEmpty() || VerticalTableBlock.FromSelection(layout, selection) != null;
        }

        /// <summary>
        /// InsertFirstColumn returns no cells and changes nothing in this class; subclasses may
        /// override it to build a column.
        /// </summary>
        IEnumerable<AbstractCell> InsertColumnWhenEmptySelection()
        {
            var result = InsertFirstColumn();
            layout.Invalidate();
            return result;
        }

        /// <summary>
        /// The new column goes at the leftmost selected column and copies from that column, which
        /// shifts right.
        /// </summary>
        public IEnumerable<AbstractCell> InsertColumnBefore(IEnumerable<AbstractCell> selection)
        {
            if (selection.IsEmpty())
                return InsertColumnWhenEmptySelection();

            var minCol = layout.Transform(selection).Min(f => f.Coordinates.Column);
            return InsertColumn(selection, minCol, minCol);
        }

        /// <summary>
        /// The new column goes just right of the rightmost selected column and copies from it.
        /// </summary>
        public IEnumerable<AbstractCell> InsertColumnAfter(IEnumerable<AbstractCell> selection)
        {
            if (selection.IsEmpty())
                return InsertColumnWhenEmptySelection();

            var maxCol = layout.Transform(selection).Max(f => f.Coordinates.Column);
            return InsertColumn(selection, maxCol + 1, maxCol);
        }

        protected virtual IEnumerable<AbstractCell> InsertFirstColumn()
        {
            return Enumerable.Empty<AbstractCell>();
        }

        /// <summary>
        /// Inserts an empty column at position <paramref name="columnPosition"/>, copying the properties of
        /// the cells from <paramref name="copyFromPosition"/>. Returns the widgets of the cells that start on
        /// the new column, on the rows of the cells from <paramref name="selection"/>.
        /// </summary>
        protected IEnumerable<AbstractCell> InsertColumn(IEnumerable<AbstractCell> selection, Int32 columnPosition, Int32 copyFromPosition)
        {
            // The selection's rows are captured first, so the returned cells are limited to the
            // rows the user had selected.
            var rows = new HashSet<Int32>(layout.Transform(selection).Select(f => f.Coordinates.Row));

            using (layout.OpenLayoutChangingOperation())
                layout.AddEmptyColumn(columnPosition);

            // Same shift rule as rows: a source column at or after the insertion point has moved
            // right by one.
            copyFromPosition = copyFromPosition < columnPosition ? copyFromPosition : copyFromPosition + 1;
            foreach (var position in layout.AvailableCoordinates(TableBlock.SingleColumn(columnPosition, layout.Rows)))
            {
                var copyFromCell = layout.GetCell(new TableCoordinates(position.Row, copyFromPosition));
                // Each new cell is one column wide and as tall as the source cell on that row.
                var newCell = layout.AddEmptyCell(position, copyFromCell.LayoutBlock.RowSpan, 1);

                CopyProperties(copyFromCell.CellWidget, newCell.CellWidget, copyFromCell.CellWidget is not TableCell);
            }

            return layout.TransformRange(new TableBlock(new TableCoordinates(0, columnPosition), layout.Rows, 1))
                .Where(f => f.Cell.LayoutBlock.Start.Column == columnPosition && rows.Contains(f.Cell.LayoutBlock.Start.Row))
                .Select(f => f.CellWidget)
                .Distinct();
        }

        #endregion

        #region Deletion of a row

        public Boolean CanDeleteRow(IEnumerable<AbstractCell> selection)
        {
            return CanChangeRows && CanDeleteRowCore(selection);
        }

        /// <summary>
        /// Uses the start rows of the selected cells, which must form one unbroken range. Example:
        /// starts {1,2,3} give 3 = 3−1+1 and pass; {1,3} give 2 ≠ 3 and fail. Short-circuiting
        /// keeps Max and Min from running on an empty selection.
        /// </summary>
        protected Boolean CanDeleteRowCore(IEnumerable<AbstractCell> selection)
        {
            var rows = selection.Select(c => layout.GetCell(c).LayoutBlock.Start.Row).Distinct().ToArray();
            return !(selection.IsEmpty() || rows.Length != rows.Max() - rows.Min() + 1);
        }

        /// <summary>
        /// Deletes the rows from the first to the last selected start row. It then returns the
        /// cells starting on the row that now has the lowest deleted index, or on the last row if
        /// the tail was removed. Example: five rows, deleting 3–4 leaves three rows and selects row
        /// 2. When no rows remain, the index is −1 and the result is empty.
        /// </summary>
        public IEnumerable<AbstractCell> DeleteRow(IEnumerable<AbstractCell> selection)
        {
            var rows = selection.Select(c => layout.GetCell(c).LayoutBlock.Start.Row).Distinct().ToArray();
            DeleteRows(rows.Min(), rows.Max() - rows.Min() + 1);

            var selectedRow = Math.Min(rows.Min(), layout.Rows - 1);
            return selectedRow < 0
                ? Enumerable.Empty<AbstractCell>()
                : layout.TransformRange(TableBlock.SingleRow(selectedRow, layout.Columns))
                    .Where(f => f.Cell.LayoutBlock.Start.Row == selectedRow)
                    .Select(f => f.CellWidget)
                    .Distinct();
        }

        /// <summary>
        /// Clears all fragments in the band, then deletes the row at the same index rowSpan times,
        /// since later rows shift up after each deletion.
        /// </summary>
        protected void DeleteRows(Int32 deleteAt, Int32 rowSpan)
        {
            using (layout.OpenLayoutChangingOperation())
            {
                var blockToDelete = new TableBlock(new TableCoordinates(deleteAt, 0), rowSpan, layout.Columns);
                foreach (var fragment in layout.TransformRange(blockToDelete))
                    fragment.Delete();

                for (var i = 0; i < rowSpan; i++)
                    layout.DeleteRow(deleteAt);
            }

            NormalizeTable();
        }

        #endregion

        #region Deletion of a column

        public Boolean CanDeleteColumn(IEnumerable<AbstractCell> selection)
        {
            return CanChangeColumns && CanDeleteColumnCore(selection);
        }

        protected Boolean CanDeleteColumnCore(IEnumerable<AbstractCell> selection)
        {
            var columns = selection.Select(c => layout.GetCell(c).LayoutBlock.Start.Column).Distinct().ToArray();
            return !(selection.IsEmpty() || columns.Length != columns.Max() - columns.Min() + 1);
        }

        public IEnumerable<AbstractCell> DeleteColumn(IEnumerable<AbstractCell> selection)
        {
            var columns = selection.Select(c => layout.GetCell(c).LayoutBlock.Start.Column).Distinct().ToArray();
            // Start rows are remembered so the returned cells stay on the rows that were selected.
            var rows = new HashSet<Int32>(selection.Select(c => layout.GetCell(c).LayoutBlock.Start.Row).Distinct());
            DeleteColumns(columns.Min(), columns.Max() - columns.Min() + 1);

            // Same rule as rows: the column now at the lowest deleted index, or the last column,
            // or nothing when none remain.
            var selectedColumn = Math.Min(columns.Min(), layout.Columns - 1);
            return selectedColumn < 0
                ? Enumerable.Empty<AbstractCell>()
                : layout.TransformRange(TableBlock.SingleColumn(selectedColumn, layout.Rows))
                    .Where(f => f.Cell.LayoutBlock.Start.Column == selectedColumn && rows.Contains(f.Cell.LayoutBlock.Start.Row))
                    .Select(f => f.CellWidget)
                    .Distinct();
        }

        /// <summary>
        /// Same pattern as DeleteRows, applied to a vertical band of columnSpan columns starting at
        /// deleteAt.
        /// </summary>
        protected void DeleteColumns(Int32 deleteAt, Int32 columnSpan)
        {
            using (layout.OpenLayoutChangingOperation())
            {
                var blockToDelete = new TableBlock(new TableCoordinates(0, deleteAt), layout.Rows, columnSpan);
                foreach (var fragment in layout.TransformRange(blockToDelete))
                    fragment.Delete();

                for (var i = 0; i < columnSpan; i++)
                    layout.DeleteColumn(deleteAt);
            }

            NormalizeTable();
        }

        #endregion

        #region Moving of rows
        public Boolean CanMoveRowUp(IEnumerable<AbstractCell> selection)
        {
            return CanChangeRows && CanMoveRowUpCore(selection);
        }

        /// <summary>
        /// The selection must form a horizontal block that does not already start at row 0.
        /// </summary>
        protected Boolean CanMoveRowUpCore(IEnumerable<AbstractCell> selection)
        {
            if (selection.IsEmpty())
                return false;
            var block = HorizontalTableBlock.FromSelection(layout, selection);
            return block != null && block.Value.AsBlock.Start.Row != 0;
        }

        public Boolean CanMoveRowDown(IEnumerable<AbstractCell> selection)
        {
            return CanChangeRows && CanMoveRowDownCore(selection);
        }

        /// <summary>
        /// The selection must form a horizontal block that does not end on the last row.
        /// </summary>
        protected Boolean CanMoveRowDownCore(IEnumerable<AbstractCell> selection)
        {
            if (selection.IsEmpty())
                return false;
            var block = HorizontalTableBlock.FromSelection(layout, selection);
            return block != null && block.Value.AsBlock.End.Row != layout.Rows - 1;
        }

        /// <summary>
        /// The rows above are taken as the horizontal block built from the cell at column 0 of the
        /// row just above, so spanned rows move as a unit. Example: the selection spans rows 3–4
        /// and the cell above covers rows 1–2, so the selection moves to row 1.
        /// </summary>
        public IEnumerable<AbstractCell> MoveRowUp(IEnumerable<AbstractCell> selection)
        {
            var block = HorizontalTableBlock.FromSelection(layout, selection).Value;
            var previousRowCell = layout.GetCell(new TableCoordinates(block.AsBlock.Start.Row - 1, 0));
            var previousRowBlock = HorizontalTableBlock.FromSelection(layout, previousRowCell.ToEnumerable()).Value;
            // The snapshot is taken before the move, so the returned widgets are those held by the
            // originally selected layout cells after the rows have moved.
            var snapshot = TakeSnapshot(selection);
            MoveHorizontalBlock(block, block.RowStart - previousRowBlock.RowSpan);
            return snapshot.GetPresentVersion();
        }

        public IEnumerable<AbstractCell> MoveRowDown(IEnumerable<AbstractCell> selection)
        {
            var block = HorizontalTableBlock.FromSelection(layout, selection).Value;
            // The rows below are taken as the horizontal block built from the cell at column 0 of
            // the row after the selection, and the selection moves down by that block's height.
            var nextRowCell = layout.GetCell(new TableCoordinates(block.AsBlock.End.Row + 1, 0));
            var nextRowBlock = HorizontalTableBlock.FromSelection(layout, nextRowCell.ToEnumerable()).Value;
            var snapshot = TakeSnapshot(selection);
            MoveHorizontalBlock(block, block.RowStart + nextRowBlock.RowSpan);
            return snapshot.GetPresentVersion();
        }

        /// <summary>
        /// Turns the target row into the signed offset that MoveRows expects. Example: start 3 and
        /// target 1 give −2.
        /// </summary>
        protected void MoveHorizontalBlock(HorizontalTableBlock block, Int32 rowPosition)
        {
            using (layout.OpenLayoutChangingOperation())
            {
                this.layout.MoveRows(block.RowStart, block.RowSpan, rowPosition - block.RowStart);
            }
        }
        #endregion

        #region Moving of columns

        public Boolean CanMoveColumnLeft(IEnumerable<AbstractCell> selection)
        {
            return CanChangeColumns && CanMoveColumnLeftCore(selection);
        }

        protected Boolean CanMoveColumnLeftCore(IEnumerable<AbstractCell> selection)
        {
            if (selection.IsEmpty())
                return false;
            var block = VerticalTableBlock.FromSelection(layout, selection);
            return block != null && block.Value.AsBlock.Start.Column != 0;
        }

        public Boolean CanMoveColumnRight(IEnumerable<AbstractCell> selection)
        {
            return CanChangeColumns && CanMoveColumnRightCore(selection);
        }

        protected Boolean CanMoveColumnRightCore(IEnumerable<AbstractCell> selection)
        {
            if (selection.IsEmpty())
                return false;
            var block = VerticalTableBlock.FromSelection(layout, selection);
            return block != null && block.Value.AsBlock.End.Column != layout.Columns - 1;
        }

        public IEnumerable<AbstractCell> MoveColumnLeft(IEnumerable<AbstractCell> selection)
        {
            var block = VerticalTableBlock.FromSelection(layout, selection).Value;
            // The column to the left is widened to the whole vertical block built from its row-0
            // cell, so the selection jumps over spanned columns as a unit.
            var previousColumnCell = layout.GetCell(new TableCoordinates(0, block.AsBlock.Start.Column - 1));
            var previousColumnBlock = VerticalTableBlock.FromSelection(layout, previousColumnCell.ToEnumerable()).Value;
            var snapshot = TakeSnapshot(selection);
            MoveVerticalBlock(block, block.ColumnStart - previousColumnBlock.ColumnSpan);
            return snapshot.GetPresentVersion();
        }

        public IEnumerable<AbstractCell> MoveColumnRight(IEnumerable<AbstractCell> selection)
        {
            var block = VerticalTableBlock.FromSelection(layout, selection).Value;
            // The columns to the right form the vertical block built from the row-0 cell just
            // after the selection, and the selection moves right by that block's width.
            var nextRowCell = layout.GetCell(new TableCoordinates(0, block.AsBlock.End.Column + 1));
            var nextRowBlock = VerticalTableBlock.FromSelection(layout, nextRowCell.ToEnumerable()).Value;
            var snapshot = TakeSnapshot(selection);
            MoveVerticalBlock(block, block.ColumnStart + nextRowBlock.ColumnSpan);
            return snapshot.GetPresentVersion();
        }

        /// <summary>
        /// Turns the target column into the signed offset that MoveColumns expects. Example: start
        /// 2 and target 4 give +2.
        /// </summary>
        protected void MoveVerticalBlock(VerticalTableBlock block, Int32 columnPosition)
        {
            using (layout.OpenLayoutChangingOperation())
            {
                this.layout.MoveColumns(block.ColumnStart, block.ColumnSpan, columnPosition - block.ColumnStart);
            }
        }
        #endregion
    }
}
