/*
 * Handlers for a help-cards dialog: close it, select an option by answer and help id, or click its
 * action.
 */
namespace ServiceStudio.View {
	public delegate void HelpCardsDialogViewCloseButtonClickedEventHandler();
	public delegate void HelpCardsDialogViewHelpOptionSelectedEventHandler(string helpOptionAnswer, double helpOptionHelpId);
	public delegate void HelpCardsDialogViewHelpOptionWithActionClickedEventHandler(string helpOptionText);
}
