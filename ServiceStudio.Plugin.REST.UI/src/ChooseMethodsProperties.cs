/*
 * Gives the method-choosing view its native callback object. Each method of the nested Properties
 * class raises the same-named event on the owning ChooseMethods, either carrying the view's
 * RestMethod array back to the plugin or fetching one from it.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This class was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this class will NOT be preserved.

    public partial class ChooseMethods
    {
        internal interface IProperties
        {
            void FinishButtonClicked(RestMethod[] methods);
            void CancelButtonClicked();
            RestMethod[] GetMethods();
        }

        private class Properties : IProperties
        {
            protected ChooseMethods Owner { get; }

            public Properties(ChooseMethods owner)
            {
                Owner = owner;
            }

            public void FinishButtonClicked(RestMethod[] methods)
            {
                // The array is passed on exactly as received, selected flags included; when
                // nothing is subscribed, nothing happens.
                Owner.FinishButtonClicked?.Invoke(methods);
            }

            public void CancelButtonClicked()
            {
                Owner.CancelButtonClicked?.Invoke();
            }

            public RestMethod[] GetMethods()
            {
                var result = Owner.GetMethods?.Invoke();
                return result ?? null;
            }
        }
    }
}
