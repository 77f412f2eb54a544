/*
 * Gives the single REST method view its native callback object: each method of the nested
 * Properties class raises the same-named event on the owning SingleRestAction. The void methods
 * report clicks and help requests. The others let the view fetch client and action info, run a
 * test request, or turn a token reply into a header value through the plugin's handlers.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This class was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this class will NOT be preserved.

    public partial class SingleRestAction
    {
        internal interface IProperties
        {
            void CancelButtonClicked();
            void FinishButtonClicked(SingleRestActionViewData info);
            void HelpButtonClicked();
            SingleRestActionViewData TestButtonClicked(Request request);
            string GetAccessTokenFromResponse(string response);
            RestClientInfo GetRestClientInfo();
            RestActionInfo GetRestActionInfo();
            void HelpPageRequested(double helpId);
            void ExamplesRequested();
        }

        private class Properties : IProperties
        {
            protected SingleRestAction Owner { get; }

            public Properties(SingleRestAction owner)
            {
                Owner = owner;
            }

            public void CancelButtonClicked()
            {
                Owner.CancelButtonClicked?.Invoke();
            }

            public void FinishButtonClicked(SingleRestActionViewData info)
            {
                Owner.FinishButtonClicked?.Invoke(info);
            }

            public void HelpButtonClicked()
            {
                Owner.HelpButtonClicked?.Invoke();
            }

            public SingleRestActionViewData TestButtonClicked(Request request)
            {
                // Without a handler, the view gets a default value whose nested request and
                // response hold null strings, null arrays and false flags.
                return Owner.TestButtonClicked?.Invoke(request) ?? default(SingleRestActionViewData);
            }

            public string GetAccessTokenFromResponse(string response)
            {
                var result = Owner.GetAccessTokenFromResponse?.Invoke(response);
                // Null when no handler is attached.
                return result ?? null;
            }

            public RestClientInfo GetRestClientInfo()
            {
                // Uses the same fallback as the test call: a default RestClientInfo when nothing
                // answers.
                return Owner.GetRestClientInfo?.Invoke() ?? default(RestClientInfo);
            }

            public RestActionInfo GetRestActionInfo()
            {
                return Owner.GetRestActionInfo?.Invoke() ?? default(RestActionInfo);
            }

            public void HelpPageRequested(double helpId)
            {
                // The id arrives as a double, matching JavaScript's single number type; integer
                // help ids such as 30397 convert exactly.
                Owner.HelpPageRequested?.Invoke(helpId);
            }

            public void ExamplesRequested()
            {
                Owner.ExamplesRequested?.Invoke();
            }
        }
    }
}
