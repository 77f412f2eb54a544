namespace ServiceStudio.Model.TableOperations
{
    using ServiceStudio.Model.TableOperations.LayoutGridView;

    /// <summary>
    /// Table operations of a single-record table (ShowRecord, EditRecord): each row holds caption and value cells,
    /// one pair per row with DisplayColumns One (SingleColumn), two pairs with Two (DualColumn). Rows can be added,
    /// moved and deleted; the caption/value columns are set by DisplayColumns, not by column operations.
    /// </summary>
    public abstract class SingleRecordTableOperations : TableOperations, ISingleRecordTableOperations
    {
        protected readonly WebWidgets.AbstractSingleRecordTable table;

        protected SingleRecordTableOperations(TableLayoutView layout, WebWidgets.AbstractSingleRecordTable table) : base(layout)
        {
            this.table = table;
        }

        protected override bool CanChangeColumns => false;

        /// <summary>
        /// Drops the table's cached layout (and these operations with it), so the layout is rebuilt from the rows, and
        /// then normalizes the table over the rebuilt layout.
        /// </summary>
        public void RebuildTableLayoutAndNormalizeTable()
        {
            table.OnTableLayoutChange();
            ((SingleRecordTableOperations)table.TableOperations).NormalizeTable();
        }

        /// <summary>
        /// An item is a caption/value pair of the record; the rows that hold the selected items' cells are deleted (with
        /// DualColumn this takes the other pair of such a row too), under the same rules as DeleteRow.
        /// </summary>
        public System.Boolean CanDeleteItem(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection)
        {
            return CanDeleteRow(System.Linq.Enumerable.Cast<WebWidgets.AbstractCell>(selection));
        }

        public System.Collections.Generic.IEnumerable<WebWidgets.AbstractCell> DeleteItem(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection)
        {
            return DeleteRow(System.Linq.Enumerable.Cast<WebWidgets.AbstractCell>(selection));
        }

        /// <summary>
        /// A new item is a new row of caption/value cells, inserted before or after the rows that hold the selected
        /// items' cells, under the same rules as InsertRowBefore and InsertRowAfter; the new row's cells are returned.
        /// </summary>
        public System.Boolean CanInsertItemBefore(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection)
        {
            return CanInsertRowBefore(System.Linq.Enumerable.Cast<WebWidgets.AbstractCell>(selection));
        }

        public System.Boolean CanInsertItemAfter(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection)
        {
            return CanInsertRowAfter(System.Linq.Enumerable.Cast<WebWidgets.AbstractCell>(selection));
        }

        public System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> InsertItemBefore(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection)
        {
            return System.Linq.Enumerable.Cast<WebWidgets.AbstractSingleRecordCell>(InsertRowBefore(System.Linq.Enumerable.Cast<WebWidgets.AbstractCell>(selection)));
        }

        public System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> InsertItemAfter(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection)
        {
            return System.Linq.Enumerable.Cast<WebWidgets.AbstractSingleRecordCell>(InsertRowAfter(System.Linq.Enumerable.Cast<WebWidgets.AbstractCell>(selection)));
        }

        /// <summary>
        /// Moving an item up or down moves the rows that hold the selected items' cells, under the same rules as
        /// MoveRowUp and MoveRowDown; the moved cells are returned.
        /// </summary>
        public System.Boolean CanMoveItemUp(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection)
        {
            return CanMoveRowUp(System.Linq.Enumerable.Cast<WebWidgets.AbstractCell>(selection));
        }

        public System.Boolean CanMoveItemDown(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection)
        {
            return CanMoveRowDown(System.Linq.Enumerable.Cast<WebWidgets.AbstractCell>(selection));
        }

        public System.Collections.Generic.IEnumerable<WebWidgets.AbstractCell> MoveItemUp(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection)
        {
            return MoveRowUp(System.Linq.Enumerable.Cast<WebWidgets.AbstractCell>(selection));
        }

        public System.Collections.Generic.IEnumerable<WebWidgets.AbstractCell> MoveItemDown(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection)
        {
            return MoveRowDown(System.Linq.Enumerable.Cast<WebWidgets.AbstractCell>(selection));
        }
    }

    public sealed class SingleColumn : SingleRecordTableOperations
    {
        public SingleColumn(TableLayoutView layout, WebWidgets.AbstractSingleRecordTable table) : base(layout, table) { }
    }

    public sealed class DualColumn : SingleRecordTableOperations
    {
        public DualColumn(TableLayoutView layout, WebWidgets.AbstractSingleRecordTable table) : base(layout, table) { }
    }
}
