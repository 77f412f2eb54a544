/*
 * Exposes a ClientEntityFromServerView or its module as IClientEntityFromServerView. Every event
 * and property casts the Component held by the ViewAdapter base to
 * IClientEntityFromServerViewModule and forwards to it. As a result, handlers and values end up on
 * whatever component the adapter was built from. One constructor takes the view itself; the other
 * takes the module plus an optional view name, as ClientEntityFromServerViewModule.GetViewAdapter
 * supplies.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class ClientEntityFromServerViewAdapter : ViewAdapter<IClientEntityFromServerViewModuleReact>, IClientEntityFromServerView
    {
        public ClientEntityFromServerViewAdapter(ClientEntityFromServerView view) : base(view)
        {
        }

        /// <summary>
        /// viewName defaults to null, while the module passes an empty string when the adapter is
        /// reached through its View property.
        /// </summary>
        public ClientEntityFromServerViewAdapter(IClientEntityFromServerViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        /// <summary>
        /// Returns the adapter itself, so reading View on an adapter never creates another wrapper.
        /// </summary>
        public IClientEntityFromServerView View
        {
            get
            {
                return this;
            }
        }

        public event ClientEntityFromServerViewAddSelectedEntitiesAndAttributesEventHandler AddSelectedEntitiesAndAttributes
        {
            // Each accessor casts Component afresh, and the adapter stores no handler list of its
            // own.
            add => ((IClientEntityFromServerViewModule)Component).AddSelectedEntitiesAndAttributes += value;
            remove => ((IClientEntityFromServerViewModule)Component).AddSelectedEntitiesAndAttributes -= value;
        }

        public event ClientEntityFromServerViewCloseDialogEventHandler CloseDialog
        {
            add => ((IClientEntityFromServerViewModule)Component).CloseDialog += value;
            remove => ((IClientEntityFromServerViewModule)Component).CloseDialog -= value;
        }

        public event ClientEntityFromServerViewGetTreeDataEventHandler GetTreeData
        {
            add => ((IClientEntityFromServerViewModule)Component).GetTreeData += value;
            remove => ((IClientEntityFromServerViewModule)Component).GetTreeData -= value;
        }

        public event ClientEntityFromServerViewOpenDocumentationEventHandler OpenDocumentation
        {
            add => ((IClientEntityFromServerViewModule)Component).OpenDocumentation += value;
            remove => ((IClientEntityFromServerViewModule)Component).OpenDocumentation -= value;
        }

        /// <summary>
        /// Reads and writes go straight through to the component, and the adapter holds no copy of
        /// the image.
        /// </summary>
        public ViewIcon LocalAttributesImage
        {
            get
            {
                return ((IClientEntityFromServerViewModule)Component).LocalAttributesImage;
            }

            set
            {
                ((IClientEntityFromServerViewModule)Component).LocalAttributesImage = value;
            }
        }

        public bool IsPasteOperation
        {
            get
            {
                return ((IClientEntityFromServerViewModule)Component).IsPasteOperation;
            }

            set
            {
                ((IClientEntityFromServerViewModule)Component).IsPasteOperation = value;
            }
        }

        /// <summary>
        /// Explicit IWebView implementation that returns the ViewName inherited from the base
        /// adapter.
        /// </summary>
        string IWebView.ViewName
        {
            get
            {
                return ViewName;
            }
        }
    }
}
