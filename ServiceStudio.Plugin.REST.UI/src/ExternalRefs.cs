using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This class was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this class will NOT be preserved.

    /// <summary>List of external references for the methods that are being deleted by the user</summary>
    public partial class ExternalRefs : ViewHost, IExternalRefs
    {
        #region Events

        /// <summary>Called when the user continues with the deletion of methods.</summary>
        public event ExternalRefsContinueButtonClickedEventHandler ContinueButtonClicked;

        /// <summary>Called when the user cancels the operation.</summary>
        public event ExternalRefsCancelButtonClickedEventHandler CancelButtonClicked;

        /// <summary>Called when the window gets the list of references to an external element.</summary>
        public event ExternalRefsGetExternalRefsEventHandler GetExternalRefs;

        #endregion

        #region Properties

        /// <summary>
        /// Path to the main JavaScript file of the UI. Must be in the form of "/{PluginAssembly}/{FileInAssembly}".
        /// </summary>
        protected override string MainJsSource
        {
            // The path must match the embedded view script, or the window fails to load.
            get { return "/ServiceStudio.Plugin.REST.UI/Generated/ExternalRefs.view.js"; }
        }

        /// <summary>
        /// Name of the native object that must be created by the respective native UI plugin. It is this object that will be used whenever sending a message from the UI back to the plugin.
        /// </summary>
        protected override string NativeObjectName
        {
            // Must match the name the view script uses to reach the native object.
            get { return "ExternalRefs"; }
        }

        /// <summary>
        /// Name of the JavaScript module name that the UI file loads. The module must export a view.
        /// </summary>
        protected override string ModuleName
        {
            get { return "ExternalRefs.view"; }
        }

        #endregion

        #region Methods

        protected override object CreateNativeObject()
        {
            // The bridge object passes messages from the view to this instance's events.
            return new ExternalRefs.Properties(this);
        }

        #endregion

        protected override string[] Events
        {
            // Must list the same names the view module raises; an unlisted event is never wired.
            get { return new string[] { "continueButtonClicked", "cancelButtonClicked", "getExternalRefs" }; }
        }
    }
}
