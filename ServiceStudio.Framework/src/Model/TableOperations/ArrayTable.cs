/*
 * Keeps a generic grid in a two-dimensional array allocated larger than the logical row and column
 * counts, so small growth needs no reallocation. All cell access passes through Get and Put, which
 * check indices against the logical counts rather than the array capacity. Setting RowCount or
 * ColumnCount grows the array when needed and raises SizeChanged. Move and the two slide
 * operations relocate cells and raise PositionChanged for the cells they place.
 */
using ServiceStudio.Model.Interfaces;
namespace ServiceStudio.Model.TableOperations
{
    public class ArrayTable<TValue> : ITable<TValue>
    {
        /// <summary>
        /// Spare rows and columns added beyond each requested size; a 3x4 table starts with an 8x9
        /// array.
        /// </summary>
        private const int GrowthStep = 5;

        private TValue[,] table;

        private int rowCount;
        private int columnCount;

        public event TablePositionChanged<TValue> PositionChanged;
        public event TableSizeChanged<TValue> SizeChanged;

        public ArrayTable(int initialRows, int initialColumns)
        {
            rowCount = initialRows;
            columnCount = initialColumns;

            table = new TValue[initialRows + GrowthStep, initialColumns + GrowthStep];
        }

        /// <summary>
        /// Sizes itself from the source's counts, then copies each cell in that range through the
        /// indexer.
        /// </summary>
        public ArrayTable(ITable<TValue> table)
            : this(table.RowCount, table.ColumnCount)
        {
            for (int i = 0; i < table.RowCount; i++)
            {
                for (int j = 0; j < table.ColumnCount; j++)
                {
                    this[i, j] = table[i, j];
                }
            }
        }

        public int RowCount
        {
            get { return rowCount; }
            // Growth happens once the count reaches the array length: with 8 allocated rows
            // GetUpperBound(0) is 7, so setting 8 reallocates to 13. Shrinking only lowers the
            // count and keeps the array, and SizeChanged fires only on a real change, after the
            // new count is stored.
            set
            {
                if (rowCount != value)
                {
                    if (value > table.GetUpperBound(0))
                    {
                        IncreaseRows(value);
                    }

                    rowCount = value;

                    if (SizeChanged != null)
                    {
                        SizeChanged();
                    }
                }
            }
        }

        public int ColumnCount
        {
            get { return columnCount; }
            set
            {
                if (columnCount != value)
                {
                    // IncreaseColumns must run before columnCount changes, since it copies using
                    // the old counts.
                    if (value > table.GetUpperBound(1))
                    {
                        IncreaseColumns(value);
                    }

                    columnCount = value;

                    if (SizeChanged != null)
                    {
                        SizeChanged();
                    }
                }
            }
        }

        public TValue this[int rowNum, int columnNum]
        {
            get
            {
                return Get(rowNum, columnNum);
            }
            set
            {
                Put(value, rowNum, columnNum);
            }
        }

        /// <summary>
        /// Same-cell moves do nothing; otherwise the source is reset to default before the
        /// destination is written, overwriting whatever the destination held, and PositionChanged
        /// reports the value at its new place.
        /// </summary>
        public void Move(int fromRow, int fromColumn, int toRow, int toColumn)
        {
            if (fromRow != toRow || fromColumn != toColumn)
            {
                TValue value = Get(fromRow, fromColumn);

                Put(default(TValue), fromRow, fromColumn);
                Put(value, toRow, toColumn);

                if (PositionChanged != null)
                {
                    PositionChanged(value, toRow, toColumn);
                }
            }
        }

        /// <summary>
        /// Swaps the rowSpan rows at rowStart with the rowOffset rows just below, across columnSpan
        /// columns from columnStart, so the block ends rowOffset rows lower. Rows up to
        /// rowStart+rowSpan+rowOffset-1 must lie within RowCount.
        /// </summary>
        public void SlideDown(int rowStart, int columnStart, int rowSpan, int columnSpan, int rowOffset)
        {
            // A negative offset becomes a slide of the rows above down over the block: rowStart 5,
            // rowSpan 2, offset -3 turns into SlideDown(2, ..., 3, ..., 2), leaving old rows 5-6
            // at rows 2-3 and old rows 2-4 at rows 4-6.
            if (rowOffset < 0)
            {
                SlideDown(rowStart + rowOffset, columnStart, -rowOffset, columnSpan, rowSpan);
                return;
            }

            if (rowOffset != 0)
            {
                // copy values below
                TValue[,] values = new TValue[rowSpan, columnSpan];

                // The block is snapshotted first, since the Moves below overwrite its cells.
                for (int i = 0; i < rowSpan; i++)
                {
                    for (int j = 0; j < columnSpan; j++)
                    {
                        values[i, j] = Get(rowStart + i, columnStart + j);
                    }
                }

                // copy values to their new location
                for (int i = 0; i < rowOffset; i++)
                {
                    // Rows below the block shift up by rowSpan: rowStart 0, rowSpan 2, offset 3
                    // moves rows 2, 3 and 4 onto rows 0, 1 and 2, each Move raising its own event.
                    for (int j = 0; j < columnSpan; j++)
                    {
                        Move(rowStart + rowSpan + i, columnStart + j, rowStart + i, columnStart + j);
                    }
                }

                // put back the new values
                for (int i = 0; i < rowSpan; i++)
                {
                    for (int j = 0; j < columnSpan; j++)
                    {
                        // Put raises no event, so one is raised here for each restored cell.
                        Put(values[i, j], rowStart + rowOffset + i, columnStart + j);

                        if (PositionChanged != null)
                        {
                            PositionChanged(values[i, j], rowStart + rowOffset + i, columnStart + j);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column counterpart of SlideDown: the columnSpan-wide block trades places with the
        /// columnOffset columns to its right, over rows rowStart to rowStart+rowSpan-1.
        /// </summary>
        public void SlideRight(int rowStart, int columnStart, int rowSpan, int columnSpan, int columnOffset)
        {
            // A negative offset becomes a slide of the columns to the left over the block:
            // columnStart 4, columnSpan 1, offset -2 turns into SlideRight(..., 2, ..., 2, 1),
            // putting old column 4 at column 2.
            if (columnOffset < 0)
            {
                SlideRight(rowStart, columnStart + columnOffset, rowSpan, -columnOffset, columnSpan);
                return;
            }

            if (columnOffset != 0)
            {
                // copy values to the right
                TValue[,] values = new TValue[rowSpan, columnSpan];

                for (int i = 0; i < rowSpan; i++)
                {
                    for (int j = 0; j < columnSpan; j++)
                    {
                        values[i, j] = Get(rowStart + i, columnStart + j);
                    }
                }

                // copy values to their new location
                for (int i = 0; i < rowSpan; i++)
                {
                    for (int j = 0; j < columnOffset; j++)
                    {
                        Move(rowStart + i, columnStart + columnSpan + j, rowStart + i, columnStart + j);
                    }
                }

                // put back the new values
                for (int i = 0; i < rowSpan; i++)
                {
                    for (int j = 0; j < columnSpan; j++)
                    {
                        Put(values[i, j], rowStart + i, columnStart + columnOffset + j);

                        if (PositionChanged != null)
                        {
                            PositionChanged(values[i, j], rowStart + i, columnStart + columnOffset + j);
                        }
                    }
                }
            }
        }

        private TValue Get(int rowNum, int columnNum)
        {
            CheckBounds(rowNum, columnNum);

            return table[rowNum, columnNum];
        }


        private void Put(TValue value, int rowNum, int columnNum)
        {
            CheckBounds(rowNum, columnNum);

            table[rowNum, columnNum] = value;
        }


        /// <summary>
        /// A flat Array.Copy works here because the column length is unchanged, so in row-major
        /// order each [i, j] keeps its linear position and the added rows start as default;
        /// capacity becomes requestedRows plus GrowthStep.
        /// </summary>
        private void IncreaseRows(int requestedRows)
        {
            TValue[,] newTable = new TValue[requestedRows + GrowthStep, table.GetLength(1)];

            System.Array.Copy(table, newTable, table.GetLength(0) * table.GetLength(1));
            table = newTable;
        }


        /// <summary>
        /// The row stride changes, so cells are copied one by one; only the logical rowCount by
        /// columnCount region carries over, and row capacity is kept.
        /// </summary>
        private void IncreaseColumns(int requestedColumns)
        {
            TValue[,] newTable = new TValue[table.GetLength(0), requestedColumns + GrowthStep];

            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    newTable[i, j] = table[i, j];
                }
            }
            table = newTable;
        }


        /// <summary>
        /// Spare capacity is never reachable because indices are checked against rowCount and
        /// columnCount, not the array size.
        /// </summary>
        private void CheckBounds(int rowNum, int columnNum)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(rowNum >= 0 && rowNum < rowCount);
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(columnNum >= 0 && columnNum < columnCount);
        }
    }
}
