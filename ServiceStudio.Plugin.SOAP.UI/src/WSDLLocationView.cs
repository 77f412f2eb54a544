/*
 * Hosts the WSDL location step as a script-backed view. WSDLLocationView gives its ViewHost base
 * the script path, module, native object name and seven event names. It exposes RecentUrls to the
 * view through PropertiesValues. A Properties forwarder relays each call from the view to the
 * matching C# event, returning null or false when nothing is subscribed. RefreshUrl works the
 * other way: it asks the execution engine to run the view's refreshUrl method.
 */
using System.Collections.Generic;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.SOAP.UI;

public class WSDLLocationView : ViewHost, IWSDLLocationView
{
    public event WSDLLocationViewPrimaryButtonClickedEventHandler PrimaryButtonClicked;
    public event WSDLLocationViewCancelButtonClickedEventHandler CancelButtonClicked;
    public event WSDLLocationViewGetUrlEventHandler GetUrl;
    public event WSDLLocationViewGetIsRefreshingServiceEventHandler GetIsRefreshingService;
    public event WSDLLocationViewHelpButtonClickedEventHandler HelpButtonClicked;
    public event WSDLLocationViewUploadFileButtonClickedEventHandler UploadFileButtonClicked;
    public event WSDLLocationViewUrlChangedEventHandler UrlChanged;

    public string[] RecentUrls { get; set; }

    /// <summary>
    /// This is the one call sent from C# into the view; it goes through ExecutionEngine by the
    /// method name "refreshUrl".
    /// </summary>
    public void RefreshUrl() => ExecutionEngine.ExecuteMethod(this, "refreshUrl");

    protected override string MainJsSource => "/ServiceStudio.Plugin.SOAP.UI/Generated/WSDLLocation.view.js";
    protected override string NativeObjectName => "WSDLLocationView";
    protected override string ModuleName => "WSDLLocation.view";
    protected override object CreateNativeObject() => new Properties(this);

    protected override string[] Events => new string[]{
        "primaryButtonClicked",
        "cancelButtonClicked",
        "getUrl",
        "getIsRefreshingService",
        "helpButtonClicked",
        "uploadFileButtonClicked",
        "urlChanged"
    };

    /// <summary>
    /// A new array is built on each read, so it always carries the current RecentUrls reference
    /// under the key "recentUrls", including when that reference is null.
    /// </summary>
    protected override KeyValuePair<string, object>[] PropertiesValues => [
        new KeyValuePair<string, object>("recentUrls", RecentUrls)
    ];

    internal interface IProperties
    {
        void PrimaryButtonClicked();
        void CancelButtonClicked();
        string GetUrl();
        bool GetIsRefreshingService();
        void HelpButtonClicked();
        void UploadFileButtonClicked();
        void UrlChanged(string newUrl);
    }

    private class Properties : IProperties
    {
        protected WSDLLocationView Owner { get; }

        public Properties(WSDLLocationView owner) => Owner = owner;

        public void PrimaryButtonClicked() => Owner.PrimaryButtonClicked?.Invoke();

        public void CancelButtonClicked() => Owner.CancelButtonClicked?.Invoke();

        public string GetUrl()
        {
            // This is null when no handler is subscribed or the handler returns null; with several
            // handlers, the last one's string wins.
            var result = Owner.GetUrl?.Invoke();
            if (result == null)
            {
                return null;
            }
            return result;
        }

        public bool GetIsRefreshingService() => Owner.GetIsRefreshingService?.Invoke() ?? false;

        public void HelpButtonClicked() => Owner.HelpButtonClicked?.Invoke();

        public void UploadFileButtonClicked() => Owner.UploadFileButtonClicked?.Invoke();

        /// <summary>
        /// The new text is passed through unchanged, and nothing happens when no handler is
        /// subscribed.
        /// </summary>
        public void UrlChanged(string newUrl) => Owner.UrlChanged?.Invoke(newUrl);
    }
}
