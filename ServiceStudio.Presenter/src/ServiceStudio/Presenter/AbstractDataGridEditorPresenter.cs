using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Presenter
{
    public abstract class AbstractDataGridEditorPresenter<ObjectType> : AbstractEditorPresenter, IDataGridEditorPresenter<ObjectType>, IDataGridBehaviors<ObjectType>
    {
        /// <summary>
        /// This pattern picks the index out of an array path segment in GetCellValue. It is created
        /// once and shared by every instance of each closed generic type.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex indexRegex = new System.Text.RegularExpressions.Regex(StringResources.LookupString(27592));
        /// <summary>
        /// The view interface of this presenter.
        /// </summary>
        protected readonly IDataGridView view;
        /// <summary>
        /// The underlying grid presenter.
        /// </summary>
        private readonly IDataGridPresenter<ObjectType> dataGridPresenter;
        /// <summary>
        /// The text selection is only stored here and is not passed to the inner grid.
        /// </summary>
        private TextSelection textSelection;
        public AbstractDataGridEditorPresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, IDataGridView view)
            : base(id, parentPresenter, mergeContext, view)
        {
            // The view is kept so that subclasses and the unsubscribe step can reach it directly,
            // apart from the inner grid.
            this.view = view;
            // The inner grid's id is derived from this presenter's id. This presenter passes
            // itself as the behaviour source, so the grid calls back into the members in the
            // IDataGridBehaviors region below.
            dataGridPresenter = PresenterFactory.Current.CreateDataGridPresenter<ObjectType>(id + StringResources.LookupString(27569), this, view, null, CSATSource.Generic);
        }
        /// <summary>
        /// Event triggered when the selection of rows changes.
        /// </summary>
        public event Action SelectionChanged;

        /// <inheritdoc />
        public override TextSelection TextSelection
        {
            get => textSelection;
            // The value is stored as given, and null is accepted.
            set => textSelection = value;
        }

        /// <inheritdoc />
        public override double HorizontalScrollPosition
        {
            // The scroll positions belong to the inner grid, so saving and restoring them goes
            // straight through to it.
            get { return dataGridPresenter.HorizontalScrollPosition; }
            set { dataGridPresenter.HorizontalScrollPosition = value; }
        }

        /// <inheritdoc />
        public override double VerticalScrollPosition
        {
            get { return dataGridPresenter.VerticalScrollPosition; }
            set { dataGridPresenter.VerticalScrollPosition = value; }
        }

        /// <summary>
        /// The root items of this grid.
        /// </summary>
        public IEnumerable<DataGridItem<ObjectType>> RootItems
        {
            get { return dataGridPresenter.RootItems; }
        }

        /// <summary>
        /// The number of root items of this grid.
        /// </summary>
        public int RootItemsCount
        {
            get { return dataGridPresenter.RootItemsCount; }
        }

        /// <summary>
        /// The rows selected in the grid.
        /// </summary>
        public IEnumerable<DataGridItem<ObjectType>> SelectedItems
        {
            get { return dataGridPresenter.SelectedItems; }
        }

        /// <summary>
        /// The columns of this grid.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<DataGridColumn> Columns
        {
            get { return dataGridPresenter.Columns; }
        }

        /// <summary>
        /// The flat list of sorted rows (including children).
        /// </summary>
        public IEnumerable<DataGridItem<ObjectType>> SortedItems
        {
            get { return dataGridPresenter.SortedItems; }
            set { dataGridPresenter.SortedItems = value; }
        }

        /// <summary>
        /// The data display mode.
        /// </summary>
        protected virtual DisplayMode DisplayMode
        {
            // The members from here to MaxVisibleRows are the default look and behaviour of the
            // grid. Subclasses override them, and the inner grid reads them through the explicit
            // interface members below.
            get { return DisplayMode.Default; }
        }

        /// <summary>
        /// <c>true</c> if the grid layout is fixed.
        /// </summary>
        protected virtual bool IsTableLayoutFixed
        {
            get { return true; }
        }

        /// <summary>
        /// <c>true</c> if the sorting of the grid's columns is enabled.
        /// </summary>
        protected virtual bool IsColumnsSortEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// <c>true</c> if the resizing of the grid's columns is enabled.
        /// </summary>
        protected virtual bool IsColumnsResizeEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// The grid's row selection type.
        /// </summary>
        protected virtual SelectionType SelectionType
        {
            get { return SelectionType.SingleRowSelection; }
        }

        /// <summary>
        /// <c>true</c> if edition is enabled in the grid.
        /// </summary>
        protected virtual bool IsEditionEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// <c>true</c> if the grid display a header.
        /// </summary>
        protected virtual bool ShowGridHeader
        {
            get { return true; }
        }

        /// <summary>
        /// <c>true</c> if the grid header items have tooltips.
        /// </summary>
        protected virtual bool ShowGridHeaderTooltip
        {
            get { return false; }
        }

        /// <summary>
        /// <c>true</c> if the grid should scroll to its last row when the number of rows changes.
        /// </summary>
        protected virtual bool ShouldScrollToLastRow
        {
            get { return false; }
        }

        /// <summary>
        /// The no data available message.
        /// </summary>
        protected virtual string NoDataMessage
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// The no columns available message.
        /// </summary>
        protected virtual string NoColumnsMessage
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// The grid's title, can be an empty string if no title.
        /// </summary>
        protected virtual string Title
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// The grid's title type.
        /// </summary>
        protected virtual HeaderTitleType TitleType
        {
            get { return HeaderTitleType.Default; }
        }

        /// <summary>
        /// The grid's icon.
        /// </summary>
        protected virtual Icon HeaderIcon
        {
            get { return Icon.Empty; }
        }

        /// <summary>
        /// If <c>true</c>, displays an input filter control.
        /// </summary>
        protected virtual bool ShowFilter
        {
            get { return false; }
        }

        /// <summary>
        /// The placeholder of the input filter, if the filter is enabled.
        /// </summary>
        protected virtual string FilterPlaceholder
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// If <c>true</c>, the filter gets focused in the beginning.
        /// </summary>
        protected virtual bool AutoFocusFilterOnStart
        {
            get { return false; }
        }

        /// <summary>
        /// If <c>true</c>, the root items are automatically sorted.
        /// </summary>
        protected virtual bool AutoSortItems
        {
            get { return true; }
        }

        /// <summary>
        /// If <c>true</c>, the enter key can be used to move to (previous/next) sibling nodes.
        /// </summary>
        protected virtual bool EnterKeyToMoveToSiblingNode
        {
            get { return false; }
        }

        /// <summary>
        /// If <c>false</c>, the grid won't use virtualization. It's recommended to use only when rendering lots of items and no scroll is needed.
        /// </summary>
        protected virtual bool UseVirtualization
        {
            get { return true; }
        }

        /// <summary>
        /// If <c>false</c>, rows are filtered by <see cref="IDataGridBehaviors&lt;ObjectType&gt;.GetFilteredRowKeys"/>
        /// </summary>
        protected virtual bool UseCustomFiltering
        {
            // This only matters when a subclass also overrides GetFilteredRowsKeys. The default
            // returns no keys.
            get { return false; }
        }

        /// <summary>
        /// The maximum number of rows to be displayed.
        /// </summary>
        protected virtual int? MaxVisibleRows
        {
            // A null value sets no row limit.
            get { return null; }
        }

        /// <inheritdoc />
        public override void Activate()
        {
            // On activation, the columns are fitted to the width available, since the panel size
            // may have changed while it was inactive.
            dataGridPresenter.FitToAvailableWidth();
        }

        /// <inheritdoc />
        public virtual void RefreshData(IEnumerable<ObjectType> newObjects)
        {
            dataGridPresenter.RefreshData(newObjects);
        }

        /// <inheritdoc />
        public virtual void PartiallyRefreshData(IEnumerable<ObjectType> objectsToRemove = null, IEnumerable<ObjectType> objectsToAdd = null, IEnumerable<ObjectType> objectsToUpdate = null)
        {
            // Any of the three sets may be null, and a null set is passed on unchanged to the
            // inner grid.
            dataGridPresenter.PartiallyRefreshData(objectsToRemove, objectsToAdd, objectsToUpdate);
        }

        /// <inheritdoc />
        public DataGridItem<ObjectType> GetItem(Func<ObjectType, bool> condition)
        {
            return dataGridPresenter.GetItem(condition);
        }

        /// <inheritdoc />
        public DataGridItem<ObjectType> GetItemByKey(string rowkey)
        {
            return dataGridPresenter.GetItemByKey(rowkey);
        }

        /// <summary>
        /// Unselects all grid rows, if the selection is enabled.
        /// </summary>
        public void UnselectAll()
        {
            dataGridPresenter.UnselectAll();
        }

        /// <summary>
        /// Selects the next row, focuses the item.
        /// </summary>
        public void SelectNext()
        {
            dataGridPresenter.SelectNext();
        }

        /// <summary>
        /// Selects the previous row, focuses the item.
        /// </summary>
        public void SelectPrevious()
        {
            dataGridPresenter.SelectPrevious();
        }

        /// <summary>
        /// Filter rows based on filtered text
        /// </summary>
        public void FilterRows()
        {
            dataGridPresenter.FilterRows();
        }

        /// <inheritdoc />
        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            // The inner grid always sees the key first, even when the key is then handled here or
            // sent to the base class.
            dataGridPresenter.KeyPressed(key);
            // While a cell is being edited, only the built-in text editing shortcuts go on to the
            // base handling. Any other key stops here and reports not handled, so editor shortcuts
            // do not fire while text is being typed.
            if (IsCellInEdition() && !AbstractEditorPresenter.HandleBuiltinTextEditionShortcut(key))
            {
                return false;
            }

            return base.InnerOnKeyPressed(key, checkParent);
        }

        /// <summary>
        /// Double clicks the cell at the given position.
        /// </summary>
        /// <param name="rowIndex">The row index of the cell.</param>
        /// <param name="columnIndex">The column index of the cell.</param>
        [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscateAttribute]
        internal void DoubleClickCell(int rowIndex, int columnIndex)
        {
            dataGridPresenter.DoubleClickCell(rowIndex, columnIndex);
        }

        /// <summary>
        /// Sorts the rows by the given column.
        /// </summary>
        /// <param name="columnId">The identifier of the column to sort by.</param>
        /// <param name="direction">The sort direction.</param>
        internal void SortRows(string columnId, ListSortDirection? direction)
        {
            dataGridPresenter.Sort(columnId, direction);
        }

        /// <summary>
        /// Event handler invoked when a data grid button was clicked.
        /// </summary>
        /// <param name="id">The identifier of the clicked button.</param>
        /// <param name="option">The option of the button, only set in button groups.</param>
        protected virtual void OnFooterButtonClicked(string id, string option) { }

        /// <summary>
        /// Event handler invoked when a data grid button selected option changed.
        /// </summary>
        /// <param name="buttonId">The identifier of the button with the selected option.</param>
        /// <param name="option">The newly selected option.</param>
        protected virtual void OnFooterButtonSelectedOptionChanged(string buttonId, string option) { }

        /// <summary>
        /// Event handler invoked when a data grid clickable text was clicked.
        /// </summary>
        protected virtual void OnFooterClickableTextClicked() { }

        /// <summary>
        /// Event handler invoked when a data grid input value changed.
        /// </summary>
        /// <param name="newValue">The new value of the clicked input.</param>
        protected virtual void OnFooterInputValueChanged(string newValue) { }

        /// <summary>
        /// Event handler invoked when a row cell icon was clicked.
        /// </summary>
        /// <param name="iconId">The icon identifier.</param>
        /// <param name="rowKey">The row key.</param>
        /// <param name="columnKey">The column key.</param>
        /// <param name="x">The x coordinate of the location where to show this window.</param>
        /// <param name="y">The y coordinate of the location where to show this window.</param>
        /// <param name="token">Affine matrix identifier</param>
        protected virtual void OnCellIconClicked(string iconId, DataGridItem<ObjectType> rowKey, string columnKey, double x, double y, double token) { }

        /// <summary>
        /// Event handler invoked when the grid detects a mouse double click over an item.
        /// </summary>
        /// <param name="item">Tree item where the mouse is hovering</param>
        /// <param name="columnId">Column Id where the item is placed in</param>
        protected virtual void OnItemDoubleClick(DataGridItem<ObjectType> item, string columnId)
        {
            // Double-click is treated first as an Enter key press through the normal shortcut
            // chain. Expand and collapse happens only when nothing else handled Enter.
            if (InnerOnKeyPressed(ShortcutKey.Enter, true))
            {
                return;
            }

            // The toggle depends on HasChildren. With the default override, which always returns
            // false, a double-click never expands a row.
            if (HasChildren(item.Object))
            {
                item.IsExpanded = !item.IsExpanded;
                // Changing IsExpanded does not update the display by itself. The rows have to be
                // refreshed to show or hide the children.
                RefreshRows();
            }
        }

        /// <summary>
        /// Event handler invoked when the selection is changed.
        /// </summary>
        protected virtual void OnSelectionChanged()
        {
            // The event is raised only after the inner grid reports a change. Subclasses that
            // override this method must call the base method, or subscribers are not notified.
            SelectionChanged?.Invoke();
        }

        /// <summary>
        /// Event handler invoked when the grid detects a mouse right click over an item.
        /// </summary>
        /// <param name="row">The clicked row.</param>
        /// <param name="column">The clicked column.</param>
        protected virtual void OnCellRightClicked(DataGridItem<ObjectType> row, DataGridColumn column) { }

        /// <summary>
        /// Event handler invoked when the edition has been started.
        /// </summary>
        /// <param name="row">The row of the edited cell.</param>
        /// <param name="column">The column of the edited cell.</param>
        protected virtual void OnCellEditionStarted(DataGridItem<ObjectType> row, DataGridColumn column) { }

        /// <summary>
        /// Event handler invoked when the value of an edited cell has changed.
        /// </summary>
        /// <param name="row">The row of the edited cell.</param>
        /// <param name="column">The column of the edited cell.</param>
        /// <param name="newValue">The new value of the cell.</param>
        protected virtual void OnCellValueChanged(DataGridItem<ObjectType> row, DataGridColumn column,string newValue) { }

        /// <summary>
        /// Event handler invoked when the edition has ended.
        /// </summary>
        /// <param name="row">The row of the edited cell.</param>
        /// <param name="column">The column of the edited cell.</param>
        /// <param name="newValue">The new value of the cell hen the edition ended.</param>
        protected virtual void OnCellEditionEnded(DataGridItem<ObjectType> row, DataGridColumn column, string newValue) { }

        /// <summary>
        /// The identifiers of the columns to be used when filtering.
        /// </summary>
        /// <returns>The column identifiers.</returns>
        protected virtual string[] SearchableColumnsIds() { return Array.Empty<string>(); }

        /// <summary>
        /// Any object can have child objects, this method must be implemented if <see cref="AbstractDataGridEditorPresenter{ObjectType}.SortedItems"/> is not used.
        /// </summary>
        /// <param name="obj">the object</param>
        /// <returns><c>True</c> if the object has children, <c>False</c> otherwise.</returns>
        protected virtual bool HasChildren(ObjectType obj) { return false; }

        /// <summary>
        /// This method must be implemented if <see cref="AbstractDataGridEditorPresenter{ObjectType}.SortedItems"/> is not used.
        /// </summary>
        /// <param name="obj">the object</param>
        /// <returns>The collection of the object's children, if any; An empty collection, otherwise.</returns>
        protected virtual IEnumerable<ObjectType> GetChildren(ObjectType obj) { return Enumerable.Empty<ObjectType>(); }

        /// <summary>
        /// Checks if a row or its any of the ancestors is valid.
        /// If an item is not valid it will not be shown.
        /// </summary>
        /// <param name="newObjects">new root objects provided by RefreshData or PartiallyRefreshData</param>
        /// <param name="obj">the object</param>
        /// <returns></returns>
        protected virtual bool ItemIsValid(IEnumerable<ObjectType> newObjects, ObjectType obj) { return true; }

        /// <summary>
        /// Calculates the value of a cell given its row and column.
        /// If the column has a data value path, builds a path from the root to find the right property. 
        /// For example, if the column has as data value path "A.B" then the returned value will be the value of property B of property A of the row object.
        /// </summary>
        /// <param name="row">The row of the cell.</param>
        /// <param name="column">The column of the cell.</param>
        /// <returns>The value of the cell.</returns>
        protected virtual object GetCellValue(DataGridItem<ObjectType> row, DataGridColumn column)
        {
            // A column with no data value path has no bound value. Subclasses that show such
            // columns must override this method to supply the value.
            if (StringUtils.IsEmpty(column.DataValuePath))
            {
                return null;
            }

            var path = column.DataValuePath.Split('.');
            // The walk starts at the row object itself. An empty segment list cannot occur here,
            // because Split always returns at least one element.
            var value = (object)row.Object;
            foreach (var property in path)
            {
                // The runtime type of the current value is checked at each step, so one path can
                // mix array indexing and property access.
                if (value == null)
                {
                    return null;
                }

                if (value.GetType().IsArray)
                {
                    // Array segments take their index from the match of indexRegex. TryParse
                    // leaves index at 0 when there is no match or the match does not parse, so a
                    // malformed segment reads the first element.
                    Int32.TryParse(indexRegex.Match(property).Value, out var index);
                    // The array is read through System.Array, so arrays of value types are read
                    // as well, with their elements boxed.
                    value = ((Array)value).GetValue(index);
                }
                else
                {
                    // This step needs a public instance property with exactly this name on the
                    // runtime type of the current value. A missing property throws instead of
                    // returning null, while a null value partway along the path returns null.
                    value = value.GetType().GetProperty(property).GetValue(value, null);
                }
            }

            return value;
        }

        /// <summary>
        /// Calculates the tooltip of a cell given its row and column. 
        /// If none is provided the tooltip is the value of the cell.
        /// </summary>
        /// <param name="row">The row of the cell.</param>
        /// <param name="column">The column of the cell.</param>
        /// <returns>The tooltip of the cell.</returns>
        protected virtual string GetTooltip(DataGridItem<ObjectType> row, DataGridColumn column) { return String.Empty; }

        /// <summary>
        /// Gets the cell url and position of the cell.
        /// </summary>
        /// <param name="row">The cell row.</param>
        /// <param name="column">The cell column.</param>
        /// <returns>The url and position to open a cell link with.</returns>
        protected virtual (string url, string coordinates, DataGridViewCellLinkPosition position) GetCellLink(DataGridItem<ObjectType> row, DataGridColumn column) { return (null, null, DataGridViewCellLinkPosition.Left); }

        /// <summary>
        /// Gets the extra information of the cell.
        /// </summary>
        /// <param name="row">The cell row.</param>
        /// <param name="column">The cell column.</param>
        /// <returns>The cell extra information.</returns>
        protected virtual DataGridCellExtraInfo GetCellExtraInfo(DataGridItem<ObjectType> row, DataGridColumn column) { return default; }

        /// <summary>
        /// Gets the decoration of the cell.
        /// </summary>
        /// <param name="row">The cell row.</param>
        /// <param name="column">The cell column.</param>
        /// <returns>The cell decoration.</returns>
        protected virtual CellDecoration GetCellDecoration(DataGridItem<ObjectType> row, DataGridColumn column) { return CellDecoration.None; }

        /// <summary>
        /// Gets the edition information of a cell for a given row and column.
        /// </summary>
        /// <param name="row">The row of the cell.</param>
        /// <param name="column">The column of the cell.</param>
        /// <returns></returns>
        protected virtual DataGridCellEditionInfo GetCellEditionInfo(DataGridItem<ObjectType> row, DataGridColumn column) { return default; }

        /// <summary>
        /// Gets the predefined values of the edition of the cell.
        /// If none of the values are selected, the cell value will remain unchanged.
        /// </summary>
        /// <param name="row">The cell row.</param>
        /// <param name="column">The cell column.</param>
        /// <returns>The predefined values. If empty, the cell edition won't have a combo box.</returns>
        protected virtual PredefinedValue[] GetCellEditionPredefinedValues(DataGridItem<ObjectType> row, DataGridColumn column) { return Array.Empty<PredefinedValue>(); }

        /// <summary>
        /// Gets all the rows that should be considered as filter results with the given pairs of rowkeys and rows.
        /// </summary>
        /// <param name="rowsToFilter">IEnumerable of tuples with row keys and DataGridItem pairs.</param>
        /// <returns>Filtered row keys corresponding to each DataGridItem in scope. </returns>
        protected virtual string[] GetFilteredRowsKeys(IEnumerable<(string rowkey, DataGridItem<ObjectType> row)> rowsToFilter) { return Array.Empty<string>(); }

        /// <summary>
        /// Calculates the icon of a cell given its row and column, if any. 
        /// </summary>
        /// <param name="row">The row of the cell.</param>
        /// <param name="column">The column of the cell.</param>
        /// <returns>The description of the icon.</returns>
        protected virtual Icon GetCellIcon(DataGridItem<ObjectType> row, DataGridColumn column) { return Icon.Empty; }

        /// <summary>
        /// Calculates the object of a cell given its row and column.
        /// </summary>
        /// <param name="row">The row of the cell.</param>
        /// <param name="column">The column of the cell.</param>
        /// <returns>The cell object.</returns>
        protected virtual object GetCellObject(DataGridItem<ObjectType> row, DataGridColumn column) { return null; }

        /// <summary>
        /// Checks if a row is a summary.
        /// </summary>
        /// <param name="row">The object of the row.</param>
        /// <returns>true if the row is a summary, false otherwise.</returns>
        protected virtual bool IsSummary(DataGridItem<ObjectType> row) { return false; }

        /// <summary>
        /// Checks if a row is hidden.
        /// </summary>
        /// <param name="row">The object of the row.</param>
        /// <returns>true if the row is marked as hidden, false otherwise.</returns>
        protected virtual bool IsMarkedAsHidden(DataGridItem<ObjectType> row) { return false; }

        /// <summary>
        /// Checks if a node is disabled for the given cell and column.
        /// </summary>
        /// <param name="row">The row of the cell.</param>
        /// <param name="column">The column of the cell.</param>
        /// <returns>true if the node is disabled, false otherwise.</returns>
        protected virtual bool IsDisabledNode(DataGridItem<ObjectType> row, DataGridColumn column) { return false; }

        /// <summary>
        /// Gets the footer component settings.
        /// </summary>
        /// <returns>The component settings.</returns>
        protected virtual DataGridFooter OnGetFooter() { return default; }

        /// <summary>
        /// Gets the notice component settings.
        /// </summary>
        /// <returns>The component settings.</returns>
        protected virtual DataGridNotice OnGetNotice() { return null; }

        /// <summary>
        /// Setups the columns of the data grid.
        /// </summary>
        protected abstract void SetupDataGridColumns();

        /// <summary>
        /// Gets the data grid telemetry.
        /// </summary>
        /// <returns>The data grid telemetry.</returns>
        protected abstract DataGridTelemetry GetTelemetryData();

        /// <summary>
        /// Setups the footer of the data grid if enabled.
        /// </summary>
        protected virtual void SetupViewFooter() { }

        /// <summary>
        /// Shows a context menu given a location.
        /// </summary>
        /// <param name="interactionItems">The interaction items list.</param>
        /// <param name="x">The x coordinate of the location where to show the menu.</param>
        /// <param name="y">The y coordinate of the location where to show the menu.</param>
        /// <param name="token">Affine matrix identifier</param>
        protected void ShowContextMenu(IEnumerable<InteractionItem> interactionItems, double x, double y, double token) { dataGridPresenter.ShowContextMenu(interactionItems, x, y, token); }

        /// <summary>
        /// Notifies the view of the activation.
        /// </summary>
        protected void NotifyViewActivated() { dataGridPresenter.NotifyViewActivated(); }

        /// <summary>
        /// Changes the selection to a given list of items.
        /// </summary>
        /// <param name="newSelection">List of items that will remain selected.</param>
        protected void ChangeSelection(IEnumerable<DataGridItem<ObjectType>> newSelection) { dataGridPresenter.ChangeSelection(newSelection); }

        /// <summary>
        /// Refreshes the grid's columns.
        /// </summary>
        protected void RefreshColumns() { dataGridPresenter.RefreshColumns(); }

        /// <summary>
        /// Refreshes the grid's rows.
        /// </summary>
        protected void RefreshRows() { dataGridPresenter.RefreshRows(); }

        /// <summary>
        /// Refreshes the grid's footer.
        /// </summary>
        protected void RefreshFooter() { dataGridPresenter.RefreshFooter(); }

        /// <summary>
        /// Refreshes the grid's notice.
        /// </summary>
        protected void RefreshNotice() { dataGridPresenter.RefreshNotice(); }

        /// <summary>
        /// Clears the data that is not valid according to <see cref="AbstractDataGridEditorPresenter{ObjectType}.ItemIsValid"/>.
        /// </summary>
        protected void ClearInvalidItems() { dataGridPresenter.ClearInvalidItems(); }

        /// <summary>
        /// Clears the grid's items.
        /// </summary>
        protected void ClearItems() { dataGridPresenter.ClearItems(); }
        
        /// <summary>
        /// Adds a new column.
        /// </summary>
        /// <param name="column">The new column to be added.</param>
        /// <param name="sortComparer">The column's sorting comparer.</param>
        protected void AddColumn(DataGridColumn column, Func<ObjectType, ObjectType, int> sortComparer) { dataGridPresenter.AddColumn(column, sortComparer); }

        /// <summary>
        /// Changes the header of a column.
        /// </summary>
        /// <param name="columnId">The identifier of the column.</param>
        /// <param name="newHeader">The new header.</param>
        protected void ChangeColumnHeader(string columnId, string newHeader) { dataGridPresenter.ChangeColumnHeader(columnId, newHeader); }

        /// <summary>
        /// Sets if the column is editable or not.
        /// </summary>
        /// <param name="columnId">The identifier of the column.</param>
        /// <param name="isEditable">True if the column is editable.</param>
        protected void SetColumnIsEditable(string columnId, bool isEditable) { dataGridPresenter.SetColumnIsEditable(columnId, isEditable); }

        /// <summary>
        /// Clears the grid's columns.
        /// </summary>
        protected void ClearColumns() { dataGridPresenter.ClearColumns(); }

        /// <summary>
        /// Adds the root item.
        /// </summary>
        /// <param name="obj">The object containing the data of the grid row.</param>
        /// <returns>The item with the row data.</returns>
        protected DataGridItem<ObjectType> AddRootItem(ObjectType obj) { return dataGridPresenter.AddRootItem(obj); }

        /// <summary>
        /// Removes the root item which shows obj as data
        /// </summary>
        /// <param name="item">The item.</param>       
        protected void RemoveRootItem(DataGridItem<ObjectType> item) { dataGridPresenter.RemoveRootItem(item); }

        /// <summary>
        /// Gets the root item which shows obj as data
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>The item.</returns>
        protected DataGridItem<ObjectType> GetRootItem(ObjectType obj) { return dataGridPresenter.GetRootItem(obj); }

        /// <summary>
        /// Sets up the view.
        /// </summary>
        protected void SetupView()
        {
            // The inner grid must set up its view before the handlers are attached. SetupView
            // should run only once, because each call adds another copy of every handler and makes
            // every event fire more than once.
            dataGridPresenter.SetupView();
            SubscribeViewEventHandlers();
        }

        /// <summary>
        /// Sets up the view events.
        /// </summary>
        private void SubscribeViewEventHandlers()
        {
            dataGridPresenter.ItemDoubleClicked += OnItemDoubleClick;
            dataGridPresenter.FooterButtonClicked += OnFooterButtonClicked;
            dataGridPresenter.FooterButtonSelectedOptionChanged += OnFooterButtonSelectedOptionChanged;
            dataGridPresenter.FooterClickableTextClicked += OnFooterClickableTextClicked;
            dataGridPresenter.FooterInputValueChanged += OnFooterInputValueChanged;
            dataGridPresenter.CellIconClicked += OnCellIconClicked;
            dataGridPresenter.SelectionChanged += OnSelectionChanged;
            dataGridPresenter.CellRightClicked += OnCellRightClicked;

            // The edition handlers are attached only when edition is enabled. IsEditionEnabled
            // must return the same value here and in UnsubscribeViewEventHandlers, or handlers
            // stay attached or are removed without having been added.
            if (IsEditionEnabled)
            {
                dataGridPresenter.CellEditionStarted += OnCellEditionStarted;
                dataGridPresenter.CellValueChanged += OnCellValueChanged;
                dataGridPresenter.CellEditionEnded += OnCellEditionEnded;
            }
        }

        /// <summary>
        /// Clears the view event sungscription
        /// </summary>
        protected void UnsubscribeViewEventHandlers()
        {
            dataGridPresenter.ItemDoubleClicked -= OnItemDoubleClick;
            dataGridPresenter.FooterButtonClicked -= OnFooterButtonClicked;
            dataGridPresenter.FooterButtonSelectedOptionChanged -= OnFooterButtonSelectedOptionChanged;
            dataGridPresenter.FooterClickableTextClicked -= OnFooterClickableTextClicked;
            dataGridPresenter.FooterInputValueChanged -= OnFooterInputValueChanged;
            dataGridPresenter.CellIconClicked -= OnCellIconClicked;
            dataGridPresenter.CellRightClicked -= OnCellRightClicked;
            dataGridPresenter.SelectionChanged -= OnSelectionChanged;

            // This check must match the one used at subscription, so IsEditionEnabled should not
            // change during the presenter's lifetime.
            if (IsEditionEnabled)
            {
                dataGridPresenter.CellEditionStarted -= OnCellEditionStarted;
                dataGridPresenter.CellValueChanged -= OnCellValueChanged;
                dataGridPresenter.CellEditionEnded -= OnCellEditionEnded;
            }

            // Disposal happens after every handler has been detached. The inner grid is not usable
            // after this, so this method must be the last call made on this presenter's grid.
            this.dataGridPresenter.Dispose();
            // KeyPressed is detached here but is not attached in this class.
            view.KeyPressed -= OnKeyPressed;
        }

        /// <summary>
        /// Checks if a cell is in edition mode.
        /// </summary>
        /// <returns>true if one of the cells in the grid is in edition, false otherwise.</returns>
        private bool IsCellInEdition()
        {
            // A cell counts as being edited when the row key of the inner grid's current edit cell
            // is neither null nor empty.
            return !dataGridPresenter.CellInEdition.rowKey.IsNullOrEmpty();
        }

        #region IDataGridBehaviors Implementation

        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.IsTableLayoutFixed => IsTableLayoutFixed;
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.IsColumnsSortEnabled => IsColumnsSortEnabled;
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.IsColumnsResizeEnabled => IsColumnsResizeEnabled;
        /// <inheritdoc/>
        SelectionType IDataGridBehaviors<ObjectType>.SelectionType => SelectionType;
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.IsEditionEnabled => IsEditionEnabled;
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.ShowGridHeader => ShowGridHeader;
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.ShowGridHeaderTooltip => ShowGridHeaderTooltip;
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.ShouldScrollToLastRow => ShouldScrollToLastRow;
        /// <inheritdoc/>
        string IDataGridBehaviors<ObjectType>.NoDataMessage => NoDataMessage;
        /// <inheritdoc/>
        string IDataGridBehaviors<ObjectType>.NoColumnsMessage => NoColumnsMessage;
        /// <inheritdoc/>
        string IDataGridBehaviors<ObjectType>.Title => Title;
        /// <inheritdoc/>
        HeaderTitleType IDataGridBehaviors<ObjectType>.TitleType => TitleType;
        /// <inheritdoc/>
        Icon IDataGridBehaviors<ObjectType>.HeaderIcon => HeaderIcon;
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.ShowFilter => ShowFilter;
        /// <inheritdoc/>
        string IDataGridBehaviors<ObjectType>.FilterPlaceholder => FilterPlaceholder;
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.AutoFocusFilterOnStart => AutoFocusFilterOnStart;
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.AutoSortItems => AutoSortItems;
        /// <inheritdoc/>
        RowsDisplayType IDataGridBehaviors<ObjectType>.RowsDisplayType => RowsDisplayType.Default;
        /// <inheritdoc/>
        DisplayMode IDataGridBehaviors<ObjectType>.DisplayMode => DisplayMode;
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.EnterKeyToMoveToSiblingNode => EnterKeyToMoveToSiblingNode;
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.UseVirtualization => UseVirtualization;
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.UseCustomFiltering => UseCustomFiltering;
        /// <inheritdoc/>
        int? IDataGridBehaviors<ObjectType>.MaxVisibleRows => MaxVisibleRows;
        /// <inheritdoc/>
        public bool HasGiveUsFeedback => false;
        /// <inheritdoc/>
        string[] IDataGridBehaviors<ObjectType>.SearchableColumnsIds() => SearchableColumnsIds();
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.HasChildren(ObjectType obj) { return HasChildren(obj); }
        /// <inheritdoc/>
        IEnumerable<ObjectType> IDataGridBehaviors<ObjectType>.GetChildren(ObjectType obj) { return GetChildren(obj); }
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.ItemIsValid(IEnumerable<ObjectType> newObjects, ObjectType obj) { return ItemIsValid(newObjects, obj); }
        /// <inheritdoc/>
        object IDataGridBehaviors<ObjectType>.GetCellValue(DataGridItem<ObjectType> row, DataGridColumn column) { return GetCellValue(row, column); }
        /// <inheritdoc/>
        string IDataGridBehaviors<ObjectType>.GetTooltip(DataGridItem<ObjectType> row, DataGridColumn column) { return GetTooltip(row, column); }
        /// <inheritdoc/>
        (string url, string coordinates, DataGridViewCellLinkPosition position) IDataGridBehaviors<ObjectType>.GetCellLink(DataGridItem<ObjectType> row, DataGridColumn column) { return GetCellLink(row, column); }
        /// <inheritdoc/>
        DataGridCellExtraInfo IDataGridBehaviors<ObjectType>.GetCellExtraInfo(DataGridItem<ObjectType> row, DataGridColumn column) { return GetCellExtraInfo(row, column); }
        /// <inheritdoc/>
        CellDecoration IDataGridBehaviors<ObjectType>.GetCellDecoration(DataGridItem<ObjectType> row, DataGridColumn column) { return GetCellDecoration(row, column); }
        /// <inheritdoc/>
        DataGridCellEditionInfo IDataGridBehaviors<ObjectType>.GetCellEditionInfo(DataGridItem<ObjectType> row, DataGridColumn column) { return GetCellEditionInfo(row, column); }
        /// <inheritdoc/>
        PredefinedValue[] IDataGridBehaviors<ObjectType>.GetCellEditionPredefinedValues(DataGridItem<ObjectType> row, DataGridColumn column) { return GetCellEditionPredefinedValues(row, column); }
        /// <inheritdoc/>
        string[] IDataGridBehaviors<ObjectType>.GetFilteredRowKeys(IEnumerable<(string rowkey, DataGridItem<ObjectType> obj)> rowsToFilter) { return GetFilteredRowsKeys(rowsToFilter); }
        /// <inheritdoc/>
        Icon IDataGridBehaviors<ObjectType>.GetCellIcon(DataGridItem<ObjectType> row, DataGridColumn column) { return GetCellIcon(row, column); }
        /// <inheritdoc/>
        object IDataGridBehaviors<ObjectType>.GetCellObject(DataGridItem<ObjectType> row, DataGridColumn column) { return GetCellObject(row, column); }
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.IsSummary(DataGridItem<ObjectType> row) { return IsSummary(row); }
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.IsMarkedAsHidden(DataGridItem<ObjectType> row) { return IsMarkedAsHidden(row); }
        /// <inheritdoc/>
        bool IDataGridBehaviors<ObjectType>.IsDisabledNode(DataGridItem<ObjectType> row, DataGridColumn column) { return IsDisabledNode(row, column); }
        /// <inheritdoc/>
        DataGridTelemetry IDataGridBehaviors<ObjectType>.GetTelemetryData() { return GetTelemetryData(); }

        /// <inheritdoc/>
        DataGridFooter IDataGridBehaviors<ObjectType>.GetFooter() { return OnGetFooter(); }

        /// <inheritdoc/>
        DataGridNotice IDataGridBehaviors<ObjectType>.GetNotice() { return OnGetNotice(); }

        /// <inheritdoc/>
        void IDataGridBehaviors<ObjectType>.SetupDataGridColumns() { SetupDataGridColumns(); }

        /// <inheritdoc/>
        void IDataGridBehaviors<ObjectType>.SetupViewFooter() { SetupViewFooter(); }

        #endregion
    }
}
