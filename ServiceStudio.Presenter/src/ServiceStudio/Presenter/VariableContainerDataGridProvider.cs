/*
 * Opens a modal dialog titled with the list variable's display name, using one size as both the
 * initial and the minimum size. The dialog has a single footer button that closes it. A
 * VariableContainerDataGridPresenter fills the dialog's grid view, parented to the dialog
 * presenter, with showFullValuesDirectly off. The footer is refreshed only after its action
 * handler is attached, and the dialog is shown last.
 */
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;

namespace ServiceStudio.Presenter
{
    public static class VariableContainerDataGridProvider
    {
        private static readonly string CloseButtonId = StringResources.LookupString(84365);
        private static readonly string CloseButtonLabel = StringResources.LookupString(84359);
        private const int listVariableWidth = 700;
        private const int listVariableHeight = 300;

        public static void Display(string id, ITopLevelPresenter topLevelPresenter, VariableContainer listVariable)
        {
            IDataGridView dataGridView;
            (IDialogPresenter dialogPresenter, IDialogView dialogView, dataGridView) =
                topLevelPresenter.CreateDialog<IDataGridView>(id, listVariable.DisplayName);

            dialogView.ConfigureLayout(
                width:     listVariableWidth,
                height:    listVariableHeight,
                minWidth:  listVariableWidth,
                minHeight: listVariableHeight
            );

            // The footer's actions come from this handler, so it must be attached before
            // RefreshFooter.
            dialogView.GetFooterActions += () => new[]
            {
                new DialogFooterAction
                {
                    id         = CloseButtonId,
                    isEnabled  = true,
                    label      = CloseButtonLabel,
                    actionType = DialogFooterActionType.BUTTON,
                    alignment  = DialogFooterActionAlignment.END
                }
            };
            dialogView.FooterActionTriggered += actionId =>
                                                {
                                                    // Any other triggered action id is ignored.
                                                    if (actionId == CloseButtonId)
                                                    {
                                                        dialogPresenter.Close();
                                                    }
                                                };

            // The dialog presenter is passed as the parent through an as-cast, which gives null if
            // it is not an AbstractPresenter.
            PresenterFactory.Current.CreateVariableContainerDataGridPresenter(
                StringResources.LookupString(84328),
                dialogPresenter as AbstractPresenter,
                dataGridView,
                listVariable,
                false
            );
            dialogView.RefreshFooter();
            dialogPresenter.DisplayModal(false, null);
        }
    }
}
