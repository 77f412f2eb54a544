/*
 * A generic presenter keeps each domain object paired with a ListItem wrapper and serves those
 * wrappers to a list view through the view's callbacks. SetItems compares the incoming objects
 * with the current ones: it adds new objects, refreshes existing ones, removes the rest, reorders
 * to match the input, and then asks the view to reload. The view pulls rows through OnGetItems and
 * reports clicks and selection by string keys, which three dictionaries translate back to items.
 * Selection can change on either side, and OnSelectionChanged keeps the two in step. SetupView
 * must run before the view's requests reach the presenter, and Dispose detaches those handlers
 * again.
 */
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Collections.ObjectModel;
using ServiceStudio.Common;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// ObjectType is the key of itemsById, so its equality decides whether two objects share one
    /// row; it must be a reference type.
    /// </summary>
    public abstract class AbstractListEditorPresenter<ObjectType> : AbstractEditorPresenter, IListPresenter<ObjectType>
        where ObjectType : class
    {
        #region Constructors

        public AbstractListEditorPresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, IListView view) : base(id, parentPresenter, mergeContext, view)
        {
            this.listView = view;
            // The drag source handler is attached here, outside
            // Subscribe/UnsubscribeViewEventHandlers; the default returns null, so no object is
            // dragged unless a subclass overrides it.
            view.DragSourceRequested += OnDragSourceRequested;
        }

        protected virtual IDraggableObject OnDragSourceRequested(string dragSourceKey)
        {
            return null;
        }
        
        #endregion

        #region SIGNALS

        public event Action SelectionChanged;

        #endregion

        #region Accessors

        public override ICommandTarget CommandTarget
        {
            get
            {
                // Yields a target only when FirstIfSingleOrDefault gives an item whose object
                // implements ICommandTarget; otherwise null.
                return SelectedItems.FirstIfSingleOrDefault()?.Object as ICommandTarget;
            }
        }

        public IEnumerable<ListItem<ObjectType>> SelectedItems
        {
            // Evaluated lazily on each enumeration, so it always reflects the current IsSelected
            // flags, in the dictionary's enumeration order.
            get { return itemsById.Values.Where(listItem => listItem.IsSelected); }
        }

        public IEnumerable<ListItem<ObjectType>> Items
        {
            get { return itemsById.Values; }
        }

        protected IEnumerable<ObjectType> Objects
        {
            get { return itemsById.Keys; }
        }

        protected virtual InteractionType NodeActionsInteractionType
        {
            get
            {
                return InteractionType.None;
            }
        }

        protected virtual bool IsMultipleSelectionEnabled
        {
            get { return false; }
        }

        protected virtual bool SelectionChangedEventDebounced
        {
            get { return false; }
        }

        protected virtual ServiceStudio.View.TelemetryInfoLegacy TelemetryData
        {
            get { return new ServiceStudio.View.TelemetryInfoLegacy(); }
        }
        protected virtual ListItemSize ListItemSize
        {
            get { return ListItemSize.Normal; }
        }

        protected virtual bool HasDraggableHint
        {
            get { return false; }
        }
        protected virtual bool IsPopupMode
        {
            get { return false; }
        }
        protected virtual bool HasAnimation
        {
            get { return false; }
        }

        protected virtual ServiceStudio.View.TelemetryInfoLegacy TelemetryDataForListItem
        {
            get { return new ServiceStudio.View.TelemetryInfoLegacy(); }
        }

        protected virtual ListMode Mode
        { get { return ListMode.Default; } }

        protected virtual ListItemIconSize IconSize
        { get { return ListItemIconSize.Default; } }

        #endregion

        #region Public Methods

        protected void SelectCurrentItem()
        {
            listView.SelectCurrentItem();
        }

        public void SelectNextItem()
        {
            listView.SelectNextItem();
        }

        public void SelectPreviousItem()
        {
            listView.SelectPreviousItem();
        }

        public void RefreshLoadingInformation()
        {
            listView.RefreshLoadingInformation();
        }
        protected void HideList()
        {
            listView.Hide();
        }

        public void SetSelection(IEnumerable<ObjectType> newSelection)
        {
            // The indexer throws for an object that is not in the list; the lookup is lazy and
            // runs only when the other overload enumerates the sequence.
            SetSelection(newSelection.Select(obj => itemsById[obj]));
        }

        public override void Activate()
        {
            listView.Activate();
        }

        #endregion

        #region Virtual Public Methods

        public virtual void Clear()
        {
            // Only itemsById is emptied here; after RefreshList the view pulls an empty array from
            // OnGetItems.
            itemsById.Clear();
            RefreshList();
        }

        #endregion

        #region Item Selection
        
        public void SetSelection(IEnumerable<ListItem<ObjectType>> newSelection)
        {
            var selection = newSelection;
            // With multi-selection off, the request is reduced through FirstIfSingleOrDefault
            // before it is compared and applied.
            if (!IsMultipleSelectionEnabled)
                selection = selection.FirstIfSingleOrDefault().ToEnumerable();

            // SequenceEqual is order-sensitive, so the same items given in a different order than
            // the dictionary's count as a change and are reapplied.
            if (selection.SequenceEqual(SelectedItems))
                return;

            // Runs with SelectionChanged muted, so listeners never see the empty selection that
            // exists between unselecting and reselecting.
            DoIgnoringEvents(() =>
            {
                UnselectAllItems();
                // Intersecting with Items drops any requested item that does not belong to this
                // list.
                var intersect = Items.Intersect(selection);
                intersect.Apply(item => item.IsSelected = true);
                BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(selection.CountEquals(SelectedItems.Count()));
            });

            OnSelectionChanged(); //We're not on a selection changed view event, so we need to call OnSelectionChanged
        }
        #endregion

        #region ObjectManipulation

        public void SetItems(IEnumerable<ObjectType> objs)
        {
            // Starts as every current object; each incoming object found here is struck off, so
            // whatever remains must be removed. Example: current {A,B,C}, input [B,D] gives B
            // refreshed, D added, and A and C removed.
            var removedObjects = itemsById.Keys.LegacyToHashSet();

            foreach (var obj in objs)
            {
                if (!removedObjects.Remove(obj))
                {
                    AddItem(obj);
                }
                else
                {
                    // The object is already a key, so AddItem takes its update path and must
                    // return false.
                    BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(AddItem(obj), "We shouldn't be adding this!");
                }
            }

            foreach (var obj in removedObjects)
            {
                ListItem<ObjectType> removedListObj = itemsById.GetValueOrDefault(obj);
                BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(RemoveItem(removedListObj));
            }

            // New items are appended at the end, so the order is rebuilt to follow the input
            // before the view reloads.
            SetOrderTo(objs);
            RefreshList();
        }

        protected void SetOrderTo<Type>(IEnumerable<Type> objs) where Type : ObjectType
        {
            // Items and SelectedItems take their order from the dictionary's enumeration, so the
            // values are reordered in a copy and the dictionary is then cleared and refilled in
            // that order.
            var newOrderedList = new ObservableCollection<ListItem<ObjectType>>(itemsById.Values);

            // Lists of zero or one element need no reordering; Count() enumerates objs, so a lazy
            // sequence is evaluated more than once.
            if (objs != null && objs.Count() > 1)
                newOrderedList.SetOrderTo(objs, (item, obj) => object.Equals(item.Object, obj), (oldIndex, newIndex) => newOrderedList.Move(oldIndex, newIndex));

            itemsById.Clear();

            newOrderedList.ToList().ForEach(item => itemsById.Add(item.Object, item));
        }

        #endregion

        #region Debug

        public sealed override void Dump(IndentedWriter writer)
        {
            base.Dump(writer);

            // Display names are written after the base dump, one per line, in list order.
            foreach (var listItem in itemsById.Values)
            {
                writer.WriteLine(listItem.DisplayName);
            }
        }
        #endregion

        #region Filter

        public void SetFilter(string filter)
        {
            // An empty filter is stored as null, which IsVisible treats as showing every item.
            if (StringUtils.IsEmpty(filter))
                currentFilter = null;
            else
                currentFilter = filter;
            // Forces a refresh so visibility can be re-evaluated against the new filter.
            ForceRefreshView();
        }
        #endregion

        #region Disposal
        public override void Dispose()
        {
            // Clear runs while the handlers are still attached, so the view can pull the empty
            // list before it is detached.
            Clear();
            UnsubscribeViewEventHandlers();

            base.Dispose();
        }
        #endregion

        #region Abstracts

        /// <summary>
        /// These hooks feed RefreshItem, which copies their results onto the ListItem, and
        /// ConvertListItem, which builds the view row.
        /// </summary>
        protected abstract string GetDisplayName(ObjectType obj);
        protected virtual string GetGroup(ObjectType obj) { return String.Empty; }
        protected abstract Icon GetIcon(ObjectType obj);
        protected virtual bool IsBold(ObjectType obj) { return false; }
        protected virtual bool IsReadOnly(ObjectType obj) { return false; }
        protected virtual bool IsDraggable(ObjectType obj) { return false; }
        protected virtual string GetToolTip(ObjectType obj) { return null; }
        protected virtual Decoration Decorate(ObjectType obj) { return Decoration.None; }
        protected virtual ListItemDecoration ConvertToViewDecoration(ListItem<ObjectType> listItem) { return ListItemDecoration.None; }
        /// <summary>
        /// Objects that fail this check are dropped from the list during InnerRefreshView.
        /// </summary>
        protected abstract bool ItemIsValid(ObjectType obj);

        protected virtual bool IsVisible(ListItem<ObjectType> listItem) 
        {
            // Case-insensitive substring match on DisplayName, so RefreshItem must set DisplayName
            // before it calls this.
            return currentFilter == null || StringUtils.ContainsIgnoreCase(listItem.DisplayName, currentFilter);
        }

        protected virtual ListViewItem[] OnGetItems()
        {
            // Answers the view's GetItems pull with only visible items, in list order.
            return Items.ToList().Where(item => item.IsVisible).Select(ConvertListItem).ToArray();
        }

        protected virtual LoadingInformation OnGetLoadingInformation()
        {
            return new LoadingInformation() { state = LoadingState.Finished };
        }

        protected void ShowList()
        {
            listView.Show();
        }

        protected virtual void OnDragEnd() { }

        protected virtual void OnItemInteractionItemClick(string itemKey, double interactionItemId)
        {
            // The view sends the index as a double, and Convert.ToInt32 rounds it to the nearest
            // integer before it indexes InteractionItems.
            int index = Convert.ToInt32(interactionItemId);
            GetItemByKey(itemKey).InteractionItems[index]?.Action?.Invoke();
        }

        private void OnItemDoubleClicked(string itemKey)
        {
            // A double-click is handled as an Enter key press through the base key handler; the
            // clicked key is not used.
            base.InnerOnKeyPressed(ShortcutKey.Enter, true);
        }

        /// <summary>
        /// Called after the view is done being set up.
        /// </summary>
        protected virtual void SetupViewEnded()
        {
            // Load is the last step of SetupView, after handlers are subscribed and properties
            // set, so the view's first requests reach this presenter.
            listView.Load();
        }

        #endregion

        #region Item Refresh

        protected virtual void RefreshItem(ListItem<ObjectType> item)
        {
            long generation = GetGeneration(item.Object);

            // Skips work when the object reports a real generation equal to the stored one, unless
            // ForceRefresh is set. Example: stored 5 and current 5 means no work, while the
            // default -1 always refreshes.
            if (!ForceRefresh && generation != -1 && generation == item.Generation)
            {
                return;
            }

            item.Generation = generation;

            item.DisplayName = GetDisplayName(item.Object);
            item.IsBold = IsBold(item.Object);
            item.IsReadOnly = IsReadOnly(item.Object);
            item.IsVisible = IsVisible(item);
            // Stored as a delegate, so the tooltip is computed only when ConvertListItem builds
            // the view row.
            item.ToolTip = () => GetToolTip(item.Object);
            item.Decoration = Decorate(item.Object);
            var icon = GetIcon(item.Object);

            // An empty icon leaves the previous icon in place; otherwise the icon is rebuilt with
            // the current decoration.
            if (icon != Icon.Empty)
            {
                item.Icon = icon.Decorate(item.Decoration);
            }

            RefreshItemInteractionItems(item);
        }

        protected virtual long GetGeneration(ObjectType obj)
        {
            // -1 means no generation tracking, which makes RefreshItem always recompute.
            return -1;
        }
        #endregion

        #region Updating View

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void DoIgnoringEvents(Action action)
        {
            // The handlers are saved and restored in finally, so an exception in the action still
            // leaves subscribers attached.
            var currentSelectionChangedEvents = SelectionChanged;

            SelectionChanged = DoNothing;
            try
            {
                base.DoIgnoringEvents(action);
            }
            finally
            {
                SelectionChanged = currentSelectionChangedEvents;
            }
        }

        protected virtual void BeforeRemoveItem(ListItem<ObjectType> item) { }

        bool RemoveItem(ListItem<ObjectType> item)
        {
            // Called while the item is still in all three maps.
            BeforeRemoveItem(item);
            bool removedFromItemsById = itemsById.Remove(item.Object);

            // The key is read before the reverse entry is removed, because it is needed to clear
            // listItemPerItemId.
            string itemId = itemIdsPerListItem.GetValueOrDefault(item);
            bool removedFromItemIdsPerListItem = itemIdsPerListItem.Remove(item);
            bool removedFromListItemPerItemId = listItemPerItemId.Remove(itemId);

            // True only when the item was present in all three maps.
            return removedFromItemsById && removedFromItemIdsPerListItem && removedFromListItemPerItemId;
        }

        protected override void InnerRefreshView()
        {
            //Update items or remove items if invalid
            itemsById.Values.ToArray().Apply(item =>
                {
                    if (ItemIsValid(item.Object))
                        RefreshItem(item);
                    else
                        BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(RemoveItem(item));
                });

            RefreshList();
        }

        protected ListItem<ObjectType> GetItem(ObjectType obj)
        {
            return itemsById.GetValueOrDefault(obj);
        }

        private void RefreshItemInteractionItems(ListItem<ObjectType> item)
        {
            // The list is reconciled by position so equal entries keep their instances. Example:
            // current [a,b,c] and new [a2,d] with a2 equal to a gives a updated from a2, b
            // replaced by d, and c removed.
            InteractionItem[] interactionItem = GetInteractionItems(item).ToArray();

            for (var i = 0; i < interactionItem.Length; i++)
            {
                if (item.InteractionItems.Count == i)
                {
                    item.InteractionItems.Add(interactionItem[i]);
                    continue;
                }

                InteractionItem newObject = interactionItem[i];
                InteractionItem currentObject = item.InteractionItems[i];

                if (currentObject.Equals(newObject))
                {
                    currentObject.Update(newObject);
                }
                else
                {
                    item.InteractionItems[i] = newObject;
                }
            }

            while (item.InteractionItems.Count > interactionItem.Length)
            {
                item.InteractionItems.RemoveAt(item.InteractionItems.Count - 1);
            }
        }

        private IEnumerable<InteractionItem> GetInteractionItems(ListItem<ObjectType> item)
        {
            // Interactions are fetched only when ContextMenuInteractionType is not None; their
            // text has accelerator markers stripped, which changes the interaction objects
            // themselves.
            return ContextMenuInteractionType == InteractionType.None
                ? Enumerable.Empty<InteractionItem>()
                : // if ContextMenu is disabled, do not apply any interaction
                this.ApplicableInteractions(item.Object as ICommandTarget, NodeActionsInteractionType, false)
                    .Select(interaction =>
                    {
                        interaction.Text = interaction.Text.WithoutAccelerators();
                        return interaction;
                    });
        }

        private ListViewItem ConvertListItem(ListItem<ObjectType> listItem)
        {
            // The row id is the item's string key; the tooltip delegate runs here.
            return new ListViewItem()
            {
                id = GetListItemKey(listItem),
                name = listItem.DisplayName,
                detail = listItem.Detail,
                icon = listItem.Icon.ConvertToViewIcon(listItem.Object, listView),
                group = GetGroup(listItem.Object),
                decoration = ConvertToViewDecoration(listItem),
                tooltip = listItem.ToolTip(),
                isEmphasized = listItem.IsBold,
                isReadOnly = listItem.IsReadOnly,
                isDraggable = IsDraggable(listItem.Object),
                interactionItems = GetViewInteractionItems(listItem.InteractionItems)
            };
        }

        protected virtual ViewInteractionItem[] GetViewInteractionItems(IList<InteractionItem> item)
        {
            // By default no interaction items are sent to the view, even when the ListItem holds
            // some.
            return Array.Empty<ViewInteractionItem>();
        }

        protected ListItem<ObjectType> GetItemByKey(string itemKey)
        {
            // Returns null for a key that is unknown or already removed.
            return listItemPerItemId.GetValueOrDefault(itemKey);
        }

        protected void UnselectAllItems()
        {
            SelectedItems.Apply(item => item.IsSelected = false);
        }
        #endregion

        #region Setup

        protected void SetupView()
        {
            // Handlers are subscribed before properties are set and Load is called.
            SubscribeViewEventHandlers();
            SetupViewProperties();
            SetupViewEnded();
        }

        protected void SubscribeViewEventHandlers()
        {
            listView.GetLoadingInformation += OnGetLoadingInformation;
            listView.SelectionChanged += OnViewSelectionChanged;
            listView.ItemDoubleClicked += OnItemDoubleClicked;
            listView.ItemInteractionItemClicked += OnItemInteractionItemClick;
            listView.GetItems += OnGetItems;
            listView.DragEnd += OnDragEnd;
        }

        private void SetupViewProperties()
        {
            listView.ListItemSize = ListItemSize;
            listView.TelemetryData = TelemetryData;
            listView.TelemetryDataForListItem = TelemetryDataForListItem;
            listView.IsMultipleSelectionEnabled = IsMultipleSelectionEnabled;
            listView.HasDraggableHint = HasDraggableHint;
            listView.IsPopupMode = IsPopupMode;
            listView.HasAnimation = HasAnimation;
            listView.Mode = Mode;
            listView.DebounceSelection = SelectionChangedEventDebounced;
        }

        protected void UnsubscribeViewEventHandlers()
        {
            listView.GetLoadingInformation -= OnGetLoadingInformation;
            listView.SelectionChanged -= OnViewSelectionChanged;
            listView.ItemDoubleClicked -= OnItemDoubleClicked;
            listView.ItemInteractionItemClicked -= OnItemInteractionItemClick;
            listView.GetItems -= OnGetItems;
            listView.DragEnd -= OnDragEnd;
        }
        #endregion

        protected virtual void OnSelectionChanged()
        {
            // Keys the view reports are mapped back to items, and unknown keys become null
            // entries. If these differ from the presenter's flags, the presenter's selection is
            // pushed to the view and read back before listeners are notified.
            var currentSelection = listView.SelectedObjects.Select(GetItemByKey).LegacyToHashSet();
            var newSelection = SelectedItems.LegacyToHashSet();

            //If currentSelection is different from newSelection, push changes to the view, and pull that change from it
            if (!currentSelection.SetEquals(newSelection))
            {
                SetSelectedObjects(SelectedItems.Select(GetListItemKey).ToArray());
                RefreshSelection();
            }

            SelectionChanged?.Invoke();
        }

        protected virtual void OnViewSelectionChanged(string[] selection)
        {
            // Keys with no matching item are dropped; if none remain, the previous selection is
            // kept as it is.
            var listSelection = ServiceStudio.Presenter.NonNullExtensions.WhereNotNull(selection.Select(GetItemByKey));

            if (listSelection.IsEmpty())
            { return; }

            UnselectAllItems();
            listSelection.Apply(item => item.IsSelected = true);

            OnSelectionChanged();
        }

        private void RefreshList()
        {
            listView.RefreshItemsList();
        }

        protected string GetListItemKey(ListItem<ObjectType> listItem)
        {
            return itemIdsPerListItem.GetValueOrDefault(listItem);
        }

        protected void ClearItemsAndIds()
        {
            // All three maps are emptied together; itemIdCounter is not reset, so later keys stay
            // unique.
            listItemPerItemId.Clear();
            itemIdsPerListItem.Clear();
            itemsById.Clear();
        }

        protected void AddItems(IEnumerable<ObjectType> objs)
        {
            objs.Apply(obj => AddItem(obj));
        }

        protected void RefreshSelection()
        {
            listView.RefreshSelection();
        }

        protected void SetSelectedObjects(string[] items)
        {
            listView.SelectedObjects = items;
        }

        bool AddItem(ObjectType obj)
        {
            ListItem<ObjectType> listItem;
            // A new object gets the next counter value as its key ("0", then "1" and so on), is
            // refreshed, and is then added to all three maps; it returns true.
            if (!itemsById.TryGetValue(obj, out listItem))
            {
                listItem = new ListItem<ObjectType>(obj);
                RefreshItem(listItem);
                itemsById.Add(obj, listItem);
                string itemId = (itemIdCounter++).ToString();
                listItemPerItemId.Add(itemId, listItem);
                itemIdsPerListItem.Add(listItem, itemId);

                return true;
            }
            else
            {
                // For an existing object, the wrapper takes the passed instance and the entry is
                // removed and re-added so that instance becomes the key; it returns false.
                listItem.UpdateObject(obj);
                itemsById.Remove(obj);
                itemsById[obj] = listItem;
                RefreshItem(listItem);
                return false;
            }
        }

        #region Fields

        readonly IListView listView;
        /// <summary>
        /// Only increases, so a key is never reused within one presenter.
        /// </summary>
        private long itemIdCounter = 0;
        /// <summary>
        /// The object-to-item map that decides membership and order; SetOrderTo refills it.
        /// </summary>
        private Dictionary<ObjectType, ListItem<ObjectType>> itemsById = new Dictionary<ObjectType, ListItem<ObjectType>>();
        /// <summary>
        /// listItemPerItemId and itemIdsPerListItem map keys and items both ways and are updated
        /// together in AddItem and RemoveItem.
        /// </summary>
        private readonly IDictionary<string, ListItem<ObjectType>> listItemPerItemId = new Dictionary<string, ListItem<ObjectType>>();
        private readonly IDictionary<ListItem<ObjectType>, string> itemIdsPerListItem = new Dictionary<ListItem<ObjectType>, string>();
        private string currentFilter = null;

        #endregion
    }
}
