/*
 * Keeps a grid that maps every table coordinate to the Fragment of the cell that occupies it. The
 * grid is built by scanning the widget table's rows and cells and their spans. Each Cell owns one
 * Fragment per grid slot it covers and caches the bounding block of those fragments. Grid edits
 * such as inserting, deleting or sliding rows and columns, and adding, removing or resizing
 * fragments, are meant to run inside an operation opened with OpenLayoutChangingOperation. While
 * that operation is open, fragments follow grid moves and LayoutBlock may not be read. Disposing
 * the operation writes each cell's bounds back to its widget (row, position in row, spans) and
 * deletes widget rows left past the grid's row count.
 */
using static global::ServiceStudio.Model.WebWidgets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Clone;

namespace ServiceStudio.Model.TableOperations.LayoutGridView
{
    public partial class TableLayoutView
    {
        /// <summary>
        /// The widget table this grid mirrors; the order of its AllRows is taken as the grid's row
        /// order.
        /// </summary>
        private readonly AbstractTable table;
        /// <summary>
        /// Maps each cell widget to its view; MoveCellWidget replaces the key when a widget is
        /// moved to another row, and Cell.Delete removes it.
        /// </summary>
        private Dictionary<AbstractCell, Cell> cells;
        /// <summary>
        /// Grid slots; a null slot is unoccupied.
        /// </summary>
        private ITable<Fragment> cellsInTable;
        /// <summary>
        /// The open LayoutOperation, or null; assertions on it decide which methods may run at a
        /// given time.
        /// </summary>
        private IDisposable currentOperation = null;

        public TableLayoutView(AbstractTable table)
        {
            this.table = table;
            this.Initialize();
        }

        /// <summary>
        /// The grid must already be emptied to zero rows and zero columns before it is rebuilt from
        /// the widgets.
        /// </summary>
        internal void Invalidate()
        {
            cellsInTable.RowCount.MustBeEqualTo(0);
            cellsInTable.ColumnCount.MustBeEqualTo(0);
            this.Initialize();
        }

        private void Initialize()
        {
            // A rebuild is not allowed while a layout operation is open.
            currentOperation.MustNotBeSet();
            var table = new AutoRedimTable<Fragment>();
            cellsInTable = table;
            cells = new Dictionary<AbstractCell, Cell>();
            int rowIndex = 0;

            foreach (var row in this.table.AllRows)
            {
                int columnIndex = 0;

                foreach (var cell in row.AllCells)
                {
                    // Skip slots already taken by row-spanning cells from earlier rows; e.g. if
                    // the cell at (0,0) has RowSpan 2, the first cell of row 1 is placed at column
                    // 1.
                    while (cellsInTable[rowIndex, columnIndex] != null)
                        columnIndex++;

                    // The Cell constructor attaches a fragment to every slot of its span and
                    // registers itself in cells.
                    var cellView = new Cell(this, cell, new TableCoordinates(rowIndex, columnIndex));
                    // LayoutBlock can be read here because no operation is open during the scan.
                    columnIndex += cellView.LayoutBlock.ColumnSpan;
                }

                rowIndex++;
            }

            // The filled table is handed to an ArrayTable; its handlers only assert that an
            // operation is open, so they flag grid moves or resizes made outside one.
            var arrayTable = new ArrayTable<Fragment>(table);
            arrayTable.PositionChanged += OnFragmentPositionChanged;
            arrayTable.SizeChanged += OnLayoutSizeChanged;
            cellsInTable = arrayTable;
        }

        public int Rows { get { return cellsInTable.RowCount; } }
        public int Columns { get { return cellsInTable.ColumnCount; } }
        public Cell GetCell(AbstractCell cellWidget)
        {
            // Rethrows with the widget in the message, so a lookup of an unregistered widget
            // reports which one.
            try { return cells[cellWidget]; }
            catch(KeyNotFoundException) { throw new KeyNotFoundException(cellWidget + " cell not found."); }
        }
        public bool IsOccupied(TableCoordinates coordinates)
        {
            return cellsInTable[coordinates.Row, coordinates.Column] != null;
        }

        /// <summary>
        /// An empty slot yields null here, so callers check IsOccupied first.
        /// </summary>
        public TableLayoutView.Cell GetCell(TableCoordinates coordinates)
        {
            return cellsInTable[coordinates.Row, coordinates.Column].Cell;
        }
        public AbstractRow GetRow(int i)
        {
            // Bounds are checked against the grid's row count, not the widget row count, which can
            // differ during an operation.
            DebugExtensions.MustBeTrue(i >= 0 && i < Rows);
            return table.AllRows.ElementAt(i);
        }

        private void AttachFragment(Fragment f)
        {
            // Asserts that the slot is free, so two fragments can never share a slot.
            cellsInTable[f.Coordinates.Row, f.Coordinates.Column].MustNotBeSet();
            cellsInTable[f.Coordinates.Row, f.Coordinates.Column] = f;
        }

        private void DetachFragment(Fragment f)
        {
            // Asserts that the slot holds exactly this fragment before clearing it.
            cellsInTable[f.Coordinates.Row, f.Coordinates.Column].MustBe(f);
            cellsInTable[f.Coordinates.Row, f.Coordinates.Column] = null;
        }

        private void OnFragmentPositionChanged(Fragment f, int newRow, int newColumn)
        {
            currentOperation.MustBeSet();
        }

        private void OnLayoutSizeChanged()
        {
            currentOperation.MustBeSet();
        }

        #region For debug purposes
        public string DumpLayoutGrid()
        {
            // Each cell is labelled with its index in the dictionary's key order.
            var cellsList = cells.Keys.ToArray();
            var sb = new StringBuilder();
            
            for (int row = 0; row < Rows; row++)
            {
                sb.Append("|");
                
                for (int col = 0; col < Columns; col++)
                {
                    // Empty slots print blank; a cell spanning two columns with index 3 prints as
                    // "03|03|".
                    var fragment = cellsInTable[row, col];
                    
                    if (fragment == null)
                        sb.Append("  |");
                    else
                        sb.Append(String.Format("{0:00}|", Array.IndexOf(cellsList, fragment.CellWidget)));
                }

                sb.AppendLine();
            }

            return sb.ToString();
        }

        public string DumpCell(AbstractCell cell)
        {
            var sb = new StringBuilder();

            // Only Text widgets that are direct children contribute, joined with no separator.
            foreach (var txt in cell.ChildWidgets.OfType<Text>())
            {
                sb.Append(txt.Value);
            }

            return sb.ToString();
        }

        public string DumpRow(AbstractRow row)
        {
            var sb = new StringBuilder();
            sb.Append("|");

            foreach (var cell in row.AllCells)
            {
                sb.Append(DumpCell(cell) + "|");
            }

            return sb.ToString();
        }
        #endregion

        public IDisposable OpenLayoutChangingOperation()
        {
            // Disposing the returned object commits the layout back to the widgets.
            return Cell.OpenLayoutChangingOperation(this);
        }

        public AbstractRow AddEmptyRow(int rowPosition)
        {
            // The widget row is appended, then moved to rowPosition, and only then is the grid row
            // inserted, so widget and grid row indices agree.
            var row = table.AddEmptyRow();
            MoveRowInParent(row, rowPosition);
            cellsInTable.InsertRow(rowPosition);
            return row;
        }

        public void AddEmptyColumn(int columnPosition)
        {
            // Only the grid changes; widgets have no column objects, so cells learn their columns
            // at commit.
            cellsInTable.InsertColumn(columnPosition);
        }

        public Cell AddEmptyCell(TableCoordinates start, int rowSpan, int columnSpan)
        {
            var parentRow = GetRow(start.Row);
            var cell = parentRow.AddCell();

            // Outside an operation the widget is reordered now; inside one, CommitLayout's
            // MoveCellWidget places it later.
            if (currentOperation == null)
                MoveCellInParent(cell, start.Column);

            // Spans are set before the Cell constructor reads them to attach fragments.
            cell.RowSpanIntValue = rowSpan;
            cell.ColumnSpanIntValue = columnSpan;
            return new Cell(this, cell, start);
        }

        public void DeleteTable()
        {
            table.Delete();
        }

        public void DeleteRow(int rowPosition)
        {
            // The widget row is moved to the end instead of deleted; LayoutOperation.Dispose
            // deletes widget rows beyond the grid's row count, which must hold no cells by then.
            var rowWidget = table.AllRows.ElementAt(rowPosition);
            var lastRowWidget = table.AllRows.Count() - 1;

            rowWidget.MoveToNewAbsoluteIndex(lastRowWidget);
            cellsInTable.DeleteRow(rowPosition);
        }

        public void DeleteColumn(int columnPosition)
        {
            cellsInTable.DeleteColumn(columnPosition);
        }

        public void MoveRows(int rowStart, int rowSpan, int offset)
        {
            // Widget rows are reordered before the grid slides so that both describe the same
            // order.
            SlideRowsInParent(rowStart, rowSpan, offset);
            cellsInTable.SlideDown(rowStart, 0, rowSpan, Columns, offset);
        }

        public void MoveColumns(int columnStart, int columnSpan, int offset)
        {
            // Only the grid slides; cells reach their new columns at commit.
            cellsInTable.SlideRight(0, columnStart, Rows, columnSpan, offset);
        }

        private void MoveRowInParent(AbstractRow row, int rowPosition)
        {
            if (row.IndexInTableRowsCollection != rowPosition)
            {
                row.MoveToNewAbsoluteIndex(rowPosition);
            }
        }

        /// <summary>
        /// Finds the cell's index among its row's cells by counting the distinct cells of that row
        /// left of columnPosition; cells spanning down from rows above take grid slots but are not
        /// counted.
        /// </summary>
        private void MoveCellInParent(AbstractCell cell, int columnPosition)
        {
            AbstractRow parentRow = cell.GetParentRow();

            int cellIndexInParent = 0;
            // The widget row index is used as the grid row, so widget rows must be in grid order.
            int rowIndex = parentRow.IndexInTableRowsCollection;
            
            for (int col = 0; col < columnPosition; col++)
            {
                var fragment = cellsInTable[rowIndex, col];
                
                if (fragment != null)
                {
                    // E.g. target column 3, with a cell of this row spanning columns 0–1 and a
                    // cell from the row above at column 2: the index comes out as 1.
                    if (fragment.CellWidget.GetParentRow() == parentRow)
                        cellIndexInParent++;

                    // Jumps over the rest of the cell's span; reading LayoutBlock needs no open
                    // operation, which holds for both callers.
                    col += fragment.Cell.LayoutBlock.ColumnSpan - 1;
                }
            }

            if (cell.IndexInRowCellsCollection != cellIndexInParent)
            {
                cell.MoveToNewAbsoluteIndex(cellIndexInParent);
            }
        }

        private void SlideRowsInParent(int rowStart, int rowSpan, int offset)
        {
            // Moving rows [s, s+span) up by k is the same as moving rows [s−k, s) down by span;
            // e.g. (3, 2, −1) becomes (2, 1, 2).
            if (offset < 0)
            {
                // SLIDE UP
                this.SlideRowsInParent(rowStart + offset, -offset, rowSpan);
                return;
            }

            // SLIDE DOWN
            var rows = table.AllRows.ToArray();

            // Rows are read once before moving; each row just below the block moves to rowStart+i,
            // pushing the block down; e.g. (1, 2, 1) moves row 3 to index 1, so the block ends at
            // rows 2–3.
            for (int i = 0; i < offset; i++)
                this.MoveRowInParent(rows[rowStart + rowSpan + i], rowStart + i);
        }

        public IEnumerable<Fragment> Transform(IEnumerable<AbstractCell> selection)
        {
            // Throws KeyNotFoundException for a widget with no registered view.
            return this.Transform(selection.Select(cellWidget => cells[cellWidget]));
        }

        public IEnumerable<Fragment> Transform(IEnumerable<TableLayoutView.Cell> selection)
        {
            // Yields the contents of every slot in each cell's bounding block; a hole in a block
            // yields that slot's content as it is, null or another cell's fragment.
            return selection.SelectMany(cell => this.TransformRange(cell.LayoutBlock));
        }

        public IEnumerable<Fragment> TransformRange(TableBlock block)
        {
            for (int i = 0; i < block.RowSpan; i++)
                for (int j = 0; j < block.ColumnSpan; j++)
                    yield return this.TransformRange(new TableCoordinates(block.Start.Row + i, block.Start.Column + j));
        }

        public Fragment TransformRange(TableCoordinates coordinates)
        {
            return cellsInTable[coordinates.Row, coordinates.Column];
        }

        /// <summary>
        /// Returns the block bounding a set of fragments, if those fragments fill it
        /// completely, or null otherwise.
        /// </summary>
        public TableBlock? TryGetBlock(IEnumerable<Fragment> selection)
        {
            // Min and Max need at least one fragment.
            selection.MustNotBeEmpty();

            int topRow = selection.Min(cell => cell.Coordinates.Row);
            int bottomRow = selection.Max(cell => cell.Coordinates.Row);
            int leftColumn = selection.Min(cell => cell.Coordinates.Column);
            int rightColumn = selection.Max(cell => cell.Coordinates.Column);

            // if the fragments don't fill the bounds, they cannot be a table block
            if (selection.Count() == ((bottomRow - topRow + 1) * (rightColumn - leftColumn + 1)))
                return TableBlock.FromBounds(topRow, leftColumn, bottomRow, rightColumn);

            return default(TableBlock?);
        }

        public IEnumerable<TableCoordinates> AvailableCoordinates(TableBlock block)
        {
            // Empty slots of the block, in row-major order.
            for (int i = 0; i < block.RowSpan; i++)
                for (int j = 0; j < block.ColumnSpan; j++)
                    if (cellsInTable[block.Start.Row + i, block.Start.Column + j] == null)
                        yield return new TableCoordinates(block.Start.Row + i, block.Start.Column + j);
        }

        #region Cell Class

        public partial class Cell
        {
            /// <summary>
            /// Replaced when the widget is moved to another row during commit.
            /// </summary>
            private AbstractCell cell;
            private readonly TableLayoutView layout;
            private readonly IList<Fragment> fragments;
            /// <summary>
            /// Cached bounds; null means recompute from the fragments. AddNewFragment,
            /// DeleteFragment and moves during an operation clear it.
            /// </summary>
            private TableBlock? boundsFromFragments = null;

            public Cell(TableLayoutView layout, AbstractCell cell, TableCoordinates startingCoordinates)
            {
                this.layout = layout;
                this.cell = cell;
                this.fragments = new List<Fragment>();
                this.Initialize(startingCoordinates);
            }

            /// <summary>
            /// This is the complete list of Fragment instances that 
            /// span this cell.
            /// </summary>
            public IEnumerable<Fragment> Fragments
            {
                get
                {
                    return fragments;
                }
            }

            public AbstractCell CellWidget
            {
                get { return cell; }
                private set { cell = value; }
            }

            private TableBlock GetBoundsFromFragments()
            {
                if (!boundsFromFragments.HasValue)
                {
                    // On an empty fragment list Min throws InvalidOperationException, so callers
                    // check for fragments first.
                    int topRow = fragments.Min(f => f.Coordinates.Row);
                    int bottomRow = fragments.Max(f => f.Coordinates.Row);
                    int leftColumn = fragments.Min(f => f.Coordinates.Column);
                    int rightColumn = fragments.Max(f => f.Coordinates.Column);

                    boundsFromFragments = TableBlock.FromBounds(topRow, leftColumn, bottomRow, rightColumn);
                }

                return boundsFromFragments.Value;
            }

            /// <summary>
            /// Provides the logical bounding box for the set of fragments in this cell.
            /// </summary>
            /// <remarks>There may be holes in the set of fragments, resulting in 
            /// some coordinates of the block failing the <see cref="Contains"/>
            /// operator</remarks>
            public TableBlock LayoutBlock
            {
                get
                {
                    // Coordinates change during an operation, so the public bounds are readable
                    // only once it is closed.
                    layout.currentOperation.MustNotBeSet();

                    return GetBoundsFromFragments();
                }
            }

            private void Initialize(TableCoordinates startingCoordinates)
            {
                // The block comes from the widget's own spans at the given start.
                TableBlock block = new TableBlock(startingCoordinates, CellWidget.RowSpanIntValue, CellWidget.ColumnSpanIntValue);

                for (int i = 0; i < block.RowSpan; i++)
                    for (int j = 0; j < block.ColumnSpan; j++)
                        AddFragmentInternal(new TableCoordinates(block.Start.Row + i, block.Start.Column + j));

                // The block is exactly the attached fragments, so the cache is set now instead of
                // recomputed.
                boundsFromFragments = block;
                // Dictionary.Add throws if the widget already has a view.
                layout.cells.Add(CellWidget, this);
            }

            private void AddFragmentInternal(TableCoordinates coordinates)
            {
                Fragment f = new Fragment(this, coordinates);
                fragments.Add(f);
                layout.AttachFragment(f);
            }

            private void RemoveFragmentInternal(Fragment fragment)
            {
                fragments.Remove(fragment);
                layout.DetachFragment(fragment);
            }

            /* COMMIT: */

            private void CommitLayout()
            {
                // A cell with no fragments left removes its widget instead.
                if (Fragments.IsEmpty()) { Delete(); return; }

                CellWidget.IsZombie.MustBeFalse();

                // Add new fragments
                for (int i = 0; i < LayoutBlock.RowSpan; i++)
                    for (int j = 0; j < LayoutBlock.ColumnSpan; j++)
                    {
                        // Fills holes in the bounding box; AttachFragment asserts the slot is
                        // free, so a slot held by another cell fails the assertion. The new
                        // fragments lie inside the box, so the cached bounds stay valid.
                        var fragment = layout.cellsInTable[LayoutBlock.Start.Row + i, LayoutBlock.Start.Column + j];

                        if ((fragment == null) || (fragment.Cell != this))
                            AddFragmentInternal(new TableCoordinates(LayoutBlock.Start.Row + i, LayoutBlock.Start.Column + j));
                    }

                // The widget moves to the row and position of the block's top-left slot.
                MoveCellWidget(LayoutBlock.Start);

                // Update span
                CellWidget.RowSpanIntValue = LayoutBlock.RowSpan;
                CellWidget.ColumnSpanIntValue = LayoutBlock.ColumnSpan;
            }

            private void MoveCellWidget(TableCoordinates newCoordinates)
            {
                AbstractRow parentRow = layout.GetRow(newCoordinates.Row);

                if (parentRow != CellWidget.GetParentRow())
                {
                    // The move returns a new widget object, so the dictionary entry is re-keyed to
                    // it.
                    AbstractCell newCell = (AbstractCell)ObjectCloner.MoveObject(CellWidget, parentRow, null, false);

                    layout.cells.Remove(CellWidget);
                    CellWidget = newCell;
                    layout.cells.Add(CellWidget, this);
                }

                // Runs after the row change so the index is counted in the widget's current row.
                layout.MoveCellInParent(CellWidget, newCoordinates.Column);
            }

            public void AddNewFragment(TableCoordinates coordinates)
            {
                // Only allowed while an operation is open.
                layout.currentOperation.MustBeSet();

                AddFragmentInternal(coordinates);

                boundsFromFragments = null; // invalidate bounds cache
            }

            public void DeleteFragment(Fragment fragment)
            {
                layout.currentOperation.MustBeSet();

                RemoveFragmentInternal(fragment);

                boundsFromFragments = null; // invalidate bounds cache
            }

            public void Delete()
            {
                // Fragments leave the grid but stay in the list.
                foreach (var fragment in Fragments)
                {
                    layout.DetachFragment(fragment);
                }

                layout.cells.Remove(CellWidget);
                CellWidget.Delete();
            }

            public void ChangeSize(int rowSpan, int columnSpan)
            {
                // The top-left corner is kept; e.g. resizing a 2×2 cell at (1,1) to 1×3 removes
                // (2,1) and (2,2) and adds (1,3).
                var oldBounds = GetBoundsFromFragments();
                TableBlock newBounds = new TableBlock(oldBounds.Start, rowSpan, columnSpan);

                // Remove old fragments that are out of bounds
                var fragmentsToDelete = from f in Fragments.ToArray()
                                        where !newBounds.Contains(f.Coordinates)
                                        select f;

                foreach (var f in fragmentsToDelete)
                {
                    RemoveFragmentInternal(f);
                }

                // Add new fragments
                for (int i = 0; i < newBounds.RowSpan; i++)
                    for (int j = 0; j < newBounds.ColumnSpan; j++)
                    {
                        var coordinates = new TableCoordinates(newBounds.Start.Row + i, newBounds.Start.Column + j);

                        if (!oldBounds.Contains(coordinates))
                            AddFragmentInternal(coordinates);
                    }

                // Bounds are known exactly here, so the cache is set directly.
                boundsFromFragments = newBounds;

                // Update span
                CellWidget.RowSpanIntValue = newBounds.RowSpan;
                CellWidget.ColumnSpanIntValue = newBounds.ColumnSpan;
            }

            public static IDisposable OpenLayoutChangingOperation(TableLayoutView layout)
            {
                return new LayoutOperation(layout);
            }

            #region Nested classes: LayoutOperation

            private class LayoutOperation : IDisposable
            {
                private readonly TableLayoutView layout;

                public LayoutOperation(TableLayoutView layout)
                {
                    // Only one operation may be open at a time per layout.
                    this.layout = layout;
                    layout.currentOperation.MustNotBeSet();
                    layout.currentOperation = this;
                    // Fragments follow grid moves only while this operation is subscribed.
                    layout.cellsInTable.PositionChanged += OnFragmentMoved;
                }

                private void OnFragmentMoved(Fragment fragment, int newRow, int newColumn)
                {
                    // Null is passed for empty slots, which have no fragment to update.
                    if (fragment != null)
                    {
                        fragment.Coordinates = new TableCoordinates(newRow, newColumn);
                        fragment.Cell.boundsFromFragments = null;
                    }
                }

                public void Dispose()
                {
                    // Unsubscribing and clearing currentOperation come first, so LayoutBlock
                    // becomes readable during the commit.
                    layout.cellsInTable.PositionChanged -= OnFragmentMoved;
                    layout.currentOperation = null;

                    // Cells commit left to right by starting column, empty ones first; ToArray
                    // copies the values because CommitLayout removes and re-keys dictionary
                    // entries.
                    foreach (Cell cell in layout.cells.Values.OrderBy(c => c.Fragments.IsEmpty() ? 0 : c.LayoutBlock.Start.Column).ToArray())
                        cell.CommitLayout();

                    // Delete unused rows
                    for (int i = layout.Rows; i < layout.table.AllRows.Count(); /* EMPTY */)
                    {
                        var extraRow = layout.table.AllRows.ElementAt(i);

                        // Precondition: Deleted rows must have no cells
                        extraRow.AllCells.MustBeEmpty();
                        extraRow.Delete();
                    }
                }
            }

            #endregion
        }

        #endregion

        #region Fragment Class

        /// <summary>
        /// One grid slot of a Cell; an open operation updates its coordinates as the grid moves.
        /// </summary>
        public class Fragment
        {
            private readonly Cell cell;
            private TableCoordinates coordinates;

            public Fragment(Cell cellView, TableCoordinates coordinates)
            {
                this.cell = cellView;
                this.coordinates = coordinates;
            }

            public Cell Cell { get { return cell; } }
            public AbstractCell CellWidget { get { return cell.CellWidget; } }
            public TableCoordinates Coordinates { get { return coordinates; } set { coordinates = value; } }

            public void Delete()
            {
                // Valid only while an operation is open.
                this.Cell.DeleteFragment(this);
            }
        }
        #endregion
    }
}
