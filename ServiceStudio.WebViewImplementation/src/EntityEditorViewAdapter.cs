/*
 * Presents an entity editor module as IEntityEditorView. It forwards every event subscription, the
 * EntityType property, both refresh calls and the three child views to the Component that the
 * ViewAdapter base provides. The class declares no fields, so handlers and values are stored on
 * the module. Events the module raises from Properties calls therefore reach handlers that were
 * attached through this adapter. It can wrap either a whole EntityEditorView or a module together
 * with an optional view name.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    class EntityEditorViewAdapter : ViewAdapter<IEntityEditorViewModuleReact>, IEntityEditorView
    {

        /// <summary>
        /// Wraps a whole view. The base class works out Component from it.
        /// </summary>
        public EntityEditorViewAdapter(EntityEditorView view) : base(view)
        {
        }

        /// <summary>
        /// Wraps a module directly. EntityEditorViewModule.View reaches this constructor with an
        /// empty string rather than null.
        /// </summary>
        public EntityEditorViewAdapter(IEntityEditorViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        /// <summary>
        /// Returns the adapter itself, so View works the same whether it is reached through the
        /// adapter or through the module.
        /// </summary>
        public IEntityEditorView View => this;

        /// <summary>
        /// The add and remove accessors work on the module's event, so removing a handler through
        /// the adapter detaches the same delegate that was added.
        /// </summary>
        public event EntityEditorViewPropertyValueChangedEventHandler PropertyValueChanged
        {
            add => Component.PropertyValueChanged += value;
            remove => Component.PropertyValueChanged -= value;
        }

        public event EntityEditorViewGetEntityEditorInfoEventHandler GetEntityEditorInfo
        {
            add => Component.GetEntityEditorInfo += value;
            remove => Component.GetEntityEditorInfo -= value;
        }

        public event EntityEditorViewPredefinedValuesRequestedEventHandler PredefinedValuesRequested
        {
            add => Component.PredefinedValuesRequested += value;
            remove => Component.PredefinedValuesRequested -= value;
        }

        public event EntityEditorViewNewIndexClickedEventHandler NewIndexClicked
        {
            add => Component.NewIndexClicked += value;
            remove => Component.NewIndexClicked -= value;
        }

        public event EntityEditorViewDeleteIndexClickedEventHandler DeleteIndexClicked
        {
            add => Component.DeleteIndexClicked += value;
            remove => Component.DeleteIndexClicked -= value;
        }

        public event EntityEditorViewImportFromDatabaseClickedEventHandler ImportFromDatabaseClicked
        {
            add => Component.ImportFromDatabaseClicked += value;
            remove => Component.ImportFromDatabaseClicked -= value;
        }

        public event EntityEditorViewNoIndexesLinkClickedEventHandler NoIndexesLinkClicked
        {
            add => Component.NoIndexesLinkClicked += value;
            remove => Component.NoIndexesLinkClicked -= value;
        }

        public EntityType EntityType
        {
            // Reads and writes the module's property, which the module passes to the script as
            // "entityType".
            get => Component.EntityType;
            set => Component.EntityType = value;
        }

        public void RefreshPropertiesValues()
        {
            // Forwards to the module, which runs the script method "refreshPropertiesValues".
            Component.RefreshPropertiesValues();
        }

        public void RefreshView()
        {
            Component.RefreshView();
        }

        /// <summary>
        /// Each read goes back to the module, which fetches the child view by name.
        /// </summary>
        public IListViewModule IndexesList => Component.IndexesList;

        public IDataGridViewModule PredefinedRecords => Component.PredefinedRecords;

        public IPropertiesPanelViewModule IndexPropertiesPanel => Component.IndexPropertiesPanel;

        /// <summary>
        /// Explicit implementation that maps IWebView.ViewName to the name held by the ViewAdapter
        /// base.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }
}
