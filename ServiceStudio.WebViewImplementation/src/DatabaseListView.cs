/*
 * Hosts the database list script module: the script asks .NET for the list data and reports which
 * database was selected. DatabaseListView forwards both event subscriptions to its main module.
 * The module's Properties object turns script calls into those events, and the adapter exposes
 * them as IDatabaseListView. The module overrides no PropertiesValues, so the list data reaches
 * the script only as the answer to GetDatabaseListInformation.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class DatabaseListView : ExtendedReactView, IDatabaseListViewModule
    {
        private IDatabaseListView? view;

        /// <summary>
        /// Created lazily around the control and cached. It is separate from the module's own
        /// adapter.
        /// </summary>
        public IDatabaseListView View => view ??= new DatabaseListViewAdapter(this);

        public DatabaseListView()
            : base(new DatabaseListViewModule())
        {
        }

        /// <summary>
        /// The cast relies on the constructor having passed a DatabaseListViewModule.
        /// </summary>
        protected new DatabaseListViewModule MainModule => (DatabaseListViewModule)base.MainModule;

        public event DatabaseListViewSelectedDatabaseChangedEventHandler SelectedDatabaseChanged
        {
            add => MainModule.SelectedDatabaseChanged += value;
            remove => MainModule.SelectedDatabaseChanged -= value;
        }

        public event DatabaseListViewGetDatabaseListInformationEventHandler GetDatabaseListInformation
        {
            add => MainModule.GetDatabaseListInformation += value;
            remove => MainModule.GetDatabaseListInformation -= value;
        }
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IDatabaseListViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IDatabaseListViewModule
    {
    }

    public class DatabaseListViewModule : ViewModuleContainer, IDatabaseListViewModuleReact
    {
        private IDatabaseListView? view;
        public virtual IDatabaseListView View => GetViewAdapter("");

        /// <summary>
        /// The first call creates and caches the adapter, so later calls return it whatever
        /// viewName they pass.
        /// </summary>
        internal IDatabaseListView GetViewAdapter(string viewName) => view ??= new DatabaseListViewAdapter((IDatabaseListViewModuleReact)this, viewName);

        public event DatabaseListViewSelectedDatabaseChangedEventHandler? SelectedDatabaseChanged;
        public event DatabaseListViewGetDatabaseListInformationEventHandler? GetDatabaseListInformation;

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/DatabaseList.view.js";
        protected override string NativeObjectName => "DatabaseList";
        protected override string ModuleName => "DatabaseList.view";

        protected override object CreateNativeObject() => new Properties(this);

        /// <summary>
        /// Names of the two script callbacks, each the camelCase form of an IProperties method.
        /// </summary>
        protected override string[] Events => new[]
        {
            "selectedDatabaseChanged",
            "getDatabaseListInformation",
        };

        internal interface IProperties
        {
            void SelectedDatabaseChanged(string? selectedDatabase);
            DatabaseList GetDatabaseListInformation();
        }

        private class Properties : IProperties
        {
            protected DatabaseListViewModule Owner { get; }

            public Properties(DatabaseListViewModule owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// The selected database name may be null and is forwarded unchanged. Nothing happens
            /// when no handler is attached.
            /// </summary>
            public void SelectedDatabaseChanged(string? selectedDatabase) => Owner.SelectedDatabaseChanged?.Invoke(selectedDatabase);
            /// <summary>
            /// With no handler, the script gets default(DatabaseList). With several handlers, only
            /// the last one's return value is used.
            /// </summary>
            public DatabaseList GetDatabaseListInformation() => Owner.GetDatabaseListInformation?.Invoke() ?? default;
        }
    }

    /// <summary>
    /// Overrides nothing, so every dialog dimension comes from DialogConfiguration.
    /// </summary>
    class DatabaseListViewDialogConfiguration : DialogConfiguration
    {
    }

    /// <summary>
    /// Forwards both events to Component from the ViewAdapter base and stores nothing itself.
    /// </summary>
    class DatabaseListViewAdapter : ViewAdapter<IDatabaseListViewModuleReact>, IDatabaseListView
    {
        public DatabaseListViewAdapter(DatabaseListView view)
            : base(view)
        { }

        public DatabaseListViewAdapter(IDatabaseListViewModuleReact module, string? viewName = null)
            : base(module, viewName)
        {
        }

        public IDatabaseListView View => this;

        public event DatabaseListViewSelectedDatabaseChangedEventHandler SelectedDatabaseChanged
        {
            add => Component.SelectedDatabaseChanged += value;
            remove => Component.SelectedDatabaseChanged -= value;
        }

        public event DatabaseListViewGetDatabaseListInformationEventHandler GetDatabaseListInformation
        {
            add => Component.GetDatabaseListInformation += value;
            remove => Component.GetDatabaseListInformation -= value;
        }

        string IWebView.ViewName => ViewName;
    }
}
