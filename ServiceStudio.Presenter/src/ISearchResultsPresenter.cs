/*
 * List presenter of search entries: it shows results, moves and selects the current one, resets,
 * and raises click and drag-end events.
 */
using ServiceStudio.Presenter;
using ServiceStudio.View;
using System.Collections.Generic;

internal interface ISearchResultsPresenter : IListPresenter<SearchEntry>
{
    event System.Action? SearchResultClicked;
    event System.Action? SearchResultDragEnd;
    void ShowSearchResults(IEnumerable<SearchEntry> results);
    void SelectCurrentResult();
    void OnAfterDragDrop();
    void SelectNextResult();
    void SelectPreviousResult();
    void ResetSearch();
}
