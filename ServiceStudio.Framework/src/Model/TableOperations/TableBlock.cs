/*
 * Describes rectangular regions of a table by their top-left coordinates and spans, with End held
 * as the inclusive bottom-right cell. HorizontalTableBlock narrows this to a band of whole rows
 * across a TableLayoutView, and FromSelection grows a set of selected cells into the smallest such
 * band whose edge rows hold no layout cell reaching outside it, or gives null when the selection
 * leaves an uncovered row.
 */
using System.Linq;

namespace ServiceStudio.Model.TableOperations
{
    public struct TableCoordinates
    {
        public readonly int Row;
        public readonly int Column;
        public TableCoordinates(int row, int column)
        {
            this.Row = row;
            this.Column = column;
        }

        public override string ToString()
        {
            return "(Row=" + Row + ", Column=" + Column + ")";
        }
    }

    public struct TableBlock
    {
        public readonly TableCoordinates Start;
        public readonly TableCoordinates End;
        public readonly int RowSpan;
        public readonly int ColumnSpan;

        /// <summary>
        /// End is inclusive, so a start of (2, 1) with spans 3 and 2 ends at (4, 2).
        /// </summary>
        public TableBlock(TableCoordinates start, int rowSpan, int columnSpan)
        {
            this.Start     = start;
            this.End       = new TableCoordinates(start.Row + rowSpan - 1, start.Column + columnSpan - 1);
            this.RowSpan   = rowSpan;
            this.ColumnSpan= columnSpan;
        }

        /// <summary>
        /// Takes inclusive bounds: FromBounds(2, 1, 4, 3) gives a 3-by-3 block starting at (2, 1).
        /// </summary>
        public static TableBlock FromBounds(int minRow, int minCol, int maxRow, int maxCol)
        {
            return new TableBlock(new TableCoordinates(minRow, minCol), maxRow - minRow + 1, maxCol - minCol + 1);
        }

        /// <summary>
        /// Covers columns 0 to columns-1 of row i.
        /// </summary>
        public static TableBlock SingleRow(int i, int columns)
        {
            return FromBounds(i, 0, i, columns - 1);
        }

        public static TableBlock SingleColumn(int j, int rows)
        {
            return FromBounds(0, j, rows - 1, j);
        }

        /// <summary>
        /// Uses half-open ranges from Start, which agree with the inclusive End.
        /// </summary>
        public bool Contains(TableCoordinates coordinates)
        {
            return coordinates.Row >= Start.Row && coordinates.Row < Start.Row + RowSpan
                && coordinates.Column >= Start.Column && coordinates.Column < Start.Column + ColumnSpan;
        }
    }

    public struct HorizontalTableBlock
    {
        private readonly ServiceStudio.Model.TableOperations.LayoutGridView.TableLayoutView layout;

        public readonly int RowStart;
        public readonly int RowSpan;

        /// <summary>
        /// Asserts that the block starts at column 0 and spans all layout columns; only its rows
        /// are stored.
        /// </summary>
        public HorizontalTableBlock(ServiceStudio.Model.TableOperations.LayoutGridView.TableLayoutView layout, TableBlock block)
        {
            this.layout = layout;

            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeEqualTo(block.Start.Column, 0);
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeEqualTo(block.ColumnSpan, layout.Columns);

            this.RowStart = block.Start.Row;
            this.RowSpan  = block.RowSpan;
        }

        public HorizontalTableBlock(ServiceStudio.Model.TableOperations.LayoutGridView.TableLayoutView layout, int rowStart, int rowSpan) :
            this(layout, new TableBlock(new TableCoordinates(rowStart, 0), rowSpan, layout.Columns))
        {
        }

        /// <summary>
        /// Rebuilt with the layout's current column count, not the one seen at construction.
        /// </summary>
        public TableBlock AsBlock
        {
            get { return new TableBlock(new TableCoordinates(RowStart, 0), RowSpan, layout.Columns); }
        }

        /// <summary>
        /// Maps each selected widget cell to its layout cell and defers to the overload below.
        /// </summary>
        public static HorizontalTableBlock? FromSelection(ServiceStudio.Model.TableOperations.LayoutGridView.TableLayoutView layout, System.Collections.Generic.IEnumerable<WebWidgets.AbstractCell> selection)
        {
            return FromSelection(layout, selection.Select(c => layout.GetCell(c)));
        }

        public static HorizontalTableBlock? FromSelection(ServiceStudio.Model.TableOperations.LayoutGridView.TableLayoutView layout, System.Collections.Generic.IEnumerable<ServiceStudio.Model.TableOperations.LayoutGridView.TableLayoutView.Cell> selection)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeEmpty(selection);

            // Bounds come from each selected cell's layout block, so a merged cell counts for
            // every row it spans.
            int rowStart = selection.Min(cell => cell.LayoutBlock.Start.Row);
            int rowEnd = selection.Max(cell => cell.LayoutBlock.End.Row);

            // We must not have holes
            for (int i = rowStart + 1; i < rowEnd; i++)
            {
                // Every row strictly between the first and last is checked for a selected cell
                // covering it; a gap returns null before any expansion.
                if (!selection.Any(cell => cell.LayoutBlock.Start.Row <= i && !(cell.LayoutBlock.End.Row < i)))
                {
                    return null;
                }
            }

            // Determine in which rows actually end
            bool updated = true;

            // Grows the band until its edge rows hold no cell reaching outside it: if a selection
            // of rows 3-4 meets a cell at row 3 spanning rows 1-3, rowStart becomes 1 and the next
            // pass scans row 1.
            while (updated)
            {
                updated = false;

                // Distinct keeps a one-row band from being scanned twice per pass.
                foreach (int rowIndex in new[] { rowStart, rowEnd }.Distinct())
                {
                    for (int j = 0; j < layout.Columns; j++)
                    {
                        ServiceStudio.Model.TableOperations.LayoutGridView.TableLayoutView.Cell otherCell = layout.GetCell(new TableCoordinates(rowIndex, j));
                        int newStart = otherCell.LayoutBlock.Start.Row;
                        int newEnd = otherCell.LayoutBlock.End.Row;

                        if (newStart < rowStart)
                        {
                            updated = true;
                            rowStart = newStart;
                        }

                        if (newEnd > rowEnd)
                        {
                            updated = true;
                            rowEnd = newEnd;
                        }
                    }
                }
            }

            // The span counts both edge rows, so rows 1 to 4 give a span of 4.
            return new HorizontalTableBlock(layout, rowStart, rowEnd - rowStart + 1);
        }
    }
}
