/*
 * Shows the insert-table dialog as a modal step for a table that has exactly one row and one
 * column. It skips the dialog during unit tests and during playback. When the dialog is cancelled,
 * it rolls back the command that shares the editor's repeat id. Every path returns null, so no
 * editor stays open.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.View;

sealed class TableEditorProvider : ObjectEditorPresenterBase<TableEditorProvider, Table> {

    private const string INSERT_TABLE_TITLE = "Insert Table";

    public override EditorType EditorKind => EditorType.StandaloneModal;

    protected override bool CanMerge(Table anObject, PropertyDescriptor aPropertyDescriptor, MergeContext aMergeContext) {
        return aPropertyDescriptor == null && aMergeContext.IsNone();
    }

    protected override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string aTitle, AbstractPresenter aPresenter, MergeContext aMergeContext, Table anObject, PropertyDescriptor aPropertyDescriptor) {
        // A table with any other size, such as 2 by 1, skips the dialog.
        if (anObject.RowCount != 1 || anObject.ColumnCount != 1) {
            return null;
        }

        if (Runtime.Instance.RunningUnitTests) {
            return null;
        }
        if (Runtime.Instance.Playbacker.IsRunning) {
            return null;
        }

        int lRows = anObject.RowCount;
        int lColumns = anObject.ColumnCount;
        var aggregator = aPresenter.Aggregator;
        // The same repeat id goes to the dialog's table presenter and to the rollback, so a cancel
        // undoes the command tied to this editor.
        var aCommandRepeatId = aggregator.GetModalStandaloneEditorCommandRepeatId();
        if (!TableEditorDialogService.Instance.ShowTableDialog(aggregator, INSERT_TABLE_TITLE, ref lRows, ref lColumns, anObject, aCommandRepeatId)) {
            Command.RollbackLastCommand(aggregator, aCommandRepeatId);
            return null;
        }

        return null;
    }
}
