/*
 * Sets out the Swagger-import view's contract: button events for the primary, cancel, help and
 * upload-file buttons, a URL-changed event, and an event through which the view pulls the current
 * URL from a subscriber. It also has a settable refreshing flag, a recent-URL list and two
 * parameterless refresh calls.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    public partial interface IRestActionFromSwagger
    {
        event RestActionFromSwaggerPrimaryButtonClickedEventHandler PrimaryButtonClicked;
        event RestActionFromSwaggerCancelButtonClickedEventHandler CancelButtonClicked;
        event RestActionFromSwaggerUrlChangedEventHandler UrlChanged;
        event RestActionFromSwaggerGetUrlEventHandler GetUrl;
        event RestActionFromSwaggerHelpButtonClickedEventHandler HelpButtonClicked;
        event RestActionFromSwaggerUploadFileButtonClickedEventHandler UploadFileButtonClicked;
        bool IsRefreshing { get; set; }
        string[] RecentUrls { get; set; }

        void RefreshUrl();
        void RefreshAddAllMethodsIsEnabled();
    }

    public delegate void RestActionFromSwaggerPrimaryButtonClickedEventHandler();
    public delegate void RestActionFromSwaggerCancelButtonClickedEventHandler();
    /// <summary>
    /// UrlChanged carries the new URL text. GetUrl is the only event here that returns a value, so
    /// a subscriber supplies the string when the view raises it.
    /// </summary>
    public delegate void RestActionFromSwaggerUrlChangedEventHandler(string newUrl);
    public delegate string RestActionFromSwaggerGetUrlEventHandler();
    public delegate void RestActionFromSwaggerHelpButtonClickedEventHandler();
    public delegate void RestActionFromSwaggerUploadFileButtonClickedEventHandler();
}
