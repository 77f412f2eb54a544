using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This class was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this class will NOT be preserved.

    /// <summary>
    /// The last window that allows changing action's properties.
    /// </summary>
    public partial class SingleRestAction : ViewHost, ISingleRestAction
    {
        #region Events

        /// <summary>
        /// Called when the user closes the window.
        /// </summary>
        public event SingleRestActionCancelButtonClickedEventHandler CancelButtonClicked;

        /// <summary>
        /// Called when the user clicks the finish button.
        /// </summary>
        public event SingleRestActionFinishButtonClickedEventHandler FinishButtonClicked;

        /// <summary>
        /// Called when the window clicks the help button.
        /// </summary>
        public event SingleRestActionHelpButtonClickedEventHandler HelpButtonClicked;

        /// <summary>
        /// Called when the window clicks the test button.
        /// </summary>
        public event SingleRestActionTestButtonClickedEventHandler TestButtonClicked;

        /// <summary>
        /// Called when the window gets the access token from the response.
        /// </summary>
        public event SingleRestActionGetAccessTokenFromResponseEventHandler GetAccessTokenFromResponse;

        /// <summary>
        /// Called when the window gets the client info.
        /// </summary>
        public event SingleRestActionGetRestClientInfoEventHandler GetRestClientInfo;

        /// <summary>
        /// Called when the window gets the action info.
        /// </summary>
        public event SingleRestActionGetRestActionInfoEventHandler GetRestActionInfo;

        /// <summary>
        /// Called when the window asks for a help page.
        /// </summary>
        public event SingleRestActionHelpPageRequestedEventHandler HelpPageRequested;

        /// <summary>
        /// Called when the "Examples" button is clicked on the window.
        /// </summary>
        public event SingleRestActionExamplesRequestedEventHandler ExamplesRequested;

        #endregion

        #region Properties

        /// <summary>
        /// Read by the view through PropertiesValues, so set it before the window is shown.
        /// </summary>
        public OperationKind OperationKind { get; set; }

        /// <summary>
        /// Set before showing so the view knows whether to offer OAuth2.
        /// </summary>
        public bool IsOAuth2FeatureEnabled { get; set; }

        /// <summary>
        /// Path to the main JavaScript file of the UI. Must be in the form of "/{PluginAssembly}/{FileInAssembly}".
        /// </summary>
        protected override string MainJsSource
        {
            // The path must match the embedded view script, or the window fails to load.
            get { return "/ServiceStudio.Plugin.REST.UI/Generated/SingleRestAction.view.js"; }
        }

        /// <summary>
        /// Name of the native object that must be created by the respective native UI plugin. It is this object that will be used whenever sending a message from the UI back to the plugin.
        /// </summary>
        protected override string NativeObjectName
        {
            get { return "SingleRestAction"; }
        }

        /// <summary>
        /// Name of the JavaScript module name that the UI file loads. The module must export a view.
        /// </summary>
        protected override string ModuleName
        {
            get { return "SingleRestAction.view"; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The bridge object passes the view's messages to this instance's events.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new SingleRestAction.Properties(this);
        }

        #endregion

        protected override string[] Events
        {
            // Must list every event the view raises, with the same spelling and case; an unlisted
            // one is never wired.
            get { return new string[] { "cancelButtonClicked", "finishButtonClicked", "helpButtonClicked", "testButtonClicked", "getAccessTokenFromResponse", "getRestClientInfo", "getRestActionInfo", "helpPageRequested", "examplesRequested" }; }
        }

        /// <summary>
        /// Sent to the view under these keys, which must match the view's property names;
        /// OperationKind picks between create, add and edit.
        /// </summary>
        protected override System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues
        {
            get { return new System.Collections.Generic.KeyValuePair<string, object>[] { new System.Collections.Generic.KeyValuePair<string, object>("operationKind", this.OperationKind), new System.Collections.Generic.KeyValuePair<string, object>("isOAuth2FeatureEnabled", IsOAuth2FeatureEnabled) }; }
        }
    }
}
