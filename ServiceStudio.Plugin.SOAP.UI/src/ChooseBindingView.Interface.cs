/*
 * Defines the binding chooser's contract: three button-click delegates, plus two callbacks through
 * which the view asks its subscriber for the service list and the currently selected binding.
 */
namespace ServiceStudio.Plugin.SOAP.UI;

public delegate void ChooseBindingViewPrimaryButtonClickedEventHandler(Binding binding);
public delegate void ChooseBindingViewCancelButtonClickedEventHandler();
public delegate void ChooseBindingViewHelpButtonClickedEventHandler();
/// <summary>
/// These two return values, so a subscriber supplies data to the view instead of only reacting to
/// it.
/// </summary>
public delegate Service[] ChooseBindingViewGetServicesEventHandler();
public delegate Binding ChooseBindingViewGetSelectedBindingEventHandler();

public interface IChooseBindingView
{
    event ChooseBindingViewPrimaryButtonClickedEventHandler PrimaryButtonClicked;
    event ChooseBindingViewCancelButtonClickedEventHandler CancelButtonClicked;
    event ChooseBindingViewHelpButtonClickedEventHandler HelpButtonClicked;
    event ChooseBindingViewGetServicesEventHandler GetServices;
    event ChooseBindingViewGetSelectedBindingEventHandler GetSelectedBinding;
}
