/*
 * Hosts the select-data screen as a React view control whose two child views, a widgets list and
 * an elements picker tree, come from the module created in the constructor.
 */
namespace ServiceStudio.WebViewImplementation
{
    public class ExtendedSelectDataView : ServiceStudio.WebViewImplementation.Framework.ExtendedReactView, ServiceStudio.View.IExtendedSelectDataViewModule
    {
        private ServiceStudio.View.IExtendedSelectDataView view;

        /// <summary>
        /// The adapter is built on the first read and reused after that.
        /// </summary>
        public ServiceStudio.View.IExtendedSelectDataView View => this.view ?? (this.view = new ExtendedSelectDataViewAdapter(this));

        public ExtendedSelectDataView() : base(new ExtendedSelectDataViewModule())
        {
        }

        protected ExtendedSelectDataViewModule MainModule => (ExtendedSelectDataViewModule)base.MainModule;

        public ServiceStudio.View.IListViewModule WidgetsList => this.MainModule.WidgetsList;

        public ServiceStudio.View.ITreeViewModule ElementsPickerTree => this.MainModule.ElementsPickerTree;
    }
}
