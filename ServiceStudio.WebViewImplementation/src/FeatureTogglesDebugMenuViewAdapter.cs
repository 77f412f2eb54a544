/*
 * Presents a feature-toggles debug menu control or module through the view interfaces. It holds
 * that object as its component and forwards the event and the pending-updates query to the
 * component's module interface, so callers see the same behaviour with either backing.
 */
namespace ServiceStudio.WebViewImplementation
{
    using System;

    internal class FeatureTogglesDebugMenuViewAdapter : ViewAdapter<IFeatureTogglesDebugMenuViewModuleReact>, ServiceStudio.View.IFeatureTogglesDebugMenuView, ServiceStudio.View.IFeatureTogglesDebugMenuViewModule, ServiceStudio.View.IWebView, ServiceStudio.View.IEditorWithSelectionView, ServiceStudio.View.IEditorView, ServiceStudio.View.IView, IDisposable, ServiceStudio.View.IDragSourceSubject, ServiceStudio.View.IDropTargetSubject
    {
        public FeatureTogglesDebugMenuViewAdapter(FeatureTogglesDebugMenuView view)
            : base(view)
        {
        }

        public FeatureTogglesDebugMenuViewAdapter(IFeatureTogglesDebugMenuViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public ServiceStudio.View.IFeatureTogglesDebugMenuView View => this;

        /// <summary>
        /// Handlers live on the component's event, not on the adapter. Adding a handler through the
        /// adapter and removing it through the module has the same effect as doing both here.
        /// </summary>
        public event ServiceStudio.View.FeatureTogglesDebugMenuViewGetInitialFeatureKeyValuePairsEventHandler GetInitialFeatureKeyValuePairs
        {
            add {
                ((ServiceStudio.View.IFeatureTogglesDebugMenuViewModule)Component).GetInitialFeatureKeyValuePairs += value;
            }
            remove {
                ((ServiceStudio.View.IFeatureTogglesDebugMenuViewModule)Component).GetInitialFeatureKeyValuePairs -= value;
            }
        }

        public ServiceStudio.View.FeatureKeyValuePair[] GetPendingUpdates()
        {
            return ((ServiceStudio.View.IFeatureTogglesDebugMenuViewModule)Component).GetPendingUpdates();
        }

        /// <summary>
        /// Explicit implementation that forwards to the inherited ViewName.
        /// </summary>
        string ServiceStudio.View.IWebView.ViewName => this.ViewName;
    }
}
