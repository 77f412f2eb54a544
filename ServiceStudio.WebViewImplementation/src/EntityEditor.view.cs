/*
 * Builds the host side of the entity editor's script module. The module names its script bundle,
 * native object and module name, and lists the seven event names the script may raise. It sends
 * EntityType as its only initial property, under "entityType". Calls from the script go to the
 * Properties object from CreateNativeObject, which raises the matching public event on the module.
 * Calls the other way pass a script method name to ExecutionEngine.ExecuteMethod. The three child
 * views are fetched by name, and a cached adapter presents the module as IEntityEditorView.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ReactViewControl;
    using ServiceStudio.View;

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IEntityEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IEntityEditorViewModule
    {
    }

    public class EntityEditorViewModule : ViewModuleContainer, IEntityEditorViewModuleReact
    {
        /// <summary>
        /// Adapter cache filled by GetViewAdapter. Whichever call comes first fixes the view name
        /// the adapter carries.
        /// </summary>
        private IEntityEditorView view;

        /// <summary>
        /// Asks for the adapter with an empty view name. If GetViewAdapter already ran with another
        /// name, that earlier adapter is returned instead.
        /// </summary>
        public virtual IEntityEditorView View => GetViewAdapter(string.Empty);

        internal IEntityEditorView GetViewAdapter(string viewName)
        {
            // The first call creates and stores the adapter. Later calls return it unchanged and
            // ignore their viewName argument.
            return this.view ??
                (this.view = new EntityEditorViewAdapter(this, viewName));
        }
        /// <summary>
        /// Raised by Properties.PropertyValueChanged with the id and value the script sends.
        /// Nothing happens when no handler is attached.
        /// </summary>
        public event EntityEditorViewPropertyValueChangedEventHandler PropertyValueChanged;
        public event EntityEditorViewGetEntityEditorInfoEventHandler GetEntityEditorInfo;
        public event EntityEditorViewPredefinedValuesRequestedEventHandler PredefinedValuesRequested;
        public event EntityEditorViewNewIndexClickedEventHandler NewIndexClicked;
        public event EntityEditorViewDeleteIndexClickedEventHandler DeleteIndexClicked;
        public event EntityEditorViewImportFromDatabaseClickedEventHandler ImportFromDatabaseClicked;
        public event EntityEditorViewNoIndexesLinkClickedEventHandler NoIndexesLinkClicked;

        /// <summary>
        /// The value is read when PropertiesValues is built and is passed to the script as
        /// "entityType".
        /// </summary>
        public EntityType EntityType { get; set; }

        public void RefreshPropertiesValues()
        {
            // The name must match a method the script module exposes. No arguments are passed.
            ExecutionEngine.ExecuteMethod(this, "refreshPropertiesValues");
        }

        public void RefreshView()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshView");
        }

        /// <summary>
        /// Each read calls GetOrAddChildView with the fixed name "indexesList". The other two child
        /// views work the same way with their own names.
        /// </summary>
        public IListViewModule IndexesList => GetOrAddChildView<ListViewModule>("indexesList");

        public IDataGridViewModule PredefinedRecords => GetOrAddChildView<DataGridViewModule>("predefinedRecords");

        public IPropertiesPanelViewModule IndexPropertiesPanel => GetOrAddChildView<PropertiesPanelViewModule>("indexPropertiesPanel");

        protected override string MainJsSource
        {
            get { return "/ServiceStudio.WebViewImplementation/Generated/EntityEditor.view.js"; }
        }

        protected override string NativeObjectName
        {
            get { return "EntityEditorView"; }
        }

        protected override string ModuleName
        {
            get { return "EntityEditor.view"; }
        }

        /// <summary>
        /// The object returned here is what the script calls into. It keeps a reference to this
        /// module so that it can reach the module's events.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events
        {
            // Each name is the camel-case form of an IProperties method. An event added here needs
            // a matching IProperties member, Properties method and public event.
            get { return new string[] {@"propertyValueChanged",@"getEntityEditorInfo",@"predefinedValuesRequested",@"newIndexClicked",@"deleteIndexClicked",@"importFromDatabaseClicked",@"noIndexesLinkClicked"}; }
        }

        protected override System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues
        {
            // A new array is built on every read, so it carries the EntityType current at that
            // moment.
            get { return new System.Collections.Generic.KeyValuePair<string, object>[] {new System.Collections.Generic.KeyValuePair<string, object>("entityType", this.EntityType)}; }
        }

        /// <summary>
        /// The calls the script can make into the host, one for each name in Events.
        /// </summary>
        internal interface IProperties
        {
            void PropertyValueChanged(string id, string value);

            EntityEditorViewInfo GetEntityEditorInfo();

            ViewPredefinedValue[] PredefinedValuesRequested(string propertyId);

            void NewIndexClicked();

            void DeleteIndexClicked();

            void ImportFromDatabaseClicked();

            void NoIndexesLinkClicked();

        }

        private class Properties : IProperties
        {
            protected EntityEditorViewModule Owner { get; }

            public Properties(EntityEditorViewModule owner)
            {
                this.Owner = owner;
            }

            public void PropertyValueChanged(string id, string value)
            {
                // The null-conditional call makes an event with no subscribers a no-op.
                this.Owner.PropertyValueChanged?.Invoke(id, value);
            }

            public EntityEditorViewInfo GetEntityEditorInfo()
            {
                // With no handler this returns the type's default value. With several handlers,
                // the delegate returns the last handler's result.
                return this.Owner.GetEntityEditorInfo?.Invoke() ?? default(EntityEditorViewInfo);
            }

            public ViewPredefinedValue[] PredefinedValuesRequested(string propertyId)
            {
                // With no handler, or a handler that returns null, the script receives
                // default(ViewPredefinedValue[]), which is null.
                return this.Owner.PredefinedValuesRequested?.Invoke(propertyId) ?? default(ViewPredefinedValue[]);
            }

            public void NewIndexClicked()
            {
                this.Owner.NewIndexClicked?.Invoke();
            }

            public void DeleteIndexClicked()
            {
                this.Owner.DeleteIndexClicked?.Invoke();
            }

            public void ImportFromDatabaseClicked()
            {
                this.Owner.ImportFromDatabaseClicked?.Invoke();
            }

            public void NoIndexesLinkClicked()
            {
                this.Owner.NoIndexesLinkClicked?.Invoke();
            }
        }
    }
}
