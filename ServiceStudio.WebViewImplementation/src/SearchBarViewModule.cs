/*
 * Adapts the search bar module to ISearchBarView for presenters. Event subscriptions, the
 * SearchInputShortcut property, the four commands and SearchResults each forward to Component cast
 * to ISearchBarViewModule. The dialog configuration overrides nothing, so the base
 * DialogConfiguration values apply.
 */
using ServiceStudio.View;
using ReactViewControl;
using ServiceStudio.Presenter;
using WebViewControl;
using System.Web;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation {
    class SearchBarViewDialogConfiguration : DialogConfiguration {
    }

    class SearchBarViewAdapter : ViewAdapter<ISearchBarViewModuleReact>, ISearchBarView {
        public SearchBarViewAdapter(SearchBarView view) : base(view) {}
        /// <summary>
        /// The module's GetViewAdapter calls this with an empty view name; other callers get null
        /// unless they pass one.
        /// </summary>
        public SearchBarViewAdapter(ISearchBarViewModuleReact module, string viewName = null) : base(module, viewName) {}
        public ISearchBarView View { get { return this; } }
        public event SearchBarViewSearchValueChangedEventHandler SearchValueChanged { add { (Component as ISearchBarViewModule).SearchValueChanged += value; } remove { (Component as ISearchBarViewModule).SearchValueChanged -= value; } }
        public event SearchBarViewSearchCollapsedEventHandler SearchCollapsed { add { (Component as ISearchBarViewModule).SearchCollapsed += value; } remove { (Component as ISearchBarViewModule).SearchCollapsed -= value; } }
        public event SearchBarViewSearchExpandedEventHandler SearchExpanded { add { (Component as ISearchBarViewModule).SearchExpanded += value; } remove { (Component as ISearchBarViewModule).SearchExpanded -= value; } }
        /// <summary>
        /// A handler's return value becomes the script's default search term; when none is
        /// attached, the native object returns null.
        /// </summary>
        public event SearchBarViewGetDefaultSearchValueEventHandler GetDefaultSearchValue { add { (Component as ISearchBarViewModule).GetDefaultSearchValue += value; } remove { (Component as ISearchBarViewModule).GetDefaultSearchValue -= value; } }
        public string SearchInputShortcut { get => (Component as ISearchBarViewModule).SearchInputShortcut; set => (Component as ISearchBarViewModule).SearchInputShortcut = value; }
        /// <summary>
        /// These commands reach the script by function name through the module and return nothing.
        /// </summary>
        public void RefreshDefaultSearchValue() { (Component as ISearchBarViewModule).RefreshDefaultSearchValue(); }
        public void CollapseSearchBar() { (Component as ISearchBarViewModule).CollapseSearchBar(); }
        public void ExpandSearchBar() { (Component as ISearchBarViewModule).ExpandSearchBar(); }
        public void ClearSearchValue() { (Component as ISearchBarViewModule).ClearSearchValue(); }
        /// <summary>
        /// Evaluated on each access, so it returns the module's child view for the searchResults
        /// key.
        /// </summary>
        public IListViewModule SearchResults => (Component as ISearchBarViewModule).SearchResults;
        string IWebView.ViewName => ViewName;
    }
}
