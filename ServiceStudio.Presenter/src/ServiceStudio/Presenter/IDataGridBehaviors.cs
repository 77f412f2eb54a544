using System.Collections.Generic;

using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Represents the behaviors of a Data Grid supported by data type <see cref="ObjectType"/>
    /// </summary>
    /// <typeparam name="ObjectType"></typeparam>
    public interface IDataGridBehaviors<ObjectType>
    {
        #region Table Behaviors
        #region Layout
        /// <summary>
        /// Layout flags are read when the grid view is set up.
        /// </summary>
        bool IsTableLayoutFixed { get; }
        bool IsColumnsSortEnabled { get; }
        bool IsColumnsResizeEnabled { get; }
        SelectionType SelectionType { get; }
        bool IsEditionEnabled { get; }
        bool ShowGridHeader { get; }
        bool ShowGridHeaderTooltip { get; }
        /// <summary>
        /// When true the grid scrolls to the last row.
        /// </summary>
        bool ShouldScrollToLastRow { get; }
        #endregion
        #region MessagesAndTitle
        /// <summary>
        /// Shown when there are rows to show but none pass, or when the data is empty.
        /// </summary>
        string NoDataMessage { get; }
        string NoColumnsMessage { get; }
        string Title { get; }
        HeaderTitleType TitleType { get; }
        Icon HeaderIcon { get; }
        bool ShowFilter { get; }
        string FilterPlaceholder { get; }
        bool AutoFocusFilterOnStart { get; }
        /// <summary>
        /// Whether the header shows a feedback entry.
        /// </summary>
        bool HasGiveUsFeedback { get; }
        #endregion
        bool AutoSortItems { get; }
        RowsDisplayType RowsDisplayType { get; }
        DisplayMode DisplayMode { get; }
        bool EnterKeyToMoveToSiblingNode { get; }

        /// <summary>
        /// Virtualization creates only visible rows; use it for large lists.
        /// </summary>
        bool UseVirtualization { get; }
        /// <summary>
        /// When true, filtering goes through GetFilteredRowKeys instead of the searchable columns.
        /// </summary>
        bool UseCustomFiltering { get; }

        bool HasChildren(ObjectType obj);
        IEnumerable<ObjectType> GetChildren(ObjectType obj);
        /// <summary>
        /// Checks obj against the full new set, for example to find duplicates.
        /// </summary>
        bool ItemIsValid(IEnumerable<ObjectType> newObjects, ObjectType obj);

        /// <summary>
        /// Ids of the columns the filter text is matched against.
        /// </summary>
        string[] SearchableColumnsIds();

        object GetCellValue(DataGridItem<ObjectType> row, DataGridColumn column); //Return value can be a object
        string GetTooltip(DataGridItem<ObjectType> row, DataGridColumn column); //Return value can be null (no tooltip)
        (string url, string coordinates, DataGridViewCellLinkPosition position) GetCellLink(DataGridItem<ObjectType> row, DataGridColumn column); //Return value can be a null (no Link)
        DataGridCellExtraInfo GetCellExtraInfo(DataGridItem<ObjectType> row, DataGridColumn column); //Return value can be a null (no extra information)
        CellDecoration GetCellDecoration(DataGridItem<ObjectType> row, DataGridColumn column);
        DataGridCellEditionInfo GetCellEditionInfo(DataGridItem<ObjectType> row, DataGridColumn column);
        PredefinedValue[] GetCellEditionPredefinedValues(DataGridItem<ObjectType> row, DataGridColumn column);
        /// <summary>
        /// Returns the keys of the rows that pass the filter; every key returned must be one of the
        /// given row keys.
        /// </summary>
        string[] GetFilteredRowKeys(IEnumerable<(string rowkey, DataGridItem<ObjectType> obj)> rowsToFilter);
        Icon GetCellIcon(DataGridItem<ObjectType> row, DataGridColumn column);
        object GetCellObject(DataGridItem<ObjectType> row, DataGridColumn column);
        bool IsSummary(DataGridItem<ObjectType> row);
        bool IsMarkedAsHidden(DataGridItem<ObjectType> row);
        bool IsDisabledNode(DataGridItem<ObjectType> row, DataGridColumn column);

        #region Telemetry
        /// <summary>
        /// Gets the Data Grid data used in Telemetry.
        /// The Datagrid MUST override this method to be able to report the Data Grid correctly
        /// </summary>
        /// <returns></returns>
        DataGridTelemetry GetTelemetryData();
        #endregion

        DataGridFooter GetFooter();

        DataGridNotice GetNotice();

        /// <summary>
        /// Gets the maximum number of rows visible before displaying the scrollbar.
        /// A null value means that the datagrid will always display all the rows without a scrollbar.
        /// </summary>
        int? MaxVisibleRows { get; }
        #endregion

        #region Presenter Behaviors
        /// <summary>
        /// Must run before rows are shown so that cells have columns to match.
        /// </summary>
        void SetupDataGridColumns();

        void SetupViewFooter();
        #endregion
    }
}
