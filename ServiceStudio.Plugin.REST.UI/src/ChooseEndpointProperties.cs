/*
 * Gives the endpoint-choosing view a native callback object. The view calls the methods of the
 * nested Properties class, and each one raises the matching event on the owning ChooseEndpoint, so
 * the plugin answers by subscribing to those events.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This class was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this class will NOT be preserved.

    public partial class ChooseEndpoint
    {
        internal interface IProperties
        {
            void FinishButtonClicked(string selectedEndpoint);
            string GetApiName();
            Endpoint[] GetEndpoints();
        }

        private class Properties : IProperties
        {
            protected ChooseEndpoint Owner { get; }

            public Properties(ChooseEndpoint owner)
            {
                Owner = owner;
            }

            public void FinishButtonClicked(string selectedEndpoint)
            {
                // With no subscriber, the selected endpoint is dropped silently.
                Owner.FinishButtonClicked?.Invoke(selectedEndpoint);
            }

            public string GetApiName()
            {
                // No subscriber yields null; with several subscribers, the last handler's return
                // value wins.
                var result = Owner.GetApiName?.Invoke();
                return result ?? null;
            }

            public Endpoint[] GetEndpoints()
            {
                var result = Owner.GetEndpoints?.Invoke();
                return result ?? null;
            }
        }
    }
}
