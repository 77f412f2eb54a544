/*
 * Defines the error list's contract: close and help clicks, plus callbacks for the messages and
 * the refreshing flag.
 */
namespace ServiceStudio.Plugin.SOAP.UI;

public delegate void SoapErrorsViewCloseButtonClickedEventHandler();
public delegate void SoapErrorsViewHelpButtonClickedEventHandler();
/// <summary>
/// The view pulls its messages through this callback instead of being handed them.
/// </summary>
public delegate SoapMessage[] SoapErrorsViewGetErrorsAndWarningsEventHandler();
public delegate bool SoapErrorsViewGetIsRefreshingServiceEventHandler();

public interface ISoapErrorsView
{
    event SoapErrorsViewCloseButtonClickedEventHandler CloseButtonClicked;
    event SoapErrorsViewHelpButtonClickedEventHandler HelpButtonClicked;
    event SoapErrorsViewGetErrorsAndWarningsEventHandler GetErrorsAndWarnings;
    event SoapErrorsViewGetIsRefreshingServiceEventHandler GetIsRefreshingService;
}
