/*
 * Hosts the client-entity-from-server dialog as a React-backed view over a new
 * ClientEntityFromServerViewModule. The four events forward their add and remove to the module.
 * LocalAttributesImage and IsPasteOperation read and write the module's own properties, so the
 * module holds all the state. View wraps this object in a ClientEntityFromServerViewAdapter,
 * created on first read and then reused.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class ClientEntityFromServerView : ExtendedReactView, IClientEntityFromServerViewModule
    {
        private IClientEntityFromServerView view;
        public IClientEntityFromServerView View
        {
            get
            {
                return view ?? (view = new ClientEntityFromServerViewAdapter(this));
            }
        }

        public ClientEntityFromServerView() : base(new ClientEntityFromServerViewModule()) { }

        /// <summary>
        /// The cast holds because the constructor gave the base a ClientEntityFromServerViewModule.
        /// </summary>
        protected ClientEntityFromServerViewModule MainModule => (ClientEntityFromServerViewModule)base.MainModule;

        public event ClientEntityFromServerViewAddSelectedEntitiesAndAttributesEventHandler AddSelectedEntitiesAndAttributes
        {
            add => MainModule.AddSelectedEntitiesAndAttributes += value;
            remove => MainModule.AddSelectedEntitiesAndAttributes -= value;
        }

        public event ClientEntityFromServerViewCloseDialogEventHandler CloseDialog
        {
            add => MainModule.CloseDialog += value;
            remove => MainModule.CloseDialog -= value;
        }

        public event ClientEntityFromServerViewGetTreeDataEventHandler GetTreeData
        {
            add => MainModule.GetTreeData += value;
            remove => MainModule.GetTreeData -= value;
        }

        public event ClientEntityFromServerViewOpenDocumentationEventHandler OpenDocumentation
        {
            add => MainModule.OpenDocumentation += value;
            remove => MainModule.OpenDocumentation -= value;
        }

        /// <summary>
        /// The value is stored on the module, which sends it to the script as localAttributesImage
        /// through PropertiesValues.
        /// </summary>
        public ViewIcon LocalAttributesImage
        {
            get
            {
                return MainModule.LocalAttributesImage;
            }

            set
            {
                MainModule.LocalAttributesImage = value;
            }
        }

        /// <summary>
        /// Same pass-through as above; the module sends it to the script as isPasteOperation.
        /// </summary>
        public bool IsPasteOperation
        {
            get
            {
                return MainModule.IsPasteOperation;
            }

            set
            {
                MainModule.IsPasteOperation = value;
            }
        }
    }
}
