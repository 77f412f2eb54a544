/*
 * Declares the search bar module. It has events for value changes, collapse, expand and the
 * default value, and a shortcut label. It also has calls to refresh the default, collapse, expand
 * or clear, plus the nested results list.
 */
namespace ServiceStudio.View;

public interface ISearchBarViewModule
{
    ISearchBarView View { get; }

    event SearchBarViewSearchValueChangedEventHandler SearchValueChanged;
    event SearchBarViewSearchCollapsedEventHandler SearchCollapsed;
    event SearchBarViewSearchExpandedEventHandler SearchExpanded;
    event SearchBarViewGetDefaultSearchValueEventHandler GetDefaultSearchValue;

    string SearchInputShortcut { get; set; }

    void RefreshDefaultSearchValue();

    void CollapseSearchBar();

    void ExpandSearchBar();

    void ClearSearchValue();

    IListViewModule SearchResults { get; }
}
