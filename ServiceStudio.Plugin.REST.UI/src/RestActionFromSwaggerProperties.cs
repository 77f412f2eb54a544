/*
 * Gives the Swagger import view its native callback object. Each method of the nested Properties
 * class raises the same-named event on the owning RestActionFromSwagger, so button clicks, URL
 * edits and URL requests from the view reach whatever the plugin subscribed.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This class was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this class will NOT be preserved.

    public partial class RestActionFromSwagger
    {
        internal interface IProperties
        {
            void PrimaryButtonClicked();
            void CancelButtonClicked();
            string GetUrl();
            void HelpButtonClicked();
            void UploadFileButtonClicked();
            void UrlChanged(string newUrl);
        }

        private class Properties : IProperties
        {
            protected RestActionFromSwagger Owner { get; }

            public Properties(RestActionFromSwagger owner)
            {
                Owner = owner;
            }

            public void PrimaryButtonClicked()
            {
                Owner.PrimaryButtonClicked?.Invoke();
            }

            public void CancelButtonClicked()
            {
                Owner.CancelButtonClicked?.Invoke();
            }

            public string GetUrl()
            {
                // Null when nothing is subscribed; with several handlers, the last one's return
                // value is used.
                var result = Owner.GetUrl?.Invoke();
                return result ?? null;
            }

            public void HelpButtonClicked()
            {
                Owner.HelpButtonClicked?.Invoke();
            }

            public void UploadFileButtonClicked()
            {
                Owner.UploadFileButtonClicked?.Invoke();
            }

            public void UrlChanged(string newUrl)
            {
                // The edited text is passed on as received, and nothing here refreshes the view;
                // RestActionFromSwagger has separate RefreshUrl and RefreshAddAllMethodsIsEnabled
                // calls for that.
                Owner.UrlChanged?.Invoke(newUrl);
            }
        }
    }
}
