/*
 * Hosts the view where the user picks a ConsumeOption. It names the script and module to load,
 * registers the three view events, and supplies a Properties object through which the view raises
 * ContinueClicked, CancelClicked and HelpClicked.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This class was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this class will NOT be preserved.

    public partial class RestForkView : ViewHost, IRestForkView
    {
        #region Events

        public event RestForkViewContinueClickedEventHandler ContinueClicked;
        public event RestForkViewCancelClickedEventHandler CancelClicked;
        public event RestForkViewHelpClickedEventHandler HelpClicked;

        #endregion

        protected override string MainJsSource
        {
            // The script and module are named RestFork, while the native object keeps the class
            // name RestForkView.
            get { return "/ServiceStudio.Plugin.REST.UI/Generated/RestFork.view.js"; }
        }

        protected override string NativeObjectName
        {
            get { return "RestForkView"; }
        }

        protected override string ModuleName
        {
            get { return "RestFork.view"; }
        }

        protected override object CreateNativeObject()
        {
            return new RestForkView.Properties(this);
        }

        protected override string[] Events
        {
            get { return new string[] { "continueClicked", "cancelClicked", "helpClicked" }; }
        }
    }
}
