/*
 * Shows a modal confirmation before a merge is undone and reports whether the user pressed Undo.
 * The Undo button starts disabled. The warning presenter's impact-understood event stores the
 * checkbox state in a captured local and refreshes the footer, which re-runs ProduceFooterActions
 * with that flag. Any footer action closes the dialog, but only the undo id sets the result, which
 * is returned once DisplayModal returns.
 */
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Presenter.MergeUndoWarning.TextResources;

namespace ServiceStudio.Presenter.MergeUndoWarning
{
    public class MergeUndoWarningProvider : AbstractMergeUndoWarningProvider
    {
        internal const string UndoActionId = "undo";
        internal const string CancelActionId = "cancel";

        public override bool PromptUserToConfirmMergeUndo(IAggregatorPresenter aggregator)
        {
            bool isUndoButtonEnabled = false;
            bool confirmed = false;

            string title = ConfirmUndoMerge;
            (IDialogPresenter mergeUndoWarningDialogPresenter, IDialogView dialogView, IMergeUndoWarningView warningDialogView) = ((ITopLevelPresenter)aggregator).CreateDialog<IMergeUndoWarningView>(title, UndoMerge);
            IMergeUndoWarningPresenter mergeWarningDialog = PresenterFactory.Current.CreateMergeUndoWarningPresenter(title, warningDialogView);

            mergeWarningDialog.ImpactUnderstoodChecked += isChecked =>
            {
                isUndoButtonEnabled = isChecked;
                ((IDialogViewModule)dialogView).RefreshFooter();
            };

            ((IDialogViewModule)dialogView).GetFooterActions += () => MergeUndoWarningProvider.ProduceFooterActions(isUndoButtonEnabled).ToArray();

            ((IDialogViewModule)dialogView).FooterActionTriggered += mergeResult =>
            {
                // This literal, UndoActionId and the undo footer id must stay identical; otherwise
                // pressing Undo closes the dialog with a false result.
                bool wasUndoPressed = mergeResult == "undo";
                if (wasUndoPressed)
                {
                    confirmed = true;
                }

                mergeUndoWarningDialogPresenter.Close();
            };

            mergeUndoWarningDialogPresenter.DisplayModal();

            return confirmed;
        }

        private static IEnumerable<DialogFooterAction> ProduceFooterActions(bool isUndoButtonEnabled)
        {
            // Built anew on each footer refresh, so isEnabled reflects the checkbox state at that
            // moment.
            yield return new DialogFooterAction()
            {
                id = "undo",
                label = "Undo merge",
                actionType = DialogFooterActionType.Primary,
                alignment = DialogFooterActionAlignment.Auxiliary,
                isEnabled = isUndoButtonEnabled
            };

            // Cancel is always enabled; pressing it closes the dialog and leaves the result false.
            yield return new DialogFooterAction()
            {
                id = "cancel",
                label = "Cancel",
                actionType = DialogFooterActionType.Secondary,
                alignment = DialogFooterActionAlignment.Auxiliary,
                isEnabled = true
            };
        }
    }
}
