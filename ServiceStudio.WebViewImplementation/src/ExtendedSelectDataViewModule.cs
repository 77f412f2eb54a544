/*
 * Defines the script-backed module behind the select-data view. It names the script bundle and
 * module to load, lazily creates one adapter over itself, and hands out its widgets list and
 * elements picker tree as child views keyed by name. The native object it creates carries no
 * callbacks.
 */
namespace ServiceStudio.WebViewImplementation
{
    public interface IExtendedSelectDataViewModuleReact : ReactViewControl.IViewModule
    {
    }

    public partial class ExtendedSelectDataViewModule : ReactViewControl.ViewModuleContainer, global::ServiceStudio.WebViewImplementation.IExtendedSelectDataViewModuleReact, ServiceStudio.View.IExtendedSelectDataViewModule
    {
        private ServiceStudio.View.IExtendedSelectDataView view;

        public virtual ServiceStudio.View.IExtendedSelectDataView View => this.GetViewAdapter("");

        /// <summary>
        /// Only the first call builds the adapter, so a later call with a different viewName still
        /// returns the adapter made with the first name.
        /// </summary>
        internal ServiceStudio.View.IExtendedSelectDataView GetViewAdapter(string viewName)
        {
            return this.view ?? (this.view = new ExtendedSelectDataViewAdapter((global::ServiceStudio.WebViewImplementation.IExtendedSelectDataViewModuleReact)this, viewName));
        }

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/ExtendedSelectData.view.js";

        protected override string NativeObjectName => "";

        protected override string ModuleName => "ExtendedSelectData.view";

        /// <summary>
        /// Returns a Properties object that holds this module as its owner.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new ExtendedSelectDataViewModule.Properties(this);
        }

        public ExtendedSelectDataViewModule()
        {
        }

        public ServiceStudio.View.IListViewModule WidgetsList => this.GetOrAddChildView<ListViewModule>("widgetsList");

        public ServiceStudio.View.ITreeViewModule ElementsPickerTree => this.GetOrAddChildView<TreeViewModule>("elementsPickerTree");

        /// <summary>
        /// The members the script side calls back into: none for this module.
        /// </summary>
        internal interface IProperties
        {
        }

        /// <summary>
        /// Keeps only a reference to its owning module.
        /// </summary>
        private class Properties : ExtendedSelectDataViewModule.IProperties
        {
            protected ExtendedSelectDataViewModule Owner { get; }

            public Properties(ExtendedSelectDataViewModule owner)
            {
                this.Owner = owner;
            }
        }
    }
}
