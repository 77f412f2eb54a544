/*
 * Implements the module that ties .NET code to ClientEntityFromServer.view.js. .NET sets
 * LocalAttributesImage and IsPasteOperation, which PropertiesValues hands to the script under
 * camelCase names. The script calls back through the nested Properties object, whose methods raise
 * this module's four events. GetTreeData is the one callback that returns data: an array of
 * TreeNode built by the subscriber.
 */
using ReactViewControl;
using ServiceStudio.View;
using System.Collections.Generic;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IClientEntityFromServerViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IClientEntityFromServerViewModule
    {
    }

    public class ClientEntityFromServerViewModule : ViewModuleContainer, IClientEntityFromServerViewModuleReact, IClientEntityFromServerViewModule, ReactViewControl.IViewModule
    {



        /// <summary>
        /// Adapter cache, filled on the first View read or GetViewAdapter call.
        /// </summary>
        private IClientEntityFromServerView view;
        public virtual IClientEntityFromServerView View
        {
            get
            {
                return GetViewAdapter("");
            }
        }

        /// <Summary>Provide adapter to the private view.</Summary>
        internal IClientEntityFromServerView GetViewAdapter(string viewName)
        {
            // The first caller's viewName is kept; later calls return the cached adapter whatever
            // name they pass.
            return view ?? (view = new ClientEntityFromServerViewAdapter(this, viewName));
        }

        public event ClientEntityFromServerViewAddSelectedEntitiesAndAttributesEventHandler AddSelectedEntitiesAndAttributes;

        public event ClientEntityFromServerViewCloseDialogEventHandler CloseDialog;

        public event ClientEntityFromServerViewGetTreeDataEventHandler GetTreeData;

        public event ClientEntityFromServerViewOpenDocumentationEventHandler OpenDocumentation;

        /// <summary>
        /// Plain stored values whose setters contain no call to the script.
        /// </summary>
        public ViewIcon LocalAttributesImage { get; set; }

        public bool IsPasteOperation { get; set; }






        /** Constructors ***********/

        public ClientEntityFromServerViewModule() : base() { }


        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/ClientEntityFromServer.view.js";

        protected override string NativeObjectName => "ClientEntityFromServerView";

        protected override string ModuleName => "ClientEntityFromServer.view";

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// Script-side names of the four callbacks that Properties implements, in the same order as
        /// IProperties.
        /// </summary>
        protected override string[] Events => new string[]{
            "addSelectedEntitiesAndAttributes",
            "closeDialog",
            "getTreeData",
            "openDocumentation"
        };

        /// <summary>
        /// Rebuilt on every read, so it carries the current values; the keys are the script-side
        /// property names.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues => new KeyValuePair<string, object>[]
        {
            new KeyValuePair<string, object>("localAttributesImage", LocalAttributesImage),
            new KeyValuePair<string, object>("isPasteOperation", IsPasteOperation),
        };


        internal interface IProperties
        {
            void AddSelectedEntitiesAndAttributes(TreeNode[] treeNodes, ClientEntityMetricParameters telemetryParameters);
            void CloseDialog();
            TreeNode[] GetTreeData();
            void OpenDocumentation(string helpId);
        }


            private class Properties: IProperties
            {
                protected ClientEntityFromServerViewModule Owner { get; }

                public Properties(ClientEntityFromServerViewModule owner)
                {
                    Owner = owner;
                }


                /// <summary>
                /// Hands the selected tree nodes and the telemetry parameters to subscribers
                /// unchanged.
                /// </summary>
                public void AddSelectedEntitiesAndAttributes(TreeNode[] treeNodes, ClientEntityMetricParameters telemetryParameters)
                {
                    Owner.AddSelectedEntitiesAndAttributes?.Invoke(treeNodes, telemetryParameters);
                }

                public void CloseDialog()
                {
                    Owner.CloseDialog?.Invoke();
                }

                public TreeNode[] GetTreeData()
                {
                    // With no subscriber, the script receives null, the default of TreeNode[];
                    // with several subscribers, the last handler's array is returned.
                    return Owner.GetTreeData?.Invoke() ?? default;
                }

                public void OpenDocumentation(string helpId)
                {
                    // Passes the help id through, and nothing happens when OpenDocumentation has
                    // no subscriber.
                    Owner.OpenDocumentation?.Invoke(helpId);
                }

            }


    }
}
