/*
 * Hosts the search bar as a standalone view over a fresh SearchBarViewModule. Its four events, the
 * shortcut property, the four commands and the results list all forward to that module. View
 * lazily wraps this view in one cached adapter.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation {

    public class SearchBarView : ExtendedReactView, ISearchBarViewModule {
        private ISearchBarView view;
        public ISearchBarView View { get { return view ?? (view = new SearchBarViewAdapter(this)); } }
        public SearchBarView() : base(new SearchBarViewModule()) {}
        protected SearchBarViewModule MainModule => (SearchBarViewModule)base.MainModule;
        public event SearchBarViewSearchValueChangedEventHandler SearchValueChanged { add { MainModule.SearchValueChanged += value; } remove { MainModule.SearchValueChanged -= value; } }
        public event SearchBarViewSearchCollapsedEventHandler SearchCollapsed { add { MainModule.SearchCollapsed += value; } remove { MainModule.SearchCollapsed -= value; } }
        public event SearchBarViewSearchExpandedEventHandler SearchExpanded { add { MainModule.SearchExpanded += value; } remove { MainModule.SearchExpanded -= value; } }
        public event SearchBarViewGetDefaultSearchValueEventHandler GetDefaultSearchValue { add { MainModule.GetDefaultSearchValue += value; } remove { MainModule.GetDefaultSearchValue -= value; } }
        /// <summary>
        /// The value is stored on the module, whose PropertiesValues hands it to the script under
        /// the name searchInputShortcut.
        /// </summary>
        public string SearchInputShortcut { get => MainModule.SearchInputShortcut; set => MainModule.SearchInputShortcut = value; }
        public void RefreshDefaultSearchValue() { MainModule.RefreshDefaultSearchValue(); }
        public void CollapseSearchBar() { MainModule.CollapseSearchBar(); }
        public void ExpandSearchBar() { MainModule.ExpandSearchBar(); }
        public void ClearSearchValue() { MainModule.ClearSearchValue(); }
        /// <summary>
        /// The result list is a child module fetched or added under the searchResults key.
        /// </summary>
        public IListViewModule SearchResults => MainModule.SearchResults;
    }
}
