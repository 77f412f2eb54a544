/*
 * Declares the help cards dialog module: its view, events for closing and for choosing options,
 * and settable option data and dialog setup.
 */
namespace ServiceStudio.View;

public interface IHelpCardsDialogViewModule
{
    IHelpCardsDialogView View { get; }

    event HelpCardsDialogViewCloseButtonClickedEventHandler CloseButtonClicked;
    event HelpCardsDialogViewHelpOptionSelectedEventHandler HelpOptionSelected;
    event HelpCardsDialogViewHelpOptionWithActionClickedEventHandler HelpOptionWithActionClicked;

    HelpOptionsProperty[] HelpOptionData { get; set; }

    HelpCardsDialogSetup HelpDialogSetup { get; set; }
}
