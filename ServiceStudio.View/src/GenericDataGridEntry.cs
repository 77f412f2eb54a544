/*
 * Holds one data grid row as a row number plus its raw column strings, and derives three more
 * views of them on demand: a display copy cut to 50 characters, a per-column flag saying which
 * were cut, and unescaped copies of both the raw and the cut strings. Each derived array is built
 * on first read and cached, so later edits to the raw array are not reflected;
 * UnescapedTrimmedColumns reads TrimmedColumns, which fills that cache too.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Linq;

namespace ServiceStudio.View
{
    public sealed class GenericDataGridEntry
    {
        // Store columns every row
        private readonly string[] columns;
        public readonly int Row;
        private string[] trimmedColumns;
        private bool[] columnIsTrimmed;
        private string[] unescapedColumns;

        private string[] unescapedTrimmedColumns;

        /// <summary>
        /// The array is kept as given, without a null check; the derived getters enumerate it, so a
        /// null array fails with ArgumentNullException on their first read.
        /// </summary>
        public GenericDataGridEntry(int row, string[] columns)
        {
            Row = row;
            this.columns = columns;
        }

        public string[] Columns
        {
            get { return columns; }
        }

        public string[] TrimmedColumns
        {
            get
            {
                if (trimmedColumns == null)
                {
                    trimmedColumns = columns.Select(value =>
                    {
                        if (value != null && value.Length > 50)
                        {
                            // A 60-character value starting with a quote becomes its first 50
                            // characters, then three dots, then a closing quote, 54 characters in
                            // all; values of 50 characters or fewer, and nulls, pass through
                            // unchanged.
                            return value.Substring(0, 50) + "..." + (value[0] == '"' ? "\"" : String.Empty);
                        }
                        else
                        {
                            return value;
                        }
                    }).ToArray();
                }
                return trimmedColumns;
            }
        }

        public bool[] ColumnIsTrimmed
        {
            get
            {
                if (columnIsTrimmed == null)
                {
                    columnIsTrimmed = columns.Select(value =>
                    {
                        // Same 50-character threshold as TrimmedColumns, so each flag lines up
                        // with its cut value.
                        return value != null && value.Length > 50;
                    }).ToArray();
                }
                return columnIsTrimmed;
            }
        }

        public string[] UnescapedColumns
        {
            get
            {
                if (unescapedColumns == null)
                {
                    unescapedColumns = columns.Select(value =>
                        (value ?? String.Empty).WithoutSurroundingQuotes(new[] { '"', '#' }).Replace("\"\"", "\"")
                    ).ToArray();
                }
                return unescapedColumns;
            }
        }

        public string[] UnescapedTrimmedColumns
        {
            get
            {
                if (unescapedTrimmedColumns == null)
                {
                    unescapedTrimmedColumns = TrimmedColumns.Select(value =>
                        (value ?? String.Empty).WithoutSurroundingQuotes(new[] { '"', '#' }).Replace("\"\"", "\"")
                    ).ToArray();
                }
                return unescapedTrimmedColumns;
            }

        }
    }
}
