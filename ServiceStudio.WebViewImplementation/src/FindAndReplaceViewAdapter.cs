/*
 * Presents a find-and-replace control or module through the view interfaces. It keeps that object
 * as its component and forwards both event subscriptions to the component's module interface, so
 * the handlers live on the module whichever way the adapter was built.
 */
namespace ServiceStudio.WebViewImplementation
{
    using System;

    internal class FindAndReplaceViewAdapter : ViewAdapter<IFindAndReplaceViewModuleReact>, ServiceStudio.View.IFindAndReplaceView, ServiceStudio.View.IFindAndReplaceViewModule, ServiceStudio.View.IWebView, ServiceStudio.View.IEditorWithSelectionView, ServiceStudio.View.IEditorView, ServiceStudio.View.IView, IDisposable, ServiceStudio.View.IDragSourceSubject, ServiceStudio.View.IDropTargetSubject
    {
        public FindAndReplaceViewAdapter(FindAndReplaceView view)
            : base(view)
        {
        }

        /// <summary>
        /// Used by the module itself; viewName may be left null.
        /// </summary>
        public FindAndReplaceViewAdapter(IFindAndReplaceViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public ServiceStudio.View.IFindAndReplaceView View => this;

        /// <summary>
        /// The component is cast on every add and remove, and an object lacking the module
        /// interface throws InvalidCastException.
        /// </summary>
        public event ServiceStudio.View.FindAndReplaceViewInfoChangedEventHandler InfoChanged
        {
            add {
                ((ServiceStudio.View.IFindAndReplaceViewModule)Component).InfoChanged += value;
            }
            remove {
                ((ServiceStudio.View.IFindAndReplaceViewModule)Component).InfoChanged -= value;
            }
        }

        public event ServiceStudio.View.FindAndReplaceViewGetInitialInfoEventHandler GetInitialInfo
        {
            add {
                ((ServiceStudio.View.IFindAndReplaceViewModule)Component).GetInitialInfo += value;
            }
            remove {
                ((ServiceStudio.View.IFindAndReplaceViewModule)Component).GetInitialInfo -= value;
            }
        }

        /// <summary>
        /// Forwards to the inherited ViewName.
        /// </summary>
        string ServiceStudio.View.IWebView.ViewName => this.ViewName;
    }
}
