using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Fixed dialog size for the translations editor; MinWidth 745 and MinHeight 380 are the floor
    /// the user can shrink it to, below the 960 by 600 it opens at.
    /// </summary>
    class TranslationsEditorViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 960;
        public override int Height => 600;
        public override int MinWidth => 745;
        public override int MinHeight => 380;
    }

    
    /// <summary>
    /// Exposes the translations editor module to the host as ITranslationsEditorView; every member
    /// forwards to Component, so state lives in the module, not here.
    /// </summary>
    class TranslationsEditorViewAdapter : ViewAdapter<ITranslationsEditorViewModuleReact>, ITranslationsEditorView
    {
        public TranslationsEditorViewAdapter(TranslationsEditorView view) : base(view)
        {
        }

        public TranslationsEditorViewAdapter(ITranslationsEditorViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        /// <summary>
        /// Returns the adapter itself, so callers holding the adapter and callers asking for View
        /// share one object.
        /// </summary>
        public ITranslationsEditorView View => this;

        /// <summary>
        /// Subscriptions go straight onto the component's event; the adapter keeps no handler list,
        /// so removing must pass the same delegate that was added.
        /// </summary>
        public event TranslationsEditorViewSelectedLocaleChangedEventHandler SelectedLocaleChanged
        {
            add => Component.SelectedLocaleChanged += value;
            remove => Component.SelectedLocaleChanged -= value;
        }

        public event TranslationsEditorViewSelectedBehaviorChangedEventHandler SelectedBehaviorChanged
        {
            add => Component.SelectedBehaviorChanged += value;
            remove => Component.SelectedBehaviorChanged -= value;
        }

        public event TranslationsEditorViewSearchValueChangedEventHandler SearchValueChanged
        {
            add => Component.SearchValueChanged += value;
            remove => Component.SearchValueChanged -= value;
        }

        public event TranslationsEditorViewSynchronizeWithWorkspaceEventHandler SynchronizeWithWorkspace
        {
            add => Component.SynchronizeWithWorkspace += value;
            remove => Component.SynchronizeWithWorkspace -= value;
        }

        public event TranslationsEditorViewBreadcrumbClickedEventHandler BreadcrumbClicked
        {
            add => Component.BreadcrumbClicked += value;
            remove => Component.BreadcrumbClicked -= value;
        }

        /// <summary>
        /// Initial values are read by the component when it starts; setting them later is not shown
        /// here to push a change to the script side, so RefreshView is the path for updating a live
        /// view.
        /// </summary>
        public string InitialLocale
        {
            get => Component.InitialLocale;
            set => Component.InitialLocale = value;
        }
        public string InitialBehavior
        {
            get => Component.InitialBehavior;
            set => Component.InitialBehavior = value;
        }
        public string[] Locales
        {
            get => Component.Locales;
            set => Component.Locales = value;
        }
        public string[] Behaviors
        {
            get => Component.Behaviors;
            set => Component.Behaviors = value;
        }
        public StatisticsEntry[] Statistics
        {
            get => Component.Statistics;
            set => Component.Statistics = value;
        }
        public BreadcrumbItem[] BreadcrumbItems
        {
            get => Component.BreadcrumbItems;
            set => Component.BreadcrumbItems = value;
        }

        /// <summary>
        /// Replaces the locale, the locale list, the statistics and the breadcrumbs in one call, so
        /// the script side never sees a new locale with an old list.
        /// </summary>
        public void RefreshView(string newLocale, string[] locales, StatisticsEntry[] statistics, BreadcrumbItem[] breadcrumbItems)
        {
            Component.RefreshView(newLocale, locales, statistics, breadcrumbItems);
        }
        /// <summary>
        /// The data grid is owned by the component; the adapter only passes through its module.
        /// </summary>
        public IDataGridViewModule TranslationsEditorDataGrid => Component.TranslationsEditorDataGrid;

        /// <summary>
        /// Explicit IWebView implementation so the interface sees the same name the base adapter
        /// was given.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }
}
