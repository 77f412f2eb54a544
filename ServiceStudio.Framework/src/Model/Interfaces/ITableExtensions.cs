namespace ServiceStudio.Model.Interfaces
{
    public static class ITableExtensions
    {
        /// <summary>
        /// Like the Insert method with 2 arguments, but inserts an empty row.
        /// </summary>
        public static void InsertRow<TValue>(this ITable<TValue> table, int insertAt)
        {
            table.InsertRows(insertAt, 1);
        }

        /// <summary>
        /// I've modeled it to work like a list insert: The first inserted row is at index "insertAt". All other rows are appended.
        /// </summary>
        public static void InsertRows<TValue>(this ITable<TValue> table, int insertAt, int howMany)
        {
            // Rows are grown first so every Move target index exists.
            int prevRowCount = table.RowCount;
            table.RowCount += howMany;

            // Walks from the last old row down to insertAt, so each row moves before anything
            // overwrites it. Example: 4 rows, insertAt 1, howMany 2: rows 3,2,1 go to 5,4,3, and
            // rows 1 and 2 are left for the new content.
            for (int row = prevRowCount - 1; row >= insertAt; row--)
            {
                for (int col = 0; col < table.ColumnCount; col++)
                {
                    table.Move(row, col, row + howMany, col);
                }
            }
        }

        /// <summary>
        /// Like the Insert method with 2 arguments, but inserts an empty column.
        /// </summary>
        public static void InsertColumn<TValue>(this ITable<TValue> table, int insertAt)
        {
            table.InsertColumns(insertAt, 1);
        }

        /// <summary>
        /// I've modeled it to work like a list insert: The first inserted column is at index "insertAt". All other columns are appended.
        /// </summary>
        public static void InsertColumns<TValue>(this ITable<TValue> table, int insertAt, int howMany)
        {
            // Columns are grown first, for the same reason as rows in InsertRows.
            int prevColumnCount = table.ColumnCount;
            table.ColumnCount += howMany;

            for (int row = 0; row < table.RowCount; row++)
            {
                // Runs right to left, so no column is overwritten before it has moved.
                for (int col = prevColumnCount - 1; col >= insertAt; col--)
                {
                    table.Move(row, col, row, col + howMany);
                }
            }
        }

        /// <summary>
        /// Like the DeleteRows method with 2 arguments, but deletes just 1 row.
        /// </summary>
        public static void DeleteRow<TValue>(this ITable<TValue> table, int deleteAt)
        {
            table.DeleteRows(deleteAt, 1);
        }

        /// <summary>
        /// I've modeled it to work like a list remove: 1st removed row is at index "deleteAt", to the tune of "howMany" rows that are removed.
        /// The last "howMany" rows will be reset.
        /// </summary>
        public static void DeleteRows<TValue>(this ITable<TValue> table, int deleteAt, int howMany)
        {
            // Walks upward, moving each kept row howMany places up into the gap. Example: 6 rows,
            // deleteAt 1, howMany 2: rows 3,4,5 go to 1,2,3.
            for (int i = deleteAt + howMany; i < table.RowCount; i++)
            {
                for (int j = 0; j < table.ColumnCount; j++)
                {
                    table.Move(i, j, i - howMany, j);
                }
            }

            // Clears the last howMany rows before shrinking, so no stale values stay behind if the
            // table grows again.
            for (int i = 0; i < howMany; i++)
            {
                for (int j = 0; j < table.ColumnCount; j++)
                {
                    table[table.RowCount - i - 1, j] = default(TValue);
                }
            }

            // The count shrinks only after all moves and resets, because both loops index by the
            // old RowCount.
            table.RowCount -= howMany;
        }

        /// <summary>
        /// Like the DeleteColumns method with 2 arguments, but deletes just 1 column.
        /// </summary>
        public static void DeleteColumn<TValue>(this ITable<TValue> table, int deleteAt)
        {
            table.DeleteColumns(deleteAt, 1);
        }

        /// <summary>
        /// I've modeled it to work like a list remove: 1st removed column is at index "deleteAt", to the tune of "howMany" columns that are removed.
        /// The last "howMany" columns will be reset.
        /// </summary>
        public static void DeleteColumns<TValue>(this ITable<TValue> table, int deleteAt, int howMany)
        {
            for (int i = 0; i < table.RowCount; i++)
            {
                // Walks left to right, so each column moves before its old slot is reused.
                for (int j = deleteAt + howMany; j < table.ColumnCount; j++)
                {
                    table.Move(i, j, i, j - howMany);
                }
            }

            // Resets the trailing howMany columns while ColumnCount still covers them.
            for (int i = 0; i < table.RowCount; i++)
            {
                for (int j = 0; j < howMany; j++)
                {
                    table[i, table.ColumnCount - j - 1] = default(TValue);
                }
            }

            table.ColumnCount -= howMany;
        }
    }
}
