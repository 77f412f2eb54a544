/*
 * Stores a grid as a list of rows that each grow on demand, so a cell can be written without
 * sizing the table first. RowCount and ColumnCount are read-only high-water marks raised on every
 * read and write, and reads of never-written cells return default without allocating. Resizing,
 * moving, sliding and the table events are not supported and throw NotSupportedException.
 */
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.TableOperations
{
    public class AutoRedimTable<TValue> : ITable<TValue>
    {
        private int rowCount;
        private int columnCount;

        /// <summary>
        /// Rows can differ in length; each reaches only as far as its highest written column.
        /// </summary>
        private IList<IList<TValue>> rows = new List<IList<TValue>>();

        public AutoRedimTable()
        {
        }

        public int RowCount
        {
            get { return rowCount; }
            set { throw new NotSupportedException(); }
        }

        public int ColumnCount
        {
            get { return columnCount; }
            set { throw new NotSupportedException(); }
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

        private TValue Get(int rowNum, int columnNum)
        {
            CheckBounds(rowNum, columnNum);

            // Missing rows and cells past the end of a short row both read as default.
            if (rowNum >= this.rows.Count)
            {
                return default(TValue);
            }

            IList<TValue> row = this.rows[rowNum];

            if (columnNum >= row.Count)
            {
                return default(TValue);
            }

            return row[columnNum];
        }

        /// <summary>
        /// Pads the row list and then the target row just enough to reach the cell: with 2 stored
        /// rows, writing row 4 adds three empty rows, and a count of zero or less adds none.
        /// </summary>
        private void Put(TValue value, int rowNum, int columnNum)
        {
            CheckBounds(rowNum, columnNum);

            int missingRows = rowNum - this.rows.Count + 1;

            for (int i = 0; i < missingRows; i++)
            {
                this.rows.Add(new List<TValue>());
            }

            IList<TValue> row = this.rows[rowNum];

            int missingColumns = columnNum - row.Count + 1;

            for (int i = 0; i < missingColumns; i++)
            {
                row.Add(default(TValue));
            }

            row[columnNum] = value;
        }

        /// <summary>
        /// Widens the counts even on reads, so reading (9, 0) on an empty table leaves RowCount at
        /// 10 while nothing is stored.
        /// </summary>
        private void CheckBounds(int rowNum, int columnNum)
        {
            this.rowCount = Math.Max(this.rowCount, rowNum + 1);
            this.columnCount = Math.Max(this.columnCount, columnNum + 1);
        }

        #region ITable<TValue> Members


        event TablePositionChanged<TValue> ITable<TValue>.PositionChanged
        {
            add { throw new NotSupportedException(); }
            remove { throw new NotSupportedException(); }
        }

        event TableSizeChanged<TValue> ITable<TValue>.SizeChanged
        {
            add { throw new NotSupportedException(); }
            remove { throw new NotSupportedException(); }
        }

        void ITable<TValue>.Move(int fromRow, int fromColumn, int toRow, int toColumn)
        {
            throw new NotSupportedException();
        }

        void ITable<TValue>.SlideDown(int rowStart, int columnStart, int rowSpan, int columnSpan, int rowOffset)
        {
            throw new NotSupportedException();
        }

        void ITable<TValue>.SlideRight(int rowStart, int columnStart, int rowSpan, int columnSpan, int columnOffset)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
