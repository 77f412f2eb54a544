using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to "TableRecordsWidget". Columns span the header row and every data row, so add, move and
/// delete act on both. AddNewColumn defaults moveToIndex to -1 when no position is given.
/// MoveColumn returns null when the move does not succeed.
/// </summary>
[WidgetDescriptor("TableRecordsWidget")]
public interface ITableRecordsWidgetDescriptor : IWidgetWithChildrenDescriptor
{
    /// <summary>
    /// Gets the header row placeholder widget.
    /// </summary>
    /// <param name="widget">The Table Records Widget.</param>
    IPlaceholderWidget GetHeaderRowPlaceholder(ICustomWidget widget);

    /// <summary>
    /// Gets the row placeholder widget.
    /// </summary>
    /// <param name="widget">The Table Records Widget.</param>
    IPlaceholderWidget GetRowPlaceholder(ICustomWidget widget);

    /// <summary>
    /// Adds a column to the relative widget.
    /// </summary>
    /// <param name="table">TableRecordsWidget</param>
    /// <param name="moveToIndex">The position in the table header and row widgets where we want to add the new column</param>
    /// <returns>The added column header (header cell widget).</returns>
    ICustomWidget AddNewColumn(ICustomWidget table, int moveToIndex = -1);

    /// <summary>
    /// Moves the widget determined by the cell widget by one space in the desired direction (left or right).
    /// If an element is moved to a position that is beyond the normal table limits,
    /// it will be incrementally added to the table along with cells for all the rows in the table widget (only channels supported).
    /// </summary>
    /// <param name="table">TableRecordsWidget</param>
    /// <param name="cellWidget">RowCellWidget or HeaderCellWidget</param>
    /// <param name="moveLeft"></param>
    /// <returns>If successful, returns the moved widget, otherwise null</returns>
    IWidget MoveColumn(ICustomWidget table, ICustomWidget cellWidget, bool moveLeft);

    /// <summary>
    /// Deletes a column from the table.
    /// </summary>
    /// <param name="table">TableRecordsWidget</param>
    /// <param name="cell">RowCellWidget or HeaderCellWidget</param>
    void DeleteColumn(ICustomWidget table, ICustomWidget cell);

    /// <summary>
    /// Checks if the headers are visible.
    /// </summary>
    bool ShowHeader(ICustomWidget widget);

    /// <summary>
    /// Reports whether the table is shown expanded inside the editor.
    /// </summary>
    bool ExpandedInEditor(ICustomWidget widget);

    /// <summary>
    /// Source is set from text but read back as an expression, so the set value is expression text.
    /// </summary>
    void SetSource(ICustomWidget widget, string value);

    /// <summary>
    /// Returns the source as an expression, the counterpart of SetSource.
    /// </summary>
    IExpression GetSource(ICustomWidget widget);
}
