using static global::ServiceStudio.Model.WebWidgets;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.TableOperations.LayoutGridView;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.TableOperations
{
    /// <summary>
    /// A block of whole columns: it always starts at row 0 and spans every row of the layout, so
    /// only the column range is stored.
    /// </summary>
    public struct VerticalTableBlock
    {
        private readonly TableLayoutView layout;
        /// <summary>
        /// Position of the first column of this block.
        /// </summary>
        public readonly int ColumnStart;

        /// <summary>
        /// Column span of this block.
        /// </summary>
        public readonly int ColumnSpan;

        public VerticalTableBlock(TableLayoutView layout, TableBlock block)
        {
            this.layout = layout;
            // A vertical block must start at the top row and cover all rows; any other block is
            // rejected here rather than being silently widened.
            block.Start.Row.MustBeEqualTo(0);
            block.RowSpan.MustBeEqualTo(layout.Rows);
            ColumnStart = block.Start.Column;
            ColumnSpan = block.ColumnSpan;
        }

        public VerticalTableBlock(TableLayoutView layout, int columnStart, int columnSpan)
            : this(layout, new TableBlock(new TableCoordinates(0, columnStart), layout.Rows, columnSpan))
        {
        }

        /// <summary>
        /// Gets the box as a <see cref="TableBlock"/>.
        /// </summary>
        public TableBlock AsBlock
        {
            // Rows are read from the layout on each call, so the block stays full height after
            // rows are added or deleted.
            get { return new TableBlock(new TableCoordinates(0, ColumnStart), layout.Rows, ColumnSpan); }
        }

        /// <summary>
        /// Creates a new instance of <see cref="VerticalTableBlock"/> that represents 
        /// the expansion of a selection of cells to a selection of entire columns.
        /// </summary>
        /// <param name="layout">The layout of the table.</param>
        /// <param name="selection">The selection of cells.</param>
        /// <returns>A new <see cref="VerticalTableBlock"/> instance if the cells 
        /// in <paramref name="selection"/>represent a vertical block, null 
        /// otherwise.</returns>
        public static VerticalTableBlock? FromSelection(TableLayoutView layout, IEnumerable<AbstractCell> selection)
        {
            // Each widget must already be mapped in the layout; GetCell throws
            // KeyNotFoundException for one that is not.
            return FromSelection(layout, selection.Select(c => layout.GetCell(c)));
        }

        /// <summary>
        /// Creates a new instance of <see cref="VerticalTableBlock"/> that represents 
        /// the expansion of a selection of cells to a selection of entire columns.
        /// </summary>
        /// <param name="layout">The layout of the table.</param>
        /// <param name="selection">The selection of cells.</param>
        /// <returns>A new <see cref="VerticalTableBlock"/> instance if the cells 
        /// in <paramref name="selection"/>represent a vertical block, null 
        /// otherwise.</returns>
        public static VerticalTableBlock? FromSelection(TableLayoutView layout, IEnumerable<TableLayoutView.Cell> selection)
        {
            selection.MustNotBeEmpty();

            // Bounds come from each cell's spanned block, not its start, so a cell spanning
            // columns 2..4 counts 4 as its right edge.
            int leftmostColumn = selection.Min(cell => cell.LayoutBlock.Start.Column);
            int rightmostColumn = selection.Max(cell => cell.LayoutBlock.End.Column);

            // Every column between the leftmost and the rightmost ones must hold at least one
            // of the selected cells.
            // e.g. consider the following b's being the selected cells:
            //
            // +---+---+---+---+---+---+---+---+
            // | b | b |   |   | b         b |
            // +---+---+---+---+               
            // |                   b         b |
            // +---+---+---+---+---+---+---+---+
            //
            // There are no selected cells in the third and fourth columns.
            // If this is the case, the selection cannot be represented as a set of column.
            for (int column = leftmostColumn + 1; column < rightmostColumn; ++column)
                if (!selection.Any(cell => cell.LayoutBlock.Start.Column <= column && cell.LayoutBlock.End.Column >= column))
                    return null;

            // Widening can pull in spanning cells that reach further out, so the edge columns are
            // checked again until the bounds stop moving.
            bool needsCheckingAgain = true;

            while (needsCheckingAgain)
            {
                // We loop until we find that all of the cells are included in the range. This is because 
                // expanding the boundaries to the left and right might actually result cells no longer 
                // fitting in the selection.
                needsCheckingAgain = false;

                // Only the two edge columns can hold cells that stick out of the range; Distinct
                // avoids checking a one-column range twice.
                IEnumerable<int> columnsToCheck = new[] { leftmostColumn, rightmostColumn }.Distinct();

                // Now that we're sure the entire boundary can be represented as a set of columns, update it
                // so it covers the full size of the selected cells' column spans
                for (int row = 0; row < layout.Rows; row++)
                {
                    foreach (var column in columnsToCheck)
                    {
                        // The layout grid may have holes; a null fragment here would throw, so
                        // every edge position is expected to be filled.
                        var cell = layout.GetCell(new TableCoordinates(row, column));
                        int left = cell.LayoutBlock.Start.Column;
                        int right = cell.LayoutBlock.End.Column;

                        if (left < leftmostColumn)
                        {
                            needsCheckingAgain = true;
                            leftmostColumn = left;
                        }

                        if (right > rightmostColumn)
                        {
                            needsCheckingAgain = true;
                            rightmostColumn = right;
                        }
                    }
                }
            }

            // The span is inclusive of both edges: columns 2..4 give a span of 3.
            return new VerticalTableBlock(layout, leftmostColumn, rightmostColumn - leftmostColumn + 1);
        }
    }
}
