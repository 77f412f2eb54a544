using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This class was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this class will NOT be preserved.

    /// <summary>First window to fetch a Swagger API</summary>
    public partial class RestActionFromSwagger : ViewHost, IRestActionFromSwagger
    {
        #region Events

        /// <summary>Called when the user finishes choosing a URL in the window.</summary>
        public event RestActionFromSwaggerPrimaryButtonClickedEventHandler PrimaryButtonClicked;

        /// <summary>Called when the user cancels the operation and closes the window.</summary>
        public event RestActionFromSwaggerCancelButtonClickedEventHandler CancelButtonClicked;

        /// <summary>Called when the window gets the URL.</summary>
        public event RestActionFromSwaggerGetUrlEventHandler GetUrl;

        /// <summary>Called when the user clicks the help button.</summary>
        public event RestActionFromSwaggerHelpButtonClickedEventHandler HelpButtonClicked;

        /// <summary>Called when the user clicks on the button that browses in the system.</summary>
        public event RestActionFromSwaggerUploadFileButtonClickedEventHandler UploadFileButtonClicked;

        /// <summary>Called when the user edits the URL.</summary>
        public event RestActionFromSwaggerUrlChangedEventHandler UrlChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Indicates if the user is refreshing the list.
        /// </summary>
        public bool IsRefreshing { get; set; }

        /// <summary>
        /// The list of URLs that have already been used.
        /// </summary>
        public string[] RecentUrls { get; set; }

        /// <summary>
        /// Path to the main JavaScript file of the UI. Must be in the form of "/{PluginAssembly}/{FileInAssembly}".
        /// </summary>
        protected override string MainJsSource
        {
            // The path must match the embedded view script, or the window fails to load.
            get { return "/ServiceStudio.Plugin.REST.UI/Generated/RestActionFromSwagger.view.js"; }
        }

        /// <summary>
        /// Name of the native object that must be created by the respective native UI plugin. It is this object that will be used whenever sending a message from the UI back to the plugin.
        /// </summary>
        protected override string NativeObjectName
        {
            // Must match the name the view script uses to reach the native object.
            get { return "RestActionFromSwagger"; }
        }

        /// <summary>
        /// Name of the JavaScript module name that the UI file loads. The module must export a view.
        /// </summary>
        protected override string ModuleName
        {
            get { return "RestActionFromSwagger.view"; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Refreshes the URL according to the UrlChanged event.
        /// </summary>
        public void RefreshUrl()
        {
            // Runs the view-side refreshUrl function by name; the name must match the function the
            // view module exports.
            ExecutionEngine.ExecuteMethod(this, "refreshUrl", new object[] {});
        }

        /// <summary>
        /// Refreshes whether the add-all button is enabled depending on whether the URL is valid or not.
        /// </summary>
        public void RefreshAddAllMethodsIsEnabled()
        {
            // Runs the view-side function by name; renaming it on either side breaks the call with
            // no compile error.
            ExecutionEngine.ExecuteMethod(this, "refreshAddAllMethodsIsEnabled", new object[] {});
        }

        protected override object CreateNativeObject()
        {
            // The bridge object passes the view's messages to this instance's events.
            return new RestActionFromSwagger.Properties(this);
        }

        #endregion

        protected override string[] Events
        {
            // Must list every event the view raises, with the same spelling and case, or that
            // event is never wired.
            get { return new string[] { "primaryButtonClicked", "cancelButtonClicked", "getUrl", "helpButtonClicked", "uploadFileButtonClicked", "urlChanged" }; }
        }

        /// <summary>
        /// Sends the current property values to the view under these keys, which must match the
        /// view's property names. A new array is built on every read, so the view sees the values
        /// as they stand when it is read.
        /// </summary>
        protected override System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues
        {
            get { return new System.Collections.Generic.KeyValuePair<string, object>[] { new System.Collections.Generic.KeyValuePair<string, object>("isRefreshing", IsRefreshing), new System.Collections.Generic.KeyValuePair<string, object>("recentUrls", RecentUrls) }; }
        }
    }
}
