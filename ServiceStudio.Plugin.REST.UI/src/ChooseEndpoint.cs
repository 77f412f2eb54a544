using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This class was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this class will NOT be preserved.

    /// <summary>The list of endpoints you choose from to fetch the API</summary>
    public partial class ChooseEndpoint : ViewHost, IChooseEndpoint
    {
        #region Events

        /// <summary>Called when the user finishes the window.</summary>
        public event ChooseEndpointFinishButtonClickedEventHandler FinishButtonClicked;

        /// <summary>Called when the window gets the name of the API using its URL.</summary>
        public event ChooseEndpointGetApiNameEventHandler GetApiName;

        /// <summary>Called when the window gets the list of endpoints.</summary>
        public event ChooseEndpointGetEndpointsEventHandler GetEndpoints;

        #endregion

        #region Properties

        /// <summary>
        /// Path to the main JavaScript file of the UI. Must be in the form of "/{PluginAssembly}/{FileInAssembly}".
        /// </summary>
        protected override string MainJsSource
        {
            // The path must stay in step with where the generated view script is embedded, or the
            // window fails to load.
            get { return "/ServiceStudio.Plugin.REST.UI/Generated/ChooseEndpoint.view.js"; }
        }

        /// <summary>
        /// Name of the native object that must be created by the respective native UI plugin. It is this object that will be used whenever sending a message from the UI back to the plugin.
        /// </summary>
        protected override string NativeObjectName
        {
            // The native UI plugin creates an object with this exact name, so it must match what
            // the view script expects.
            get { return "ChooseEndpoint"; }
        }

        /// <summary>
        /// Name of the JavaScript module name that the UI file loads. The module must export a view.
        /// </summary>
        protected override string ModuleName
        {
            get { return "ChooseEndpoint.view"; }
        }

        #endregion

        #region Methods

        protected override object CreateNativeObject()
        {
            // The view host calls this to get the object the JavaScript side sends its messages
            // to; it forwards each message to the matching event below.
            return new ChooseEndpoint.Properties(this);
        }

        #endregion

        protected override string[] Events
        {
            // These names must match, in spelling and case, the events the view module raises; a
            // name missing here is never wired to its handler.
            get { return new string[] { "finishButtonClicked", "getApiName", "getEndpoints" }; }
        }
    }
}
