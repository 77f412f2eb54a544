using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This class was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this class will NOT be preserved.

    public partial class ExternalRefs
    {
        /// <summary>
        /// Calls from the JavaScript view into the plugin for the references shown before methods
        /// are deleted.
        /// </summary>
        internal interface IProperties
        {
            void ContinueButtonClicked();
            void CancelButtonClicked();
            string[] GetExternalRefs();
        }

        private class Properties : IProperties
        {
            protected ExternalRefs Owner { get; }

            public Properties(ExternalRefs owner)
            {
                Owner = owner;
            }

            public void ContinueButtonClicked()
            {
                // With no handler attached, continuing does nothing.
                Owner.ContinueButtonClicked?.Invoke();
            }

            public void CancelButtonClicked()
            {
                Owner.CancelButtonClicked?.Invoke();
            }

            public string[] GetExternalRefs()
            {
                // Returns null when no handler is attached, so the view must handle a missing
                // list.
                var result = Owner.GetExternalRefs?.Invoke();
                return result ?? null;
            }
        }
    }
}
