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
