/*
 * Declares the contract for a simple dialog: settable title, message, icon, two button labels and
 * a flag for the don't-show-again option, with events raised to listeners for help, for each
 * button and for that option.
 */
namespace ServiceStudio.Plugin.SAP.UI
{
    public interface IDialogView
    {
        event DialogViewHelpClickedEventHandler HelpClicked;
        event DialogViewPrimaryButtonHandlerEventHandler PrimaryButtonHandler;
        event DialogViewSecondaryButtonHandlerEventHandler SecondaryButtonHandler;
        event DialogViewDontShowAgainHandlerEventHandler DontShowAgainHandler;

        string Title { get; set; }
        string Message { get; set; }
        string Icon { get; set; }
        string PrimaryButtonLabel { get; set; }
        string SecondaryButtonLabel { get; set; }
        bool DontShowAgainVisible { get; set; }
    }

    public delegate void DialogViewHelpClickedEventHandler();
    public delegate void DialogViewPrimaryButtonHandlerEventHandler();
    public delegate void DialogViewSecondaryButtonHandlerEventHandler();
    /// <summary>
    /// Only this handler carries a value, the bool choice; the other three take no arguments.
    /// </summary>
    public delegate void DialogViewDontShowAgainHandlerEventHandler(bool value);
}
