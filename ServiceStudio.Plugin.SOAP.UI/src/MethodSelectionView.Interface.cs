/*
 * Defines the method-selection contract: finish, cancel, back and help clicks, plus three
 * callbacks the view uses to pull the method list and two flags from its subscriber.
 */
namespace ServiceStudio.Plugin.SOAP.UI;

/// <summary>
/// The finish click carries the method array back to the handler, so the chosen set arrives with
/// the event itself.
/// </summary>
public delegate void MethodSelectionViewFinishButtonClickedEventHandler(SoapMethod[] methods);
public delegate void MethodSelectionViewCancelButtonClickedEventHandler();
public delegate void MethodSelectionViewBackButtonClickedEventHandler();
public delegate void MethodSelectionViewHelpButtonClickedEventHandler();
public delegate SoapMethod[] MethodSelectionViewGetMethodsEventHandler();
/// <summary>
/// These two return flags that the view asks for; they are not notifications the view raises.
/// </summary>
public delegate bool MethodSelectionViewGetBackButtonEnabledEventHandler();
public delegate bool MethodSelectionViewGetIsRefreshingServiceEventHandler();

public interface IMethodSelectionView
{
    event MethodSelectionViewFinishButtonClickedEventHandler FinishButtonClicked;
    event MethodSelectionViewCancelButtonClickedEventHandler CancelButtonClicked;
    event MethodSelectionViewBackButtonClickedEventHandler BackButtonClicked;
    event MethodSelectionViewHelpButtonClickedEventHandler HelpButtonClicked;
    event MethodSelectionViewGetMethodsEventHandler GetMethods;
    event MethodSelectionViewGetBackButtonEnabledEventHandler GetBackButtonEnabled;
    event MethodSelectionViewGetIsRefreshingServiceEventHandler GetIsRefreshingService;
}
