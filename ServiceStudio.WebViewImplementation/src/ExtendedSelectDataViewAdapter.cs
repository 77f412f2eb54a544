/*
 * Presents a select-data control or module through the view interfaces by holding it as its
 * component and forwarding the two child-view properties to it, so callers work with one object
 * whatever the backing kind.
 */
namespace ServiceStudio.WebViewImplementation
{
    using System;

    internal class ExtendedSelectDataViewAdapter : ViewAdapter<IExtendedSelectDataViewModuleReact>, ServiceStudio.View.IExtendedSelectDataView, ServiceStudio.View.IExtendedSelectDataViewModule, ServiceStudio.View.IWebView, ServiceStudio.View.IEditorWithSelectionView, ServiceStudio.View.IEditorView, ServiceStudio.View.IView, IDisposable, ServiceStudio.View.IDragSourceSubject, ServiceStudio.View.IDropTargetSubject
    {
        public ExtendedSelectDataViewAdapter(ExtendedSelectDataView view)
            : base(view)
        {
        }

        public ExtendedSelectDataViewAdapter(IExtendedSelectDataViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public ServiceStudio.View.IExtendedSelectDataView View => this;

        /// <summary>
        /// Casting Component to the module interface throws InvalidCastException if the wrapped
        /// object does not implement it.
        /// </summary>
        public ServiceStudio.View.IListViewModule WidgetsList => ((ServiceStudio.View.IExtendedSelectDataViewModule)Component).WidgetsList;

        public ServiceStudio.View.ITreeViewModule ElementsPickerTree => ((ServiceStudio.View.IExtendedSelectDataViewModule)Component).ElementsPickerTree;

        string ServiceStudio.View.IWebView.ViewName => this.ViewName;
    }
}
