/*
 * Presents a file-details control or module through the view interfaces. It holds that object as
 * its component and forwards subscriptions to its GetFileDetails event, so handlers attached
 * through the adapter are the ones the module calls.
 */
namespace ServiceStudio.WebViewImplementation
{
    using System;

    internal class FileDetailsViewAdapter : ViewAdapter<IFileDetailsViewModuleReact>, ServiceStudio.View.IFileDetailsView, ServiceStudio.View.IFileDetailsViewModule, ServiceStudio.View.IWebView, ServiceStudio.View.IEditorWithSelectionView, ServiceStudio.View.IEditorView, ServiceStudio.View.IView, IDisposable, ServiceStudio.View.IDragSourceSubject, ServiceStudio.View.IDropTargetSubject
    {
        public FileDetailsViewAdapter(FileDetailsView view)
            : base(view)
        {
        }

        public FileDetailsViewAdapter(IFileDetailsViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public ServiceStudio.View.IFileDetailsView View => this;

        /// <summary>
        /// Throws InvalidCastException if Component does not implement the file-details module
        /// interface.
        /// </summary>
        public event ServiceStudio.View.FileDetailsViewGetFileDetailsEventHandler GetFileDetails
        {
            add {
                ((ServiceStudio.View.IFileDetailsViewModule)Component).GetFileDetails += value;
            }
            remove {
                ((ServiceStudio.View.IFileDetailsViewModule)Component).GetFileDetails -= value;
            }
        }

        /// <summary>
        /// Forwards to the inherited ViewName.
        /// </summary>
        string ServiceStudio.View.IWebView.ViewName => this.ViewName;
    }
}
