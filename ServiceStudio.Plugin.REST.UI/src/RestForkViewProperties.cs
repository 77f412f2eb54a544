using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This class was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this class will NOT be preserved.

    public partial class RestForkView
    {
        /// <summary>
        /// Calls from the JavaScript view into the plugin when the user picks how to consume an
        /// API.
        /// </summary>
        internal interface IProperties
        {
            void ContinueClicked(ConsumeOption selectedOption);
            void CancelClicked();
            void HelpClicked();
        }

        private class Properties : IProperties
        {
            protected RestForkView Owner { get; }

            public Properties(RestForkView owner)
            {
                Owner = owner;
            }

            public void ContinueClicked(ConsumeOption selectedOption)
            {
                // The option chosen in the view is passed on as is; with no handler attached, the
                // choice is dropped.
                Owner.ContinueClicked?.Invoke(selectedOption);
            }

            public void CancelClicked()
            {
                Owner.CancelClicked?.Invoke();
            }

            public void HelpClicked()
            {
                Owner.HelpClicked?.Invoke();
            }
        }
    }
}
