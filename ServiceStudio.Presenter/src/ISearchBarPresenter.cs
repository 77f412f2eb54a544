/*
 * Presenter for a search bar whose one added operation expands the bar.
 */
using ServiceStudio.Commands;
using ServiceStudio.Presenter;

internal interface ISearchBarPresenter : IPresenter
{
    void ExpandSearchBar();
}
