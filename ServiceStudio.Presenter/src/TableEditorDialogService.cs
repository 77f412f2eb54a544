/*
 * Shows a modal dialog for choosing a table's row and column counts, shared through a single
 * instance. Footer clicks ask the table view whether it may close, passing whether Cancel was
 * clicked. The ViewReadyToClose handler records the presenter's counts unless it was cancelled,
 * and always closes the dialog. After DisplayModal returns, the ref arguments are overwritten only
 * on a confirmed close.
 */
using System;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.Editors;
using ServiceStudio.View;

sealed class TableEditorDialogService : ITableEditorProvider {
    public static readonly TableEditorDialogService Instance = new();

    const string DIALOG_FOOTER_ACTIONS_CANCEL = "Cancel";
    const string DIALOG_FOOTER_ACTIONS_OK = "Ok";

    TableEditorDialogService() { }

    public bool PromptRowsAndColumns(IBaseAggregatorPresenter baseAggregatorPresenter, string title, ref int rows, ref int columns) {
        // A plain prompt passes no table and no command repeat id.
        return ShowTableDialog(baseAggregatorPresenter, title, ref rows, ref columns, null, null);
    }

    public bool ShowTableDialog(IBaseAggregatorPresenter baseAggregatorPresenter, string title, ref int rows, ref int columns, Table table = null, Guid? aCommandRepeatId = null) {
        bool ok = false;
        var aggregator = baseAggregatorPresenter.Concrete();
        string desc = "Insert Table";
        var (viewWindow, viewDialog, viewTable) = ViewImplementationProvider.Instance.CreateDialogWindowView<ITableEditorView>(aggregator.View, title);

        // Ok and Cancel double as both button ids and labels.
        DialogViewGetFooterActionsEventHandler function = () => {
            return new[] { new DialogFooterAction() { id = DIALOG_FOOTER_ACTIONS_OK, label = DIALOG_FOOTER_ACTIONS_OK, actionType = DialogFooterActionType.APPLY, alignment = DialogFooterActionAlignment.BACK, isEnabled = true },
                new DialogFooterAction() { id = DIALOG_FOOTER_ACTIONS_CANCEL, label = DIALOG_FOOTER_ACTIONS_CANCEL, actionType = DialogFooterActionType.Cancel, alignment = DialogFooterActionAlignment.BACK, isEnabled = true } };
        };

        var (ownerPresenter, tableEditorPresenter) = PresenterFactory.Current.CreateDialogEditorWindow<ITableEditorPresenter>(desc, aggregator, viewWindow, (lPresenter) => PresenterFactory.Current.CreateTableEditorPresenter(desc, lPresenter, viewTable, table, aCommandRepeatId));
        // C# lambdas cannot capture ref parameters, so the counts are held in locals that the
        // close handler can update.
        int lRows = rows;
        int lColumns = columns;

        viewDialog.GetFooterActions += function;
        // Any id other than Cancel, including Ok, counts as a confirm.
        viewDialog.FooterActionTriggered += (id) => viewTable.CheckViewReadyToClose(id == DIALOG_FOOTER_ACTIONS_CANCEL);
        viewTable.ViewReadyToClose += (bool cancel) => {
            if (!cancel) {
                ok = true;
                lRows = tableEditorPresenter.Rows;
                lColumns = tableEditorPresenter.Columns;
            }
            ownerPresenter.Close();
        };

        ownerPresenter.DisplayModal();

        // On cancel the caller's rows and columns stay as passed in; for example, 1 and 1
        // confirmed as 3 by 4 become 3 and 4 with true returned.
        if (ok) {
            rows = lRows;
            columns = lColumns;
        }

        return ok;
    }
}
