/*
 * Connects a search bar view to a search service and a search results list presenter. Typed text
 * is stored in the user settings' FindString and either fills the results list or clears it.
 * Expanding the bar seeds the results from the service's default value, and clicking or dragging a
 * result collapses the bar and clears the list. Up and Down move the selection, Enter picks the
 * current result while FindString is not blank, and Escape clears the typed value.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public class SearchBarPresenter : AbstractPresenter, ISearchBarPresenter, IPresenter, IBasePresenter
    {
        private readonly ISearchBarView searchBarView;
        private readonly ISearchResultsPresenter searchResultsPresenter;
        private readonly ISearchService searchService;

        public SearchBarPresenter(string id, IPresenter parentPresenter, ISearchBarView view, ISearchService searchService)
            : base(id, parentPresenter, MergeContext.None, view)
        {
            searchBarView = view;
            this.searchService = searchService;

            // The results presenter is parented to this presenter's own parent, not to this
            // presenter, and its id is the looked-up resource string.
            searchResultsPresenter = new SearchResultsListPresenter(StringResources.LookupString(36701), parentPresenter, view.SearchResults.View);
            searchResultsPresenter.SearchResultClicked += OnSearchResultClicked;
            searchResultsPresenter.SearchResultDragEnd += OnSearchResultDragEnd;

            // Handlers are attached before the view's Load so that any events the view raises
            // while loading reach them.
            RegisterEventHandlers();
            searchBarView.Load();
        }

        public void ExpandSearchBar()
        {
            searchBarView.ExpandSearchBar();
        }

        public override void Dispose()
        {
            // Only the results-presenter subscriptions are removed here.
            base.Dispose();
            searchResultsPresenter.SearchResultClicked -= OnSearchResultClicked;
            searchResultsPresenter.SearchResultDragEnd -= OnSearchResultDragEnd;
        }

        private void OnSearchResultClicked()
        {
            CollapseSearchBar();
            ClearSearchResults();
        }

        private void OnSearchResultDragEnd()
        {
            CollapseSearchBar();
            ClearSearchResults();
        }

        private void OnChildEditorActivation()
        {
            Aggregator.HandleChildEditorActivation(null, false);
        }

        private void CollapseSearchBar()
        {
            searchBarView.CollapseSearchBar();
        }

        private void RegisterEventHandlers()
        {
            searchBarView.SearchValueChanged += OnSearchValueChanged;
            searchBarView.SearchCollapsed += OnSearchCollapsed;
            searchBarView.SearchExpanded += OnSearchExpanded;
            searchBarView.GetDefaultSearchValue += GetDefaultSearchValue;
            searchBarView.ViewFocused += OnChildEditorActivation;

            // The shortcut text is read from the current mappings once, at construction.
            searchBarView.SearchInputShortcut = ShortcutKeysMappings.Current.SearchInSearchBarShortcutKey.GetDescription();
        }

        private string GetDefaultSearchValue()
        {
            return searchService.GetDefaultSearchValue();
        }

        /// <summary>
        /// Returns true when this presenter consumed the key; every other key goes to the base with
        /// checkParent forced to false, whatever value was passed in.
        /// </summary>
        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            switch (key)
            {
                case ShortcutKey.Up:
                    searchResultsPresenter.SelectPreviousResult();
                    return true;
                case ShortcutKey.Down:
                    searchResultsPresenter.SelectNextResult();
                    return true;
                case ShortcutKey.Enter:
                    // This relies on FindString, which OnSearchValueChanged keeps up to date; with
                    // blank text, Enter falls through to the base handling.
                    if (!string.IsNullOrWhiteSpace(UserSettings.Settings.Instance.FindString))
                    {
                        searchResultsPresenter.SelectCurrentResult();
                        return true;
                    }
                    return base.InnerOnKeyPressed(key, false);
                case ShortcutKey.Escape:
                    searchBarView.ClearSearchValue();
                    return true;
                default:
                    return base.InnerOnKeyPressed(key, false);
            }
        }

        private void OnSearchExpanded()
        {
            string defaultValue = GetDefaultSearchValue();
            // A blank default leaves the bar expanded with no results shown.
            if (!string.IsNullOrWhiteSpace(defaultValue))
            {
                searchBarView.RefreshDefaultSearchValue();
                ShowResults(GetSearchResults(defaultValue));
            }
        }

        private IEnumerable<SearchEntry> GetSearchResults(string value)
        {
            return searchService.GetSearchResults(value);
        }

        private void OnSearchCollapsed()
        {
            searchResultsPresenter.ResetSearch();
        }

        private void ClearSearchResults()
        {
            searchResultsPresenter.ResetSearch();
        }

        private void OnSearchValueChanged(string newValue)
        {
            // The value is stored before the blank check, so clearing the text also empties
            // FindString and disables Enter selection.
            UserSettings.Settings.Instance.FindString = newValue;
            if (string.IsNullOrWhiteSpace(newValue))
            {
                ClearSearchResults();
            }
            else
            {
                ShowResults(GetSearchResults(newValue));
            }
        }

        private void ShowResults(IEnumerable<SearchEntry> results)
        {
            // An empty result set resets the list instead of showing an empty one; the same
            // enumerable is passed on after Any, so it may be enumerated twice.
            if (results.Any())
            {
                searchResultsPresenter.ShowSearchResults(results);
            }
            else
            {
                ClearSearchResults();
            }
        }
    }
}
