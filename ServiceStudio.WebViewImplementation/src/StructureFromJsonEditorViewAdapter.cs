/*
 * Presents a structure-from-JSON editor module as IStructureFromJsonEditorView. Its two event
 * subscriptions are forwarded to Component, so the handlers end up on the module itself.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ServiceStudio.WebViewImplementation.Framework;
    using ServiceStudio.View;
    using ReactViewControl;

    internal class  StructureFromJsonEditorViewAdapter : ViewAdapter<IStructureFromJsonEditorViewModuleReact>, ServiceStudio.View.IStructureFromJsonEditorView
    {
        public StructureFromJsonEditorViewAdapter(StructureFromJsonEditorView view) : base(view) {}

        /// <summary>
        /// Used by the module container, which passes its own instance and a view name; the name
        /// defaults to null.
        /// </summary>
        public StructureFromJsonEditorViewAdapter(IStructureFromJsonEditorViewModuleReact module, string viewName = null) : base (module, viewName) { }

        public ServiceStudio.View.IStructureFromJsonEditorView View
        {
            get
            {
                // Returns itself, since the adapter already implements the view contract.
                return this;
           }
        }
        #region IStructureFromJsonEditorViewModule

        public event StructureFromJsonEditorViewCancelClickedEventHandler CancelClicked
        {
            add { Component.CancelClicked += value; }
            remove { Component.CancelClicked -= value; }
        }
        public event StructureFromJsonEditorViewStructureSubmittedEventHandler StructureSubmitted
        {
            add { Component.StructureSubmitted += value; }
            remove { Component.StructureSubmitted -= value; }
        }
        /// <summary>
        /// Exposes the base ViewName through the explicit IWebView member.
        /// </summary>
        string IWebView.ViewName => ViewName;

        #endregion
    }
}
