/*
 * Table editor module: its view, a table-info change event, and CheckViewReadyToClose, which
 * returns void and has a matching ViewReadyToClose event.
 */
using ServiceStudio.Model;

namespace ServiceStudio.View
{
    public interface ITableEditorViewModule
    {
        ITableEditorView View { get; }

        event TableEditorViewTableInfoChangedEventHandler TableInfoChanged;
        event TableEditorViewViewReadyToCloseEventHandler ViewReadyToClose;

        void CheckViewReadyToClose(bool closingWithSuccess);
    }
}
