/*
 * Defines the WSDL location contract: button clicks, URL edits, callbacks for the URL and the
 * refreshing flag, a recent-URL list, and a refresh command.
 */
namespace ServiceStudio.Plugin.SOAP.UI;

public delegate void WSDLLocationViewPrimaryButtonClickedEventHandler();
public delegate void WSDLLocationViewCancelButtonClickedEventHandler();
public delegate string WSDLLocationViewGetUrlEventHandler();
public delegate bool WSDLLocationViewGetIsRefreshingServiceEventHandler();
public delegate void WSDLLocationViewHelpButtonClickedEventHandler();
public delegate void WSDLLocationViewUploadFileButtonClickedEventHandler();
/// <summary>
/// This carries the edited text, so handlers get the new URL without calling back through GetUrl.
/// </summary>
public delegate void WSDLLocationViewUrlChangedEventHandler(string newUrl);

public interface IWSDLLocationView
{
    event WSDLLocationViewPrimaryButtonClickedEventHandler PrimaryButtonClicked;
    event WSDLLocationViewCancelButtonClickedEventHandler CancelButtonClicked;
    event WSDLLocationViewGetUrlEventHandler GetUrl;
    event WSDLLocationViewGetIsRefreshingServiceEventHandler GetIsRefreshingService;
    event WSDLLocationViewHelpButtonClickedEventHandler HelpButtonClicked;
    event WSDLLocationViewUploadFileButtonClickedEventHandler UploadFileButtonClicked;
    event WSDLLocationViewUrlChangedEventHandler UrlChanged;
    /// <summary>
    /// Unlike the other members, these two are driven from C#: a value the view reads and a command
    /// sent to it.
    /// </summary>
    string[] RecentUrls { get; set; }

    void RefreshUrl();
}
