/*
 * Keeps a tree of DataGridItem wrappers around caller objects and serves it to an IDataGridView.
 * The view pulls columns, rows, sort, footer and notice through events that the presenter handles,
 * and it reports selection, expansion, sorting, clicks and cell edits back the same way. Root
 * items live in rootItems, keyed by their object. Every item, root or child, gets a string key
 * from a private registry, and that key is how rows are named to the view and resolved back. Any
 * change to the indexed items marks a cached sorted list stale, so the next read of SortedItems
 * rebuilds it from the roots and reapplies the column sort. RefreshData reconciles the whole list,
 * while PartiallyRefreshData queues a diff for the view to fetch; SetupView attaches the handlers
 * and loads the view, and Dispose detaches them.
 */
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Common;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Generic over the caller's object type. Behaviors supply each cell's content and the grid's
    /// policies, while the presenter owns item identity, selection, expansion and ordering.
    /// </summary>
    public class DataGridPresenter<ObjectType> : IDataGridPresenter<ObjectType>
    {
        public string Id { get { return this.id; } }

        /// <summary>
        /// Writing either position also asks the view to refresh its scroll, so the new value is
        /// applied rather than only stored.
        /// </summary>
        public double HorizontalScrollPosition
        {
            get { return dataGrid.HorizontalScrollPosition; }
            set {
                dataGrid.HorizontalScrollPosition = value;
                dataGrid.RefreshScrollPosition();
            }
        }

        public double VerticalScrollPosition
        {
            get { return dataGrid.VerticalScrollPosition; }
            set {
                dataGrid.VerticalScrollPosition = value;
                dataGrid.RefreshScrollPosition();
            }
        }

        /// <summary>
        /// Roots only. Children are reached through each item's Children.
        /// </summary>
        public IEnumerable<DataGridItem<ObjectType>> RootItems { get { return this.rootItems.Values; } }
        public int RootItemsCount { get { return this.rootItems.Count; } }

        /// <summary>
        /// Walks breadth-first from the roots and descends only into expanded items. A selected
        /// item under a collapsed parent is therefore not reported here, and UnselectAllItems does
        /// not clear it either.
        /// </summary>
        public IEnumerable<DataGridItem<ObjectType>> SelectedItems
        {
            get { return FlatMap(this.RootItems, item => item.IsSelected); }
        }

        /// <summary>
        /// Read-only wrapper over the live list. A column's position in this list is the index that
        /// currentSort keeps.
        /// </summary>
        public ReadOnlyCollection<DataGridColumn> Columns { get { return this.columns.AsReadOnly(); } }

        /// <summary>
        /// Rebuilt lazily. Each index change sets shouldReorderItems, and the first read after that
        /// re-sorts from RootItems. Example: adding one root and then reading twice sorts only
        /// once.
        /// </summary>
        public IEnumerable<DataGridItem<ObjectType>> SortedItems
        {
            get
            {
                if (this.shouldReorderItems)
                {
                    this.Reorder();
                    this.shouldReorderItems = false;
                }
                return this.sortedItems;
            }
            set
            {
                // The setter copies the sequence and marks it fresh, so the given order holds
                // until the next index change. A null value is stored as null.
                this.sortedItems = value?.ToList();
                this.shouldReorderItems = false;
            }
        }

        public event Action SelectionChanged;
        public event Action<DataGridItem<ObjectType>, string> ItemDoubleClicked;
        public event Action<string, string> FooterButtonClicked;
        public event Action<string, string> FooterButtonSelectedOptionChanged;
        public event Action FooterClickableTextClicked;
        public event Action<string> FooterInputValueChanged;
        public event CellIconClickedHandler<ObjectType> CellIconClicked;
        public event Action<DataGridItem<ObjectType>, DataGridColumn> CellRightClicked;
        public event Action<DataGridItem<ObjectType>, DataGridColumn> CellEditionStarted;
        public event Action<DataGridItem<ObjectType>, DataGridColumn, string> CellValueChanged;
        public event Action<DataGridItem<ObjectType>, DataGridColumn, string> CellEditionEnded;

        /// <summary>
        /// Starts as an empty identifier. It is set when the view starts an edit and replaced by a
        /// new empty one when the edit ends.
        /// </summary>
        public CellIdentifier CellInEdition { get; private set; } = new CellIdentifier();

        /// <summary>
        /// Only stores the dependencies. Nothing is wired to the view until SetupView runs.
        /// </summary>
        internal DataGridPresenter(
            string presenterId,
            IDataGridBehaviors<ObjectType> behaviors,
            IDataGridView dataGrid,
            ITopLevelPresenter topLevelPresenter,
            CSATSource dataGridCSATSource = CSATSource.Generic
            )
        {
            this.id = presenterId;
            this.dataGrid = dataGrid;
            this.topLevelPresenter = topLevelPresenter;
            this.behaviors = behaviors;
            this.dataGridCSATSource = dataGridCSATSource;
            this.rootItems = new OrderedConcurrentDictionary<ObjectType, DataGridItem<ObjectType>>();
        }

        /// <summary>
        /// Only detaches the view handlers. Items, columns and queued partial updates remain.
        /// </summary>
        public void Dispose()
        {
            this.RemoveViewEventHandlers();
        }

        /// <summary>
        /// Tests the wrapped object of each root and of the children of expanded items. Descendants
        /// under collapsed items are skipped, and null is returned when nothing matches.
        /// </summary>
        public DataGridItem<ObjectType> GetItem(Func<ObjectType,bool> condition)
        {
            return FindFirst(this.RootItems, item => condition(item.Object));
        }

        /// <summary>
        /// Full reconcile. Roots that the behaviors reject for the new list are removed along with
        /// their subtrees. Every object in the list is then updated in place or added, and with
        /// AutoSortItems the display order is made to follow the list. Selection is resynced only
        /// when a removed item was selected; after that the view reloads all rows and the notice.
        /// </summary>
        public void RefreshData(IEnumerable<ObjectType> newObjects)
        {
            var removedSelectedItem = false;
            this.RemoveInvalidItems(newObjects, ref removedSelectedItem);
            this.UpdateOrAddRootItems(newObjects, out _, out _);

            if (this.behaviors.AutoSortItems)
            {
                this.ReorderFromNewDataList(newObjects);
            }

            if (removedSelectedItem)
            {
                this.RefreshSelection();
            }

            this.RefreshRows();
            this.RefreshNotice();
        }

        public void RefreshColumns()
        {
            this.dataGrid.RefreshColumns();
        }

        public void RefreshRows()
        {
            this.dataGrid.RefreshRows();
        }

        public void PartiallyRefreshData(
            IEnumerable<ObjectType> objectsToRemove = null,
            IEnumerable<ObjectType> objectsToAdd = null,
            IEnumerable<ObjectType> objectsToUpdate = null)
        {
            // When all three arguments are null or empty, nothing happens and the view is not
            // called.
            if (objectsToAdd.IsNullOrEmpty() && objectsToRemove.IsNullOrEmpty() && objectsToUpdate.IsNullOrEmpty())
            {
                return;
            }
            objectsToRemove = objectsToRemove ?? Enumerable.Empty<ObjectType>();
            objectsToAdd = objectsToAdd ?? Enumerable.Empty<ObjectType>();
            objectsToUpdate = objectsToUpdate ?? Enumerable.Empty<ObjectType>();

            var removedRowKeys = new List<string>();
            var removedSelectedItem = false;
            // Objects that are not current roots are skipped. Each key is read before
            // FlatMapNoReturn unregisters the item and its subtree, because the registry no longer
            // knows the item after that.
            objectsToRemove.Select(GetRootItem).Where(item => item != null).Apply(item =>
            {
                removedRowKeys.Add(this.GetItemKey(item));
                FlatMapNoReturn(RemoveRootItem, item, ref removedSelectedItem);
            });

            if (removedSelectedItem)
            {
                this.RefreshSelection();
            }

            List<ObjectType> updatedObjects, addedObjects;
            // Updates and additions share one pass. An object listed to add that is already a root
            // is reported as updated, and an object listed to update that is missing is added.
            this.UpdateOrAddRootItems(objectsToUpdate.Concat(objectsToAdd), out updatedObjects, out addedObjects);

            // If the removals, updates and additions together changed nothing, the view is not
            // asked to update.
            if (updatedObjects.IsEmpty() && addedObjects.IsEmpty() && removedRowKeys.IsEmpty())
            {
                return;
            }

            var updatedRows = new List<DataGridViewRow>();
            var addedRows = new List<DataGridViewRow>();
            var rowsOrder = new List<string>();
            // Reading SortedItems re-sorts here, because the index changes above marked it stale.
            // rowsOrder lists every root key in display order, while added and updated rows carry
            // full content, nested children included.
            foreach (var item in this.SortedItems)
            {
                if (updatedObjects.Contains(item.Object))
                {
                    updatedRows.Add(this.ConvertRow(item));
                }
                if (addedObjects.Contains(item.Object))
                {
                    addedRows.Add(this.ConvertRow(item));
                }
                rowsOrder.Add(this.GetItemKey(item));
            }

            var partialUpdate = new DataGridPartialRowsUpdate()
            {
                removedRowsKeys = removedRowKeys.ToArray(),
                addedRows = addedRows.ToArray(),
                updatedRows = updatedRows.ToArray(),
                rowsOrder = rowsOrder.ToArray()
            };

            // The diff is queued rather than sent. The view fetches each diff through
            // GetPartialRowsUpdate, in the order they were queued.
            this.partialUpdates.Enqueue(partialUpdate);
            this.dataGrid.UpdateRows();
        }

        public void FilterRows()
        {
            this.dataGrid.FilterRows();
        }

        public void RefreshFooter()
        {
            this.dataGrid.RefreshFooter();
        }

        public void RefreshNotice()
        {
            this.dataGrid.RefreshNotice();
        }

        public void UnselectAll()
        {
            UnselectAllItems();
            this.RefreshSelection();
        }

        /// <summary>
        /// Clears the current selection first, so the result is exactly newSelection. An item that
        /// is not reachable through expanded parents can still be flagged, but SelectedItems will
        /// not see it.
        /// </summary>
        public void ChangeSelection(IEnumerable<DataGridItem<ObjectType>> newSelection)
        {
            UnselectAllItems();
            newSelection.Apply(item => item.IsSelected = true);
            this.RefreshSelection();
        }

        /// <summary>
        /// The current position and the candidate both come from SortedItems, so they follow the
        /// displayed order even when a sort is active. With nothing selected, IndexOf returns -1
        /// and the first row is chosen.
        /// </summary>
        public void SelectNext()
        {
            var items = this.SortedItems.ToList();
            var currentIndex = items.IndexOf(items.Where(item => this.SelectedItems.Contains(item)).LastOrDefault());
            // The move starts after the last selected row in display order. Only roots are
            // counted, so a selection that exists only among children also starts from the first
            // row. When the last row is already selected, the loop never runs and the selection
            // stays as it is.
            for (int i = currentIndex + 1; i < items.Count; i++)
            {
                var nextIndex = items.ElementAtOrDefault(i);
                if (nextIndex != null)
                {
                    UnselectAllItems();
                    nextIndex.IsSelected = true;
                    this.RefreshSelection();
                    break;
                }
            }
        }

        public void SelectPrevious()
        {
            var items = this.SortedItems.ToList();
            var currentIndex = items.IndexOf(items.Where(item => this.SelectedItems.Contains(item)).LastOrDefault());
            // With no root selected, the choice wraps to the last row. With the first row
            // selected, index -1 yields no item and the selection is kept. Example: with 5 rows
            // and row 2 selected, row 1 is chosen; with none selected, row 4 is chosen.
            var nextIndex = (currentIndex == -1) ? items.Count - 1 : currentIndex - 1;
            var nextItem = items.ElementAtOrDefault(nextIndex);
            if (nextItem != null)
            {
                UnselectAllItems();
                nextItem.IsSelected = true;
                this.RefreshSelection();
            }
        }

        /// <summary>
        /// Handles only the copy shortcut: it copies the selected rows as text and returns true.
        /// Any other key returns false, so the caller can handle it.
        /// </summary>
        public bool KeyPressed(ShortcutKey key)
        {
            if (key == ShortcutKeysMappings.Current.CopyShortcutKey)
            {
                Runtime.Instance.CopyToClipboard(null, this.GetSelectedAsText(), null);
                return true;
            }

            return false;
        }

        public void DoubleClickCell(int rowIndex, int columnIndex)
        {
            // rowIndex counts entries of rootItems rather than SortedItems, and columnIndex counts
            // every column, hidden ones included.
            var element = this.rootItems.ElementAt(rowIndex);
            var row = element.Value;
            var column = this.columns.ElementAt(columnIndex);

            this.ItemDoubleClicked?.Invoke(row, column.Id);
        }

        public void ShowContextMenu(IEnumerable<InteractionItem> interactionItems, double x, double y, double token)
        {
            this.dataGrid.ShowContextMenu(interactionItems, x, y, token);
        }

        public void NotifyViewActivated()
        {
            this.dataGrid.ViewActivated();
        }

        /// <summary>
        /// Passes a null subset, so behaviors.ItemIsValid alone decides which roots stay. Nothing
        /// is added or updated.
        /// </summary>
        public void ClearInvalidItems()
        {
            var removedSelectedItem = false;
            this.RemoveInvalidItems(null, ref removedSelectedItem);
            if (removedSelectedItem)
            {
                this.RefreshSelection();
            }

            this.RefreshRows();
            this.RefreshNotice();
        }

        /// <summary>
        /// Drops every root and every registered key and restarts key numbering at 0, but does not
        /// refresh the view. sortedItems keeps the old list until the next read rebuilds it, now
        /// empty.
        /// </summary>
        public void ClearItems()
        {
            this.shouldReorderItems = true;
            this.dataItemCache.ClearRegistry();
            this.rootItems.Clear();
        }

        public void FitToAvailableWidth()
        {
            this.dataGrid.FitToAvailableWidth();
        }

        /// <summary>
        /// Like SortChanged this marks the order stale, so the next read of SortedItems applies
        /// the new sort. An unknown key stores index -1, which
        /// Reorder treats as "no column".
        /// </summary>
        public void Sort(string columnKey, ListSortDirection? sortDirection)
        {
            var columnIndex = Columns.IndexOf(column => column.Id == columnKey);
            if (sortDirection.HasValue)
            {
                this.currentSort = Pair.Create(columnIndex, (ListSortDirection?)sortDirection.Value);
            }
            else
            {
                this.currentSort = null;
            }

            this.shouldReorderItems = true;
            this.RefreshSort();
        }

        /// <summary>
        /// The comparer is wrapped so that it accepts the DataGridItem objects Reorder passes and
        /// unwraps them to ObjectType. Without a comparer, the column keeps whatever SortComparer
        /// it already had, and GetColumnDTO marks a column sortable only when that is set.
        /// </summary>
        public void AddColumn(DataGridColumn column, Func<ObjectType, ObjectType, int> sortComparer)
        {
            if (sortComparer != null)
            {
                column.SortComparer = (object a, object b) => sortComparer(((DataGridItem<ObjectType>)a).Object, ((DataGridItem<ObjectType>)b).Object);
            }
            columns.Add(column);
        }

        /// <summary>
        /// An unknown id changes nothing and skips the refresh.
        /// </summary>
        public void ChangeColumnHeader(string columnId, string newHeader)
        {
            var column = columns.FirstOrDefault((index) => index.Id.Equals(columnId));

            if (column != null)
            {
                column.HeaderName = newHeader;
                this.RefreshColumns();
            }
        }

        /// <summary>
        /// Columns are refreshed only when the flag actually changes.
        /// </summary>
        public void SetColumnIsEditable(string columnId, bool isEditable)
        {
            var column = columns.FirstOrDefault((index) => index.Id.Equals(columnId));

            if (column != null && column.IsEditable != isEditable)
            {
                column.IsEditable = isEditable;
                this.RefreshColumns();
            }
        }

        /// <summary>
        /// currentSort keeps its index. After new columns are added, it therefore refers to
        /// whichever column now holds that position.
        /// </summary>
        public void ClearColumns()
        {
            columns.Clear();
        }

        private readonly ITopLevelPresenter topLevelPresenter;
        private readonly IDataGridView dataGrid;
        private readonly CSATSource dataGridCSATSource;

        private readonly List<DataGridColumn> columns = new List<DataGridColumn>();

        /// <summary>
        /// Root items keyed by their object. Children live only in each item's Children list.
        /// </summary>
        private readonly IDictionary<ObjectType, DataGridItem<ObjectType>> rootItems;
        /// <summary>
        /// Cache behind SortedItems, valid while shouldReorderItems is false.
        /// </summary>
        private IList<DataGridItem<ObjectType>> sortedItems = new List<DataGridItem<ObjectType>>();

        private readonly IDataGridBehaviors<ObjectType> behaviors;

        /// <summary>
        /// Maps every indexed item, root or child, to the string key that the view uses as its row
        /// key.
        /// </summary>
        private readonly ItemKeyRegistry dataItemCache = new ItemKeyRegistry();
        /// <summary>
        /// Only passed to ConvertToViewIcon for the header icon.
        /// </summary>
        private readonly object lockObj = new object();
        /// <summary>
        /// Diffs from PartiallyRefreshData waiting for the view to pull them.
        /// </summary>
        private readonly Queue<DataGridPartialRowsUpdate> partialUpdates = new Queue<DataGridPartialRowsUpdate>();
        
        /// <summary>
        /// Column index and direction of the active sort. Null means rows follow the root order.
        /// SortChanged changes Second in place.
        /// </summary>
        private Pair<int, ListSortDirection?> currentSort;
        private bool shouldReorderItems;
        private readonly string id;

        /// <summary>
        /// The view names the row by key. The item is resolved, then expanded or collapsed,
        /// optionally with its whole subtree, and every row is sent again.
        /// </summary>
        private void HandleItemExpanded(string itemKey, bool shouldExpandChildren)
        {
            this.ExpandItem(this.GetItemByKey(itemKey), shouldExpandChildren);
            this.RefreshRows();
        }

        private void HandleItemCollapsed(string itemKey, bool shouldCollapseChildren)
        {
            this.CollapseItem(this.GetItemByKey(itemKey), shouldCollapseChildren);
            this.RefreshRows();
        }

        /// <summary>
        /// Keys the registry does not know are dropped, so only live items become selected.
        /// </summary>
        private void HandleSelectionChanged(string[] itemKeys)
        {
            UnselectAllItems();
            NonNullExtensions.WhereNotNull(itemKeys.Select(this.GetItemByKey)).Apply(item => item.IsSelected = true);
            this.RefreshSelection();
        }

        /// <summary>
        /// Compares the rows the view reports as selected with the presenter's flags. Only when the
        /// two sets differ is the presenter's selection sent to the view, so a selection that came
        /// from the view is not pushed straight back. SelectionChanged is raised in every case.
        /// </summary>
        private void RefreshSelection()
        {
            HashSet<DataGridItem<ObjectType>> codeSelectedItems = dataGrid.SelectedObjects.Select(this.GetItemByKey).LegacyToHashSet();
            HashSet<DataGridItem<ObjectType>> presenterSelectedItems = this.SelectedItems.LegacyToHashSet();
            if (!codeSelectedItems.SetEquals(presenterSelectedItems))
            {
                this.dataGrid.SelectedObjects = this.SelectedItems.Select(x => this.GetItemKey(x)).ToArray();
                this.NotifyViewSelectionChanged();
            }
            this.SelectionChanged?.Invoke();
        }

        private DataGridFooter GetFooter()
        {
            return this.behaviors.GetFooter();
        }

        private DataGridNotice GetNotice()
        {
            return this.behaviors.GetNotice();
        }

        private void OnFooterButtonClicked(string buttonId, string optionSelected)
        {
            this.FooterButtonClicked?.Invoke(buttonId, optionSelected);
        }

        private void OnFooterButtonSelectedOptionChanged(string buttonId, string optionSelected)
        {
            this.FooterButtonSelectedOptionChanged?.Invoke(buttonId, optionSelected);
        }

        private void OnFooterClickableTextClicked()
        {
            this.FooterClickableTextClicked?.Invoke();
        }

        private void OnFooterInputValueChanged(string inputValue)
        {
            this.FooterInputValueChanged?.Invoke(inputValue);
        }

        private void OnCellIconClicked(string columnId, string rowKey, string mouseClickXCoord, double gridClickCoordX, double gridClickCoordY, double clickToken)
        {
            var row = this.GetItemByKey(rowKey);
            this.CellIconClicked?.Invoke(columnId, row, mouseClickXCoord, gridClickCoordX, gridClickCoordY, clickToken);
        }

        /// <summary>
        /// With no active sort, an empty DataGridColumnSort is returned. A None direction leaves
        /// the column key null, and an index outside the column list also yields a null key.
        /// </summary>
        private DataGridColumnSort GetSort()
        {
            if (this.currentSort != null)
            {
                var direction = this.ConvertToColumnSortDirection(this.currentSort.Second);
                return new DataGridColumnSort
                {
                    columnKey = direction != DataGridColumnSortDirection.None ? Columns.ElementAtOrDefault(this.currentSort.First)?.Id : null,
                    direction = direction
                };
            }
            else
            {
                return new DataGridColumnSort();
            }
        }

        /// <summary>
        /// Feedback is offered only when three things hold: the behaviors enable it, a top-level
        /// presenter exists to host the dialog, and the user setting does not disable it.
        /// </summary>
        private DataGridViewHeaderConfiguration GetHeaderConfigurationEvent()
        {
            string title = this.behaviors.Title;
            DataGridHeaderTitleType titleType = this.behaviors.TitleType == HeaderTitleType.Emphasize ? DataGridHeaderTitleType.Emphasize : DataGridHeaderTitleType.Normal;
            var headerIcon = this.behaviors.HeaderIcon.ConvertToViewIcon(this.lockObj, this.dataGrid);
            
            return new DataGridViewHeaderConfiguration
            {
                title = title,
                titleType = titleType,
                icon = headerIcon,
                isFilterEnabled = this.behaviors.ShowFilter,
                filterInputPlaceholder = this.behaviors.FilterPlaceholder,
                autoFocusOnFilter = this.behaviors.AutoFocusFilterOnStart,
                hasGiveUsFeedback = this.behaviors.HasGiveUsFeedback && topLevelPresenter != null && !Settings.Instance.IsFeedbackDisabled
            };
        }

        /// <summary>
        /// Only visible columns are sent, in list order. ConvertRow applies the same filter, so
        /// cells line up with these columns.
        /// </summary>
        private DataGridViewColumn[] GetColumns()
        {
            return Columns
                .Where(column => column.IsVisible)
                .Select(this.GetColumnDTO)
                .ToArray();
        }
        
        /// <summary>
        /// MaxVisibleRows caps root rows only; children are nested inside their parent's row.
        /// Example: a cap of 50 with 80 roots sends the first 50 in sorted order.
        /// </summary>
        private DataGridViewRow[] GetRows()
        {
            int? maxVisibleRows = this.behaviors.MaxVisibleRows;
            var itemsToUse = maxVisibleRows == null ? this.SortedItems : this.SortedItems.Take(maxVisibleRows.Value);
            return itemsToUse.Select(this.ConvertRow).ToArray();
        }

        /// <summary>
        /// Returns the oldest queued diff, or an empty update when the queue is empty.
        /// </summary>
        internal DataGridPartialRowsUpdate GetPartialRowsUpdate()
        {
            if (this.partialUpdates.Count > 0)
            {
                return this.partialUpdates.Dequeue();
            }

            return new DataGridPartialRowsUpdate();
        }

        /// <summary>
        /// Header clicks cycle a column through ascending, descending and unsorted. A click on a
        /// different column starts that column from null, so its first click sorts ascending.
        /// Example: click Name and the sort is Ascending, click again for Descending, and a third
        /// click sets currentSort to null. An unknown key is ignored.
        /// </summary>
        private void SortChanged(string columnKey)
        {
            var columnIndex = Columns.IndexOf(column => column.Id == columnKey);
            if (columnIndex == -1)
            {
                return;
            }

            if (this.currentSort == null || columnIndex != this.currentSort.First)
            {
                this.currentSort = new Pair<int, ListSortDirection?>(columnIndex, null);
            }

            var newSortDirection = this.NextSort(this.currentSort.Second);
            if (newSortDirection == null)
            {
                this.currentSort = null;
            }
            else
            {
                this.currentSort.Second = newSortDirection;
            }
            this.shouldReorderItems = true;
            this.RefreshSort();
            this.RefreshRows();
        }

        private void GiveUsFeedbackClicked()
        {
            // Passes the top-level presenter and the source given at construction.
            SingletonBase.Instance.ShowFeedbackDialog(this.topLevelPresenter, this.dataGridCSATSource);
        }

        private void TriggerItemDoubleClickedEvent(string rowKey, string columnId)
        {
            var row = this.GetItemByKey(rowKey);
            this.ItemDoubleClicked?.Invoke(row, columnId);
        }

        /// <summary>
        /// CellInEdition is stored even when no handler listens. The row and column are resolved
        /// only when there are subscribers, and a column key that matches no column makes First
        /// throw.
        /// </summary>
        private void ChangeCellInEdition(CellIdentifier cellInEdition)
        {
            this.CellInEdition = cellInEdition;
            if (this.CellEditionStarted != null)
            {
                DataGridItem<ObjectType> row = this.GetItemByKey(cellInEdition.rowKey);
                DataGridColumn column = this.Columns.First(col => col.Id == cellInEdition.columnKey);
                this.CellEditionStarted(row, column);
            }
        }

        private void TriggerCellRightClickedEvent(string rowKey, string columnKey)
        {
            // A null rowKey passes a null item, but the column must exist.
            var row = rowKey != null ? this.GetItemByKey(rowKey) : null;
            var column = this.Columns.First(col => col.Id == columnKey);
            this.CellRightClicked?.Invoke(row, column);
        }

        private void TriggerCellValueChangedEvent(CellIdentifier cellChanged, string valueChanged)
        {
            if (this.CellValueChanged != null)
            {
                DataGridItem<ObjectType> row = this.GetItemByKey(cellChanged.rowKey);
                DataGridColumn column = this.Columns.First(col => col.Id == cellChanged.columnKey);
                this.CellValueChanged(row, column, valueChanged);
            }
        }

        private void TriggerCellEditionEndedEvent(CellIdentifier cellChanged, string valueChanged)
        {
            // The edit state is cleared before the handlers run, so they already see no cell in
            // edition.
            CellInEdition = new CellIdentifier();
            if (this.CellEditionEnded != null)
            {
                DataGridItem<ObjectType> row = this.GetItemByKey(cellChanged.rowKey);
                DataGridColumn column = this.Columns.First(col => col.Id == cellChanged.columnKey);
                this.CellEditionEnded(row, column, valueChanged);
            }
        }

        /// <summary>
        /// Wired only when edition is enabled. The view asks which predefined values an edited cell
        /// may offer.
        /// </summary>
        private PredefinedValue[] GetCellEditionPredefinedValues(CellIdentifier cellChanged)
        {
            DataGridItem<ObjectType> row = this.GetItemByKey(cellChanged.rowKey);
            DataGridColumn column = this.Columns.First(col => col.Id == cellChanged.columnKey);

            return this.behaviors.GetCellEditionPredefinedValues(row, column);
        }

        /// <summary>
        /// Pairs every root, in display order, with its row key. The behaviors decide which keys
        /// pass the filter and return them.
        /// </summary>
        private string[] GetSearchableRows()
        {
            var visibleSortedItems = this.SortedItems.Select(item => (uid: this.GetItemKey(item), item: item));
            return this.behaviors.GetFilteredRowKeys(visibleSortedItems);
        }

        /// <summary>
        /// Handlers are attached first, so the view's requests raised during the refreshes and Load
        /// find a handler. The behaviors set up columns and footer before LoadView, so the first
        /// load includes them.
        /// </summary>
        public void SetupView()
        {
            this.AddViewEventHandlers();
            this.SetupViewColumns();
            this.behaviors.SetupDataGridColumns();
            this.behaviors.SetupViewFooter();
            this.LoadView();
        }

        private void LoadView()
        {
            this.RefreshColumns();
            this.RefreshSort();
            this.RefreshNotice();
            this.dataGrid.Load();
        }

        /// <summary>
        /// Copies view settings from the behaviors. Any RowsDisplayType other than Large maps to
        /// compact rows, and any DisplayMode other than Shell maps to normal.
        /// </summary>
        private void SetupViewColumns()
        {
            this.dataGrid.IsTableLayoutFixed = this.behaviors.IsTableLayoutFixed;
            this.dataGrid.IsColumnsSortEnabled = this.behaviors.IsColumnsSortEnabled;
            this.dataGrid.RowsType = this.behaviors.RowsDisplayType == RowsDisplayType.Large ? DataGridRowsType.Large : DataGridRowsType.Compact;
            this.dataGrid.DisplayMode = this.behaviors.DisplayMode == DisplayMode.Shell ? DataGridDisplayMode.Shell : DataGridDisplayMode.Normal;
            this.dataGrid.SelectionType = this.ConvertToDataGridSelectionType(this.behaviors.SelectionType);
            this.dataGrid.NoDataMessage = this.behaviors.NoDataMessage;
            this.dataGrid.NoColumnsMessage = this.behaviors.NoColumnsMessage;
            this.dataGrid.IsColumnsResizeEnabled = this.behaviors.IsColumnsResizeEnabled;
            this.dataGrid.ShowGridHeader = this.behaviors.ShowGridHeader;
            this.dataGrid.ShowGridHeaderTooltip = this.behaviors.ShowGridHeaderTooltip;
            this.dataGrid.EnterKeyToMoveToSiblingNode = this.behaviors.EnterKeyToMoveToSiblingNode;
            this.dataGrid.UseVirtualization = this.behaviors.UseVirtualization;
            this.dataGrid.UseCustomFiltering = this.behaviors.UseCustomFiltering;
            this.dataGrid.ShouldScrollToLastRow = this.behaviors.ShouldScrollToLastRow;
            this.dataGrid.Telemetry = this.behaviors.GetTelemetryData();
        }

        private void AddViewEventHandlers()
        {
            this.dataGrid.GiveUsFeedbackClicked += GiveUsFeedbackClicked;
            this.dataGrid.SelectionChanged += HandleSelectionChanged;
            this.dataGrid.CellDoubleClicked += this.TriggerItemDoubleClickedEvent;
            this.dataGrid.CellIconClicked += this.OnCellIconClicked;
            this.dataGrid.GetHeaderConfiguration += this.GetHeaderConfigurationEvent;
            this.dataGrid.GetColumns += this.GetColumns;
            this.dataGrid.GetRows += this.GetRows;
            this.dataGrid.GetPartialRowsUpdate += this.GetPartialRowsUpdate;
            this.dataGrid.GetFilteredRowKeys += this.GetSearchableRows;
            this.dataGrid.SortChanged += SortChanged;
            this.dataGrid.GetSort += this.GetSort;
            this.dataGrid.GetFooter += this.GetFooter;
            this.dataGrid.GetNotice += this.GetNotice;
            this.dataGrid.FooterButtonClicked += this.OnFooterButtonClicked;
            this.dataGrid.FooterButtonSelectedOptionChanged += this.OnFooterButtonSelectedOptionChanged;
            this.dataGrid.FooterClickableTextClicked += this.OnFooterClickableTextClicked;
            this.dataGrid.RowExpanded += this.HandleItemExpanded;
            this.dataGrid.RowCollapsed += this.HandleItemCollapsed;
            this.dataGrid.FooterInputValueChanged += this.OnFooterInputValueChanged;
            this.dataGrid.CellRightClicked += this.TriggerCellRightClickedEvent;
            // Edition handlers are attached only when edition is enabled.
            if (this.behaviors.IsEditionEnabled)
            {
                this.dataGrid.CellEditionStarted += this.ChangeCellInEdition;
                this.dataGrid.CellValueChanged += this.TriggerCellValueChangedEvent;
                this.dataGrid.CellEditionEnded += this.TriggerCellEditionEndedEvent;
                this.dataGrid.GetCellEditionPredefinedValues += this.GetCellEditionPredefinedValues;
            }
        }

        private void RemoveViewEventHandlers()
        {
            this.dataGrid.GiveUsFeedbackClicked -= GiveUsFeedbackClicked;
            this.dataGrid.SelectionChanged -= HandleSelectionChanged;
            this.dataGrid.CellDoubleClicked -= this.TriggerItemDoubleClickedEvent;
            this.dataGrid.CellIconClicked -= this.OnCellIconClicked;
            this.dataGrid.GetHeaderConfiguration -= this.GetHeaderConfigurationEvent;
            this.dataGrid.GetColumns -= this.GetColumns;
            this.dataGrid.GetRows -= this.GetRows;
            this.dataGrid.GetPartialRowsUpdate -= this.GetPartialRowsUpdate;
            this.dataGrid.GetFilteredRowKeys -= this.GetSearchableRows;
            this.dataGrid.SortChanged -= SortChanged;
            this.dataGrid.GetSort -= this.GetSort;
            this.dataGrid.GetFooter -= this.GetFooter;
            this.dataGrid.GetNotice -= this.GetNotice;
            this.dataGrid.FooterButtonClicked -= this.OnFooterButtonClicked;
            this.dataGrid.FooterButtonSelectedOptionChanged -= this.OnFooterButtonSelectedOptionChanged;
            this.dataGrid.FooterClickableTextClicked -= this.OnFooterClickableTextClicked;
            this.dataGrid.RowExpanded -= this.HandleItemExpanded;
            this.dataGrid.RowCollapsed -= this.HandleItemCollapsed;
            this.dataGrid.FooterInputValueChanged -= this.OnFooterInputValueChanged;
            this.dataGrid.CellRightClicked -= this.TriggerCellRightClickedEvent;

            // The edition handlers are detached under the same check. They are removed only if
            // IsEditionEnabled reads the same as it did when SetupView attached them.
            if (this.behaviors.IsEditionEnabled)
            {
                this.dataGrid.CellEditionStarted -= this.ChangeCellInEdition;
                this.dataGrid.CellValueChanged -= this.TriggerCellValueChangedEvent;
                this.dataGrid.CellEditionEnded -= this.TriggerCellEditionEndedEvent;
                this.dataGrid.GetCellEditionPredefinedValues -= this.GetCellEditionPredefinedValues;
            }
        }

        private void RefreshSort()
        {
            this.dataGrid.RefreshSort();
        }

        /// <summary>
        /// Starts from the current display order, which re-sorts first if stale. SetOrderTo then
        /// moves items through its callback so the roots follow the order of items, matching on
        /// Object.Equals of the wrapped object. Assigning SortedItems marks the order fresh, so
        /// this order replaces the column sort until the next index change. Lists of one or zero
        /// objects skip the moves.
        /// </summary>
        private void ReorderFromNewDataList(IEnumerable<ObjectType> items)
        {
            if (items != null)
            {
                var reorderedItems = new ObservableCollection<DataGridItem<ObjectType>>(this.SortedItems);
                if (items.Count() > 1)
                {
                    reorderedItems.SetOrderTo(items, (item, obj) => Object.Equals(item.Object, obj), (oldIndex, newIndex) => reorderedItems.Move(oldIndex, newIndex));
                }
                this.SortedItems = reorderedItems;
            }
        }

        private void UnselectAllItems()
        {
            this.SelectedItems.Apply(item => item.IsSelected = false);
        }

        private void NotifyViewSelectionChanged()
        {
            this.dataGrid.RefreshSelection();
        }

        /// <summary>
        /// A null input starts the cycle at ascending, and descending ends it with null.
        /// </summary>
        private ListSortDirection? NextSort(ListSortDirection? currentSort)
        {
            switch (currentSort)
            {
                case ListSortDirection.Ascending:
                    return ListSortDirection.Descending;
                case ListSortDirection.Descending:
                    return null;
                default:
                    return ListSortDirection.Ascending;
            }
        }

        /// <summary>
        /// Depth-first search: an item is tested before its children, and the children of an
        /// expanded item are searched before the next sibling.
        /// </summary>
        private DataGridItem<ObjectType> FindFirst(IEnumerable<DataGridItem<ObjectType>> subset, Func<DataGridItem<ObjectType>, bool> condition)
        {
            foreach (var item in subset)
            {
                if (condition(item))
                {
                    return item;
                }

                if (item.IsExpanded)
                {
                    foreach (var child in item.Children)
                    {
                        var match = FindFirst(item.Children, condition);
                        if (match != null)
                        {
                            return match;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Lazy breadth-first walk that never visits items under collapsed parents. Each
        /// enumeration walks the tree again, so results follow its current state.
        /// </summary>
        private IEnumerable<DataGridItem<ObjectType>> FlatMap(IEnumerable<DataGridItem<ObjectType>> subset, Func<DataGridItem<ObjectType>, bool> condition)
        {
            var pendingItems = new Queue<DataGridItem<ObjectType>>(subset);
            while (pendingItems.Count > 0)
            {
                var item = pendingItems.Dequeue();
                if (condition(item))
                {
                    yield return item;
                }

                if (item.IsExpanded)
                {
                    foreach (var child in item.Children)
                    {
                        pendingItems.Enqueue(child);
                    }
                }
            }
        }

        /// <summary>
        /// Runs action on match only, then UnindexItem on every descendant, expanded or not. The
        /// flag is set when any visited item is selected. For roots the action is RemoveRootItem,
        /// since only roots are stored in rootItems; descendants just lose their keys.
        /// </summary>
        private void FlatMapNoReturn(Action<DataGridItem<ObjectType>> action, DataGridItem<ObjectType> match, ref bool removedSelectedItem)
        {
            if (match.IsSelected)
            {
                removedSelectedItem = true;
            }
            action(match);
            foreach (var child in match.Children)
            {
                FlatMapNoReturn(this.UnindexItem, child, ref removedSelectedItem);
            }
        }

        private void RemoveInvalidItems(IEnumerable<ObjectType> subset, ref bool removedSelectedItem)
        {
            // The roots are copied to a list first, so removing roots does not alter the sequence
            // being walked.
            foreach (var invalidItem in this.RootItems.ToList().Where(x => !this.behaviors.ItemIsValid(subset, x.Object)))
            {
                this.FlatMapNoReturn(this.RemoveRootItem, invalidItem, ref removedSelectedItem);
            }
        }

        /// <summary>
        /// The new item gets a registry key and the order is marked stale. rootItems.Add expects
        /// obj not to be a root already.
        /// </summary>
        public DataGridItem<ObjectType> AddRootItem(ObjectType obj)
        {
            var item = this.CreateAndIndexItem(obj);

            this.rootItems.Add(obj, item);

            return item;
        }

        /// <summary>
        /// Removes the root entry and unregisters its key. The children are unregistered by
        /// FlatMapNoReturn, not here.
        /// </summary>
        public void RemoveRootItem(DataGridItem<ObjectType> item)
        {
            DebugExtensions.AndCheckResult(this.rootItems.Remove(item.Object));
            this.UnindexItem(item);
        }

        public DataGridItem<ObjectType> GetRootItem(ObjectType obj)
        {
            DebugExtensions.MustBeSet(this.rootItems);
            return this.rootItems.GetValueOrDefault(obj);
        }

        /// <summary>
        /// Each indexing helper sets shouldReorderItems, so the next SortedItems read rebuilds the
        /// order.
        /// </summary>
        private DataGridItem<ObjectType> CreateAndIndexItem(ObjectType obj)
        {
            var item = new DataGridItem<ObjectType>(obj);
            this.dataItemCache.Register(item);
            this.shouldReorderItems = true;
            return item;
        }

        private void UnindexItem(DataGridItem<ObjectType> item)
        {
            this.dataItemCache.Unregister(item);
            this.shouldReorderItems = true;
        }

        /// <summary>
        /// Register does nothing for an item that already has a key. An updated item therefore
        /// keeps its row key, and the view can match the row.
        /// </summary>
        private void UpdateAndIndexItem(DataGridItem<ObjectType> item, ObjectType obj)
        {
            item.UpdateObject(obj);
            this.rootItems[obj] = item;
            this.dataItemCache.Register(item);
            this.shouldReorderItems = true;
        }

        /// <summary>
        /// Rebuilds the list from the roots. With no sort, or an index that names no column, the
        /// root order stands. Descending flips the comparer's sign: a result of 3 for a versus b
        /// becomes -3, which puts b first.
        /// </summary>
        private void Reorder()
        {
            this.sortedItems = this.RootItems.ToList();
            if (this.currentSort == null)
            {
                return;
            }

            var column = Columns.ElementAtOrDefault(this.currentSort.First);

            if (column == null)
            {
                return;
            }

            var direction = this.currentSort.Second == ListSortDirection.Ascending ? 1 : -1;
            var comparer = Comparer<DataGridItem<ObjectType>>.Create((a, b) => direction * column.SortComparer(a, b));

            this.sortedItems = this.sortedItems.OrderBy(x => x, comparer).ToList();
        }
        
        /// <summary>
        /// Resolves through the registry, so keys of unregistered items no longer resolve.
        /// </summary>
        public DataGridItem<ObjectType> GetItemByKey(string itemKey)
        {
            return this.dataItemCache.FindByKey(itemKey);
        }
    
        #region type converters helper methods
        internal string GetItemKey(DataGridItem<ObjectType> item)
        {
            return this.dataItemCache.GetKey(item);
        }

        /// <summary>
        /// The width type starts as star or pixel from IsStar. An Adjustable, Minimum or Maximum
        /// option then overrides it with the matching star variant, whatever IsStar said.
        /// Searchability is read from the behaviors for each column.
        /// </summary>
        private DataGridViewColumn GetColumnDTO(DataGridColumn column)
        {
            var adjustableWidthOption = column.Width.AdjustableOption;
            var widthType = column.Width.IsStar ? WidthType.Star : WidthType.Pixel;
            switch (adjustableWidthOption)
            {
                case GridDimension.AdjustOption.Adjustable:
                    widthType = WidthType.StarVariable;
                    break;
                case GridDimension.AdjustOption.Minimum:
                    widthType = WidthType.StarMinimum;
                    break;
                case GridDimension.AdjustOption.Maximum:
                    widthType = WidthType.StarMaximum;
                    break;
                case GridDimension.AdjustOption.Default:
                default:
                    break;
            }

            return new DataGridViewColumn
            {
                id = column.Id,
                name = column.HeaderName,
                isSortable = column.SortComparer != null,
                isSearchable = this.behaviors.SearchableColumnsIds().Contains(column.Id),
                isEditable = column.IsEditable ? NullableBoolean.True : NullableBoolean.False,
                isSensitiveInformation = column.IsSensitiveInformation,
                width = column.Width.Value,
                widthType = widthType
            };
        }
        
        /// <summary>
        /// Builds one view row with a cell for each visible column, filled from the behaviors, and
        /// nests the children. A link is attached only when both its first and second parts are
        /// non-empty. Converting an expanded row first refreshes its children from the behaviors,
        /// so building rows can create or unregister items and resync the selection.
        /// </summary>
        internal DataGridViewRow ConvertRow(DataGridItem<ObjectType> item)
        {
            var selectableColumns = Columns.Where(column => column.IsVisible);
            var allValues = new List<DataGridViewCell>();
            var result = new DataGridViewRow
            {
                key = this.GetItemKey(item),
                isSummary = this.behaviors.IsSummary(item),
                isExpanded = item.IsExpanded,
                isMarkedAsHidden = this.behaviors.IsMarkedAsHidden(item)
            };

            foreach (var column in selectableColumns)
            {
                string columnKey = column.Id;

                var value = this.behaviors.GetCellValue(item, column)?.ToString();
                var tooltip = this.behaviors.GetTooltip(item, column);
                var extraInfo = this.behaviors.GetCellExtraInfo(item, column);
                var icon = this.behaviors.GetCellIcon(item, column).ConvertToViewIcon(this.behaviors.GetCellObject(item, column), this.dataGrid);
                var isDisabled = this.behaviors.IsDisabledNode(item, column);
                var decoration = this.behaviors.GetCellDecoration(item, column);
                var editionInfo = this.behaviors.GetCellEditionInfo(item, column);
                var cell = new DataGridViewCell
                {
                    columnKey = columnKey,
                    value = value,
                    tooltip = tooltip,
                    extraInfo = extraInfo,
                    icon = icon,
                    isIconDisabled = isDisabled,
                    decoration = decoration,
                    editionInfo = editionInfo
                };

                var cellLinkData = this.behaviors.GetCellLink(item, column);

                if (!(cellLinkData.Item1.IsNullOrEmpty() || cellLinkData.Item2.IsNullOrEmpty()))
                {
                    cell.link = new DataGridViewCellLink
                    {
                        url = cellLinkData.Item1,
                        text = cellLinkData.Item2,
                        position = cellLinkData.Item3
                    };
                }

                allValues.Add(cell);
            }

            result.values = allValues.ToArray();
            result.children = GetChildrenDTOs(item);
            return result;
        }

        /// <summary>
        /// A null direction maps to None.
        /// </summary>
        private DataGridColumnSortDirection ConvertToColumnSortDirection(ListSortDirection? direction)
        {
            switch (direction)
            {
                case ListSortDirection.Ascending:
                    return DataGridColumnSortDirection.Ascending;
                case ListSortDirection.Descending:
                    return DataGridColumnSortDirection.Descending;
                default:
                    return DataGridColumnSortDirection.None;
            }
        }

        /// <summary>
        /// Any value other than single or multiple selection means no selection.
        /// </summary>
        private DataGridSelectionType ConvertToDataGridSelectionType(SelectionType selectionType)
        {
            switch (selectionType)
            {
                case SelectionType.SingleSelection:
                    return DataGridSelectionType.SingleSelection;
                case SelectionType.MultipleSelection:
                    return DataGridSelectionType.MultipleSelection;
                default:
                    return DataGridSelectionType.NoSelection;
            }
        }

        /// <summary>
        /// Null tells the view that the row cannot have children. An empty array marks an
        /// expandable row that is collapsed. Otherwise the children are reconciled with the
        /// behaviors before conversion.
        /// </summary>
        private DataGridViewRow[] GetChildrenDTOs(DataGridItem<ObjectType> parent)
        {
            if (!this.behaviors.HasChildren(parent.Object)) return null;
            if (!parent.IsExpanded) return Array.Empty<DataGridViewRow>();

            this.ExpandSubNodesObjects(parent);

            return parent.Children.Select(this.ConvertRow).ToArray();
        }

        // Ensure that when expanding all nodes their children map is the last object they have.
        private void ExpandSubNodesObjects(DataGridItem<ObjectType> root)
        {
            this.UpdateChildrenMapForGroup(root);
            foreach (var child in root.Children)
            {
                if (child.IsExpanded)
                {
                    this.ExpandSubNodesObjects(child);
                }
            }
        }

        /// <summary>
        /// Reconciles an item's children with behaviors.GetChildren by object equality. Existing
        /// children that match a new object are updated in place, new objects are appended as new
        /// items, and children whose object is gone are unregistered with their subtree and
        /// removed. Example: children A, B, C with new objects B, D become B, D. Existing children
        /// must have distinct objects, because Dictionary.Add throws on a repeated key.
        /// </summary>
        private void UpdateChildrenMapForGroup(DataGridItem<ObjectType> group)
        {
            IList<DataGridItem<ObjectType>> children = group.Children;

            var objectToItemMapping = new Dictionary<ObjectType, DataGridItem<ObjectType>>();
            children.Apply(child => objectToItemMapping.Add(child.Object, child));

            var newChildren = this.behaviors.GetChildren(group.Object);

            // With no new children every existing child counts as stale, so each is unindexed with
            // its subtree and removed before the lookup is emptied.
            if (newChildren == null || newChildren.Any() == false)
            {
                var removedSelectedChild = false;
                foreach (var child in children)
                {
                    this.FlatMapNoReturn(this.UnindexItem, child, ref removedSelectedChild);
                }
                children.Clear();
                objectToItemMapping.Clear();
                if (removedSelectedChild)
                {
                    this.RefreshSelection();
                }
            }

            // A null newChildren reaches here only after the branch above has removed everything,
            // so the loop does nothing.
            foreach (var newChild in newChildren ?? Enumerable.Empty<ObjectType>())
            {
                DataGridItem<ObjectType> existingChild;
                if (!objectToItemMapping.TryGetValue(newChild, out existingChild))
                {
                    var newItem = this.CreateAndIndexItem(newChild);
                    children.Add(newItem);
                }
                else
                {
                    existingChild?.UpdateObject(newChild);
                    objectToItemMapping.Remove(newChild);
                }
            }

            var removedSelectedItem = false;
            // Objects still in the map matched no new child. Each one is located in children by
            // Object.Equals and removed, and its subtree's keys are unregistered.
            objectToItemMapping.Keys.Apply((obj) =>
            {
                var index = DebugExtensions.AndCheckNotNull(children.GetIndexOfAndObject(item => Object.Equals(item.Object, obj)));
                this.FlatMapNoReturn(this.UnindexItem, index.Second, ref removedSelectedItem);
                children.RemoveAt(index.First);
            });
            if (removedSelectedItem)
            {
                this.RefreshSelection();
            }
        }
        #endregion

        #region Selection Helpers methods
        /// <summary>
        /// Every visible cell value goes on its own line, and items are separated by line breaks
        /// too. Example: two selected items with three visible columns give six lines, and a null
        /// value gives an empty line.
        /// </summary>
        private string GetSelectedAsText()
        {
            var result = this.SelectedItems.Select((item) =>
            {
                return string.Join(Environment.NewLine, this.Columns.Where(x => x.IsVisible).Select(x =>
                {
                    var value = this.behaviors.GetCellValue(item, x);

                    var text = value == null ? null : value.ToString();
                    return text ?? string.Empty;
                }));
            });

            return string.Join(Environment.NewLine, result);
        }

        /// <summary>
        /// Children are fetched only when an item goes from collapsed to expanded. With
        /// shouldExpandChildren the whole subtree is expanded, and each child loads its own
        /// children as it expands.
        /// </summary>
        private void ExpandItem(DataGridItem<ObjectType> item, bool shouldExpandChildren)
        {
            bool wasNotExpanded = !item.IsExpanded;
            if (wasNotExpanded)
            {
                item.IsExpanded = true;
                this.UpdateChildrenMapForGroup(item);
            }

            if (shouldExpandChildren)
            {
                foreach (var child in item.Children)
                {
                    this.ExpandItem(child, shouldExpandChildren);
                }
            }
        }

        /// <summary>
        /// Collapsing keeps the children and their keys, so expanding again reuses the same items.
        /// </summary>
        private void CollapseItem(DataGridItem<ObjectType> item, bool shouldCollapseChildren)
        {
            bool wasExpanded = item.IsExpanded;
            if (wasExpanded)
            {
                item.IsExpanded = false;
            }

            if (shouldCollapseChildren)
            {
                foreach (var child in item.Children)
                {
                    this.CollapseItem(child, shouldCollapseChildren);
                }
            }
        }

        /// <summary>
        /// Matches each object against the current roots. A match is updated in place and, if
        /// expanded, its subtree's children are reconciled; otherwise a new root is added. A
        /// repeated object is added on its first occurrence and updated on the next, so it lands in
        /// both lists. Null or empty input yields two empty lists.
        /// </summary>
        private void UpdateOrAddRootItems(IEnumerable<ObjectType> newData, out List<ObjectType> updatedObjects, out List<ObjectType> addedObjects)
        {
            updatedObjects = new List<ObjectType>();
            addedObjects = new List<ObjectType>();
            if (newData.IsNullOrEmpty())
            {
                return;
            }

            //update root items or add new root items
            foreach (var obj in newData)
            {
                var downtreeItem = GetRootItem(obj);
                if (downtreeItem != null)
                {
                    this.UpdateAndIndexItem(downtreeItem, obj);
                    updatedObjects.Add(obj);
                    if (downtreeItem.IsExpanded)
                    {
                        this.ExpandSubNodesObjects(downtreeItem);
                    }
                }
                else
                {
                    this.AddRootItem(obj);
                    addedObjects.Add(obj);
                }
            }
        }
        #endregion

        #region Dealing with objects Helpers
        /// <summary>
        /// Two-way map between items and string keys, guarded by one lock. Keys come from a counter
        /// and are not reused until ClearRegistry resets it. Example: registering three items gives
        /// keys 0, 1 and 2; unregistering 1 and registering another item gives 3.
        /// </summary>
        private class ItemKeyRegistry
        {
            private readonly object syncRoot = new object();
            private readonly IDictionary<string, DataGridItem<ObjectType>> itemsByKey = new Dictionary<string, DataGridItem<ObjectType>>();
            private readonly IDictionary<DataGridItem<ObjectType>, string> keysByItem = new Dictionary<DataGridItem<ObjectType>, string>();
            private long nextKey;

            public string GetKey(DataGridItem<ObjectType> item)
            {
                lock (this.syncRoot)
                {
                    return this.GetKeyUnlocked(item);
                }
            }

            public DataGridItem<ObjectType> FindByKey(string key)
            {
                lock (this.syncRoot)
                {
                    return this.itemsByKey.GetValueOrDefault(key);
                }
            }

            /// <summary>
            /// Registering an item that already has a key keeps the old key.
            /// </summary>
            public void Register(DataGridItem<ObjectType> item)
            {
                lock (this.syncRoot)
                {
                    if (this.keysByItem.ContainsKey(item))
                    {
                        return;
                    }
                    var key = this.CreateKey();
                    this.keysByItem.Add(item, key);
                    this.itemsByKey.Add(key, item);
                }
            }

            /// <summary>
            /// An item without a key is ignored.
            /// </summary>
            public void Unregister(DataGridItem<ObjectType> item)
            {
                lock (this.syncRoot)
                {
                    if (!this.keysByItem.ContainsKey(item))
                    {
                        return;
                    }
                    var key = this.GetKeyUnlocked(item);
                    if (this.itemsByKey.ContainsKey(key))
                    {
                        this.itemsByKey.Remove(key);
                    }
                    this.keysByItem.Remove(item);
                }
            }

            public void ClearRegistry()
            {
                lock (this.syncRoot)
                {
                    this.keysByItem.Clear();
                    this.itemsByKey.Clear();
                    this.nextKey = 0;
                }
            }

            /// <summary>
            /// Called by Register while it holds the lock.
            /// </summary>
            private string CreateKey()
            {
                var key = this.nextKey;
                this.nextKey = key + 1;
                return key.ToString();
            }

            /// <summary>
            /// The caller must hold syncRoot.
            /// </summary>
            private string GetKeyUnlocked(DataGridItem<ObjectType> item)
            {
                return this.keysByItem.GetValueOrDefault(item);
            }
        }
        #endregion
    }
}
