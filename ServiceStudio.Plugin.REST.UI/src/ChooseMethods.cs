using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This class was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this class will NOT be preserved.

    /// <summary>The list of methods that you choose from to fetch the responses</summary>
    public partial class ChooseMethods : ViewHost, IChooseMethods
    {
        #region Events

        /// <summary>Called when the user finishes the window.</summary>
        public event ChooseMethodsFinishButtonClickedEventHandler FinishButtonClicked;

        /// <summary>Called when the window is closed.</summary>
        public event ChooseMethodsCancelButtonClickedEventHandler CancelButtonClicked;

        /// <summary>Called when the window gets the list of methods.</summary>
        public event ChooseMethodsGetMethodsEventHandler GetMethods;

        #endregion

        #region Properties

        /// <summary>
        /// Path to the main JavaScript file of the UI. Must be in the form of "/{PluginAssembly}/{FileInAssembly}".
        /// </summary>
        protected override string MainJsSource
        {
            // The path must match the embedded view script, or the window fails to load.
            get { return "/ServiceStudio.Plugin.REST.UI/Generated/ChooseMethods.view.js"; }
        }

        /// <summary>
        /// Name of the native object that must be created by the respective native UI plugin. It is this object that will be used whenever sending a message from the UI back to the plugin.
        /// </summary>
        protected override string NativeObjectName
        {
            // Must match the name the view script uses to reach the native object.
            get { return "ChooseMethods"; }
        }

        /// <summary>
        /// Name of the JavaScript module name that the UI file loads. The module must export a view.
        /// </summary>
        protected override string ModuleName
        {
            get { return "ChooseMethods.view"; }
        }

        #endregion

        #region Methods

        protected override object CreateNativeObject()
        {
            // Each view gets its own bridge object bound to this instance, so events reach the
            // right window.
            return new ChooseMethods.Properties(this);
        }

        #endregion

        protected override string[] Events
        {
            // These names must match the events raised by the view module; an unlisted name is not
            // dispatched.
            get { return new string[] { "finishButtonClicked", "cancelButtonClicked", "getMethods" }; }
        }
    }
}
