using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Telemetry collected while the grid view is set up.
    /// </summary>
    public class SetupViewGridTelemetry
    {
        /// <summary>
        /// Tells if the grid during setup has some invalid items
        /// </summary>
        public bool HasInvalidItems { get; set; }
    }

    /// <summary>
    /// Presenter interface of a Data Grid (DataGridView)
    /// </summary>
    public interface IDataGridPresenter<ObjectType> : IBasePresenter, IDisposable
    {
        #region Events
        /// <summary>
        /// Generic grid presenter; the behaviors supply columns, cells and filtering.
        /// </summary>
        event Action SelectionChanged;
        /// <summary>
        /// The string argument identifies the clicked column.
        /// </summary>
        event Action<DataGridItem<ObjectType>, string> ItemDoubleClicked;
        event Action<string, string> FooterButtonClicked;
        event Action<string, string> FooterButtonSelectedOptionChanged;
        event Action FooterClickableTextClicked;
        /// <summary>
        /// The argument is the new text of the footer input.
        /// </summary>
        event Action<string> FooterInputValueChanged;
        event CellIconClickedHandler<ObjectType> CellIconClicked;
        event Action<DataGridItem<ObjectType>, DataGridColumn> CellRightClicked;

        event Action<DataGridItem<ObjectType>, DataGridColumn> CellEditionStarted;
        /// <summary>
        /// Raised on each edit; CellEditionEnded carries the final value.
        /// </summary>
        event Action<DataGridItem<ObjectType>, DataGridColumn, string> CellValueChanged;
        event Action<DataGridItem<ObjectType>, DataGridColumn, string> CellEditionEnded;
        #endregion

        #region Properties
        /// <summary>
        /// Scroll positions can be saved and restored across refreshes.
        /// </summary>
        double HorizontalScrollPosition { get; set; }
        double VerticalScrollPosition { get; set; }

        IEnumerable<DataGridItem<ObjectType>> RootItems { get; }
        int RootItemsCount { get; }
        IEnumerable<DataGridItem<ObjectType>> SelectedItems { get; }
        ReadOnlyCollection<DataGridColumn> Columns { get; }

        /// <summary>
        /// Setting this replaces the current row order.
        /// </summary>
        IEnumerable<DataGridItem<ObjectType>> SortedItems { get; set; }

        /// <summary>
        /// The cell being edited, if any.
        /// </summary>
        CellIdentifier CellInEdition { get; }
        #endregion

        #region Operations
        /// <summary>
        /// Fits the datagrid columns size to the available width
        /// </summary>
        void FitToAvailableWidth();

        void RefreshData(IEnumerable<ObjectType> newObjects);

        DataGridItem<ObjectType> GetItem(Func<ObjectType, bool> condition);

        /// <summary>
        /// itemKey is the row key, as used by GetFilteredRowKeys.
        /// </summary>
        DataGridItem<ObjectType> GetItemByKey(string itemKey);

        /// <summary>
        /// Unselects all items
        /// </summary>
        void UnselectAll();

        /// <summary>
        /// Selects the next branch root (if possible)
        /// </summary>
        void SelectNext();

        /// <summary>
        /// Selects the previous branch root (if possible)
        /// </summary>
        void SelectPrevious();

        /// <summary>
        /// Returns true when the grid handled the key, so it is not passed on.
        /// </summary>
        bool KeyPressed(ShortcutKey key);

        void DoubleClickCell(int rowIndex, int columnIndex);
        /// <summary>
        /// x and y are where the menu opens.
        /// </summary>
        void ShowContextMenu(IEnumerable<InteractionItem> interactionItems, double x, double y, double token);
        void NotifyViewActivated();
        void ChangeSelection(IEnumerable<DataGridItem<ObjectType>> newSelection);
        void RefreshColumns();
        void RefreshRows();

        /// <summary>
        /// Refreshes the DataGrid rows
        /// </summary>
        void FilterRows();

        /// <summary>
        /// Refreshes the datagrid without actually reloading all the data. It makes incremental changes instead.
        /// Please note the objects to add are assumed to be inserted at the end of the collection. If this is not the case,
        /// please us the complete refresh method (Data variable)
        /// </summary>
        /// <param name="objectsToRemove">The objects to remove/</param>
        /// <param name="objectsToAdd">The objects to be added</param>
        /// <param name="objectsToUpdate">The objects to be updated</param>
        void PartiallyRefreshData(IEnumerable<ObjectType> objectsToRemove = null, IEnumerable<ObjectType> objectsToAdd = null, IEnumerable<ObjectType> objectsToUpdate = null);

        void RefreshFooter();

        void RefreshNotice();

        /// <summary>
        /// Clear the list rows that are invalid.
        /// If the list is empty nothing happens
        /// </summary>
        void ClearInvalidItems();

        /// <summary>
        /// Clear the list passed in the Constructor
        /// </summary>
        void ClearItems();
        #endregion

        #region Columns
        /// <summary>
        /// The comparer follows the usual convention: negative, zero or positive.
        /// </summary>
        void AddColumn(DataGridColumn column, Func<ObjectType, ObjectType, int> sortComparer);

        void ChangeColumnHeader(string columnId, string newHeader);

        void SetColumnIsEditable(string columnId, bool isEditable);

        /// <summary>
        /// Remove columns before the grid is set up again.
        /// </summary>
        void ClearColumns();
        #endregion

        #region RootItems
        /// <summary>
        /// Returns the new row that wraps obj.
        /// </summary>
        DataGridItem<ObjectType> AddRootItem(ObjectType obj);

        void RemoveRootItem(DataGridItem<ObjectType> item);

        DataGridItem<ObjectType> GetRootItem(ObjectType obj);
        #endregion

        #region Presenter Behaviors
        /// <summary>
        /// Calls the behaviors' column and footer setup.
        /// </summary>
        void SetupView();
        #endregion

        /// <summary>
        /// A null direction removes sorting from the column.
        /// </summary>
        void Sort(string columnKey, ListSortDirection? sortDirection);
    }
}
