/*
 * Shows search results in a single-select popup list, grouped under category titles that arrive
 * mixed into the result sequence. ShowSearchResults first records each entry's category, then adds
 * every entry except the titles, highlights one entry and opens the list. Choosing an item runs
 * its interaction action unless the entry is disabled, then clears the list and raises
 * SearchResultClicked. The category dictionary is the only state shared between filling the list
 * and grouping it.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter
{
    public class SearchResultsListPresenter : AbstractListEditorPresenter<SearchEntry>, ISearchResultsPresenter
    {
        public event Action SearchResultClicked;
        public event Action SearchResultDragEnd;

        private TextSelection _textSelection;

        /// <summary>
        /// Keyed by SearchEntry.GetHashCode; an entry whose hash matches one already stored
        /// overwrites that entry's category.
        /// </summary>
        private readonly Dictionary<int, string> _listItemToCategory = new Dictionary<int, string>();

        public SearchResultsListPresenter(string id, IPresenter parentPresenter, IListView view) : base(id, parentPresenter, MergeContext.None, view)
        {
            // Selecting an item runs ItemSelected, so one click both runs the action and closes
            // the result set.
            SelectionChanged += ItemSelected;
            SetupView();
        }

        public override TextSelection TextSelection
        {
            get => _textSelection;
            set => _textSelection = value;
        }

        public void SelectCurrentResult()    => SelectCurrentItem();
        public void SelectNextResult()       => SelectNextItem();
        public void SelectPreviousResult()   => SelectPreviousItem();
        void ISearchResultsPresenter.ResetSearch() => HideList();

        protected override IDraggableObject OnDragSourceRequested(string dragSourceKey)
        {
            return GetItemByKey(dragSourceKey)?.Object.DraggableObject;
        }
        protected override bool IsDraggable(SearchEntry entry)
        {
            return entry.IsDraggableObject;
        }
        /// <summary>
        /// Throws KeyNotFoundException for any entry not recorded by populateListOfStrings, so
        /// items must be added only through ShowSearchResults.
        /// </summary>
        protected override string GetGroup(SearchEntry entry)
        {
            return _listItemToCategory[entry.GetHashCode()];
        }
        protected override string GetDisplayName(SearchEntry entry)
        {
            return entry.Name;
        }
        protected override Model.Icon GetIcon(SearchEntry entry)
        {
            return entry.Icon;
        }
        protected override bool ItemIsValid(SearchEntry entry)
        {
            return true;
        }
        protected override bool IsVisible(ListItem<SearchEntry> listItem)
        {
            return true;
        }
        protected override void InnerRefreshView()
        {
            base.InnerRefreshView();
        }
        protected override string GetToolTip(SearchEntry entry)
        {
            return entry.Name + Environment.NewLine + entry.Description;
        }
        protected override bool HasDraggableHint => true;
        protected override bool IsPopupMode => true;
        protected override bool HasAnimation => true;
        protected override ListItemSize ListItemSize => ListItemSize.Normal;
        protected override ListMode Mode => ListMode.SingleSelect;

        protected override void OnDragEnd() => SearchResultDragEnd?.Invoke();

        public void ShowSearchResults(IEnumerable<SearchEntry> results)
        {
            // Categories have to be recorded before AddItems, because grouping looks them up in
            // _listItemToCategory.
            populateListOfStrings(results);
            IEnumerable<SearchEntry> entries = results.Where(x => !SearchEntry.isSearchEntryCategoryTitle(x));
            AddItems(entries);
            // Runs on the full sequence, title entries included, but an entry with no list item is
            // not highlighted.
            SynchronizeItem(results);
            RefreshSelection();
            InnerRefreshView();
            ShowList();
        }

        /// <summary>
        /// Prefers the first entry marked IsSelectedOnOpen; otherwise tries the first entry, which
        /// does nothing if that entry is a category title or the sequence is empty.
        /// </summary>
        private void SynchronizeItem(IEnumerable<SearchEntry> results)
        {
            SearchEntry entry = results.FirstOrDefault(x => x.IsSelectedOnOpen);
            if(entry != null)
                HighlightSelectedItem(entry);
            else
                HighlightSelectedItem(results.FirstOrDefault());
        }

        private void HighlightSelectedItem(SearchEntry firstElement)
        {
            ListItem<SearchEntry> item = GetItem(firstElement);
            if (item != null)
                SetSelectedObjects(new[] { GetListItemKey(item) });
        }

        private void ItemSelected()
        {
            // Takes only the first selected item, matching the single-select mode.
            SearchEntry selectedSearchEntry = SelectedItems.FirstOrDefault()?.Object;
            if (selectedSearchEntry != null)
            {
                // A disabled entry still closes the list and raises the event, but its action is
                // skipped.
                if (!selectedSearchEntry.IsDisabled)
                {
                    selectedSearchEntry.InteractionItem.MustBeSet();
                    selectedSearchEntry.InteractionItem.Action();
                }
            }
            ClearItemsAndIds();
            SearchResultClicked?.Invoke();
        }

        /// <summary>
        /// Walks the results in order, so each non-title entry belongs to the nearest title before
        /// it; entries before any title get an empty category.
        /// </summary>
        private void populateListOfStrings(IEnumerable<SearchEntry> searchEntry)
        {
            string category = string.Empty;
            ClearItemsAndIds();

            foreach (SearchEntry e in searchEntry)
            {
                if (SearchEntry.isSearchEntryCategoryTitle(e))
                {
                    category = e.Name;
                    continue;
                }
                // Title entries themselves are never stored, because the continue above skips
                // them.
                _listItemToCategory[e.GetHashCode()] = category;
            }
        }
    }
}
