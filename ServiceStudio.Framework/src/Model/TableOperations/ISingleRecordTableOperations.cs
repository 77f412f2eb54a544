/*
 * Declares the single-record table operations, extending ITableOperations: a layout rebuild
 * followed by table normalization, plus paired Can and do methods for deleting, inserting and
 * moving items. Each pair takes the same selection of single-record cells. A caller can therefore
 * ask the Can method first and call the matching operation only when it answers true.
 */
namespace ServiceStudio.Model.TableOperations
{
    public interface ISingleRecordTableOperations : ITableOperations
    {
        /// <summary>
        /// Rebuilds the layout of a table with a single record and then normalizes the table.
        /// </summary>
        void RebuildTableLayoutAndNormalizeTable();
        /// <summary>
        /// Each Can method here matches the operation of the same name below.
        /// </summary>
        System.Boolean CanDeleteItem(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection);
        System.Collections.Generic.IEnumerable<WebWidgets.AbstractCell> DeleteItem(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection);
        System.Boolean CanInsertItemBefore(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection);
        System.Boolean CanInsertItemAfter(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection);
        /// <summary>
        /// Insert returns single-record cells, while delete and move return the more general
        /// AbstractCell.
        /// </summary>
        System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> InsertItemBefore(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection);
        System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> InsertItemAfter(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection);
        System.Boolean CanMoveItemUp(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection);
        System.Boolean CanMoveItemDown(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection);
        /// <summary>
        /// Pairs with CanMoveItemUp; MoveItemDown pairs with CanMoveItemDown.
        /// </summary>
        System.Collections.Generic.IEnumerable<WebWidgets.AbstractCell> MoveItemUp(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection);
        System.Collections.Generic.IEnumerable<WebWidgets.AbstractCell> MoveItemDown(System.Collections.Generic.IEnumerable<WebWidgets.AbstractSingleRecordCell> selection);
    }
}
