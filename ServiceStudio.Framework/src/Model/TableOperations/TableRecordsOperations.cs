namespace ServiceStudio.Model.TableOperations
{
    using System.Collections.Generic;
    using ServiceStudio.Model.TableOperations.LayoutGridView;
    using static WebWidgets;

    /// <summary>
    /// TableRecordsOperations
    /// </summary>
    public sealed partial class TableRecordsOperations : TableOperations
    {
        internal WebWidgets.TableRecords tableRecords;
        /// <summary>
        /// Initializes a new instance of the <see cref="TableRecordsOperations"/> class.
        /// </summary>
        /// <param name="layout">The layout.</param>
        /// <param name="tableRecords">The table records.</param>
        public TableRecordsOperations(TableLayoutView layout, WebWidgets.TableRecords tableRecords) : base(layout)
        {
            this.tableRecords = tableRecords;
        }
        /// <summary>
        /// Gets a value indicating whether this instance can change rows.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can change rows; otherwise, <c>false</c>.
        /// </value>
        protected override bool CanChangeRows => false;
        /// <summary>Gets a value indicating whether [delete table when empty].</summary>
        protected override bool DeleteTableWhenEmpty => false;
        /// <summary>
        /// Inserts the first column.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<AbstractCell> InsertFirstColumn()
        {
            List<AbstractCell> cells = new List<AbstractCell>();
            // Every row gets a new cell, including a header row whose header is hidden, so all
            // rows keep the same column count.
            foreach (var row in this.tableRecords.AllRows)
            {
                var cell = row.AddCell();
                // A cell added to a hidden header row is left out of the result; only cells that
                // will be visible are returned to the caller.
                if (!(row is TableRecordsHeaderRow) || this.tableRecords.ShowHeaderEffectiveValue)
                {
                    cells.Add(cell);
                }
            }
            // Empty when the table has no rows; the list is built eagerly so all cells exist
            // before the caller iterates.
            return cells;
        }
    }
}
