using ReactViewControl;
using ServiceStudio.View;
using System;
using System.Collections.Generic;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ISearchBarViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ISearchBarViewModule
    {
    }

    /// <summary>
    /// Module for the search bar script: it passes search text and expand or collapse state to
    /// native code and holds the results list as a child view.
    /// </summary>
    public class SearchBarViewModule : ViewModuleContainer, ISearchBarViewModuleReact
    {
        /// <summary>
        /// Gets a new adapter for this module
        /// </summary>
        private ISearchBarView view;
        public virtual ISearchBarView View => GetViewAdapter("");

        /// <summary>
        /// Cached after the first call, so only the first viewName takes effect.
        /// </summary>
        internal ISearchBarView GetViewAdapter(string viewName) => view ?? (view = new SearchBarViewAdapter(this, viewName));


        /// <summary>
        /// Event handler for the SearchValueChanged event
        /// </summary>
        public event SearchBarViewSearchValueChangedEventHandler SearchValueChanged;

        /// <summary>
        /// Event handler for the SearchCollapsed event
        /// </summary>
        public event SearchBarViewSearchCollapsedEventHandler SearchCollapsed;

        /// <summary>
        /// Event handler for the SearchExpanded event
        /// </summary>
        public event SearchBarViewSearchExpandedEventHandler SearchExpanded;

        /// <summary>
        /// Event handler for the GetDefaultSearchValue event
        /// </summary>
        public event SearchBarViewGetDefaultSearchValueEventHandler GetDefaultSearchValue;

        /// <summary>
        /// Property for the SearchInputShortcut
        /// </summary>
        public string SearchInputShortcut { get; set; }

        /// <summary>
        /// Method refreshDefaultSearchValue defined in the JavaScript
        /// </summary>
        public void RefreshDefaultSearchValue()
        {
            // Has the script request the default value again, which calls back into
            // GetDefaultSearchValue.
            ExecutionEngine.ExecuteMethod(this, "refreshDefaultSearchValue");
        }

        /// <summary>
        /// Method collapseSearchBar defined in the JavaScript
        /// </summary>
        public void CollapseSearchBar()
        {
            ExecutionEngine.ExecuteMethod(this, "collapseSearchBar");
        }

        /// <summary>
        /// Method expandSearchBar defined in the JavaScript
        /// </summary>
        public void ExpandSearchBar()
        {
            ExecutionEngine.ExecuteMethod(this, "expandSearchBar");
        }

        /// <summary>
        /// Method clearSearchValue defined in the JavaScript
        /// </summary>
        public void ClearSearchValue()
        {
            ExecutionEngine.ExecuteMethod(this, "clearSearchValue");
        }
        /// <summary>
        /// The name "searchResults" must match the child view's name in the script.
        /// </summary>
        public IListViewModule SearchResults => GetOrAddChildView<ListViewModule>("searchResults");




        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/SearchBar.view.js";

        protected override string NativeObjectName => "SearchBarView";

        protected override string ModuleName => "SearchBar.view";

        #region Native Object and Events

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        internal interface IProperties
        {
            void SearchValueChanged(string searchTerm);
            void SearchCollapsed();
            void SearchExpanded();
            string GetDefaultSearchValue();
        }

        private class Properties : IProperties
        {

            protected SearchBarViewModule Owner { get; }
            public Properties(SearchBarViewModule owner)
            {
                Owner = owner;
            }

            public void SearchValueChanged(string searchTerm)
            {
                // Text changes from the script are dropped if no handler is attached.
                Owner.SearchValueChanged?.Invoke(searchTerm);
            }
            public void SearchCollapsed()
            {
                Owner.SearchCollapsed?.Invoke();
            }
            public void SearchExpanded()
            {
                Owner.SearchExpanded?.Invoke();
            }
            public string GetDefaultSearchValue()
            {
                // The "?? null" changes nothing: with no handler attached the script simply gets
                // null.
                return Owner.GetDefaultSearchValue?.Invoke() ?? null;
            }
        }

        /// <summary>
        /// The order does not matter, but each name must match an IProperties method in camel case.
        /// </summary>
        protected override string[] Events => new[]
        {
            "searchValueChanged",
            "searchCollapsed",
            "searchExpanded",
            "getDefaultSearchValue"
        };

        /// <summary>
        /// The property values are read each time this is accessed, so the script gets the current
        /// shortcut.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues => new KeyValuePair<string, object>[]
        {
            new KeyValuePair<string, object>("searchInputShortcut", SearchInputShortcut)
        };
        #endregion
    }
}
