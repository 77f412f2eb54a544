using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This class was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this class will NOT be preserved.

    /// <summary>"Messages window"</summary>
    public partial class Messages : ViewHost, IMessages
    {
        #region Events

        /// <summary>Called when the user finishes with the window.</summary>
        public event MessagesContinueButtonClickedEventHandler ContinueButtonClicked;

        /// <summary>Called when the window gets the list of messages.</summary>
        public event MessagesGetMessagesEventHandler GetMessages;

        #endregion

        #region Properties

        /// <summary>
        /// Path to the main JavaScript file of the UI. Must be in the form of "/{PluginAssembly}/{FileInAssembly}".
        /// </summary>
        protected override string MainJsSource
        {
            // The path must match the embedded view script, or the window fails to load.
            get { return "/ServiceStudio.Plugin.REST.UI/Generated/Messages.view.js"; }
        }

        /// <summary>
        /// Name of the native object that must be created by the respective native UI plugin. It is this object that will be used whenever sending a message from the UI back to the plugin.
        /// </summary>
        protected override string NativeObjectName
        {
            // Must match the name the view script uses to reach the native object.
            get { return "Messages"; }
        }

        /// <summary>
        /// Name of the JavaScript module name that the UI file loads. The module must export a view.
        /// </summary>
        protected override string ModuleName
        {
            get { return "Messages.view"; }
        }

        #endregion

        #region Methods

        protected override object CreateNativeObject()
        {
            // The bridge object passes the view's messages to this instance's events.
            return new Messages.Properties(this);
        }

        #endregion

        protected override string[] Events
        {
            // Must match the events raised by the view module; unlisted names are not dispatched.
            get { return new string[] { "continueButtonClicked", "getMessages" }; }
        }
    }
}
