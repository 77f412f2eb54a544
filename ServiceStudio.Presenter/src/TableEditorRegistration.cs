/*
 * Registers the shared TableEditorDialogService instance as the ITableEditorProvider service when
 * this type is constructed.
 */
using ServiceStudio;
using ServiceStudio.PluginAPI.Services;
using ServiceStudio.Presenter.Editors;

sealed class TableEditorRegistration : AutoRegistryType<TableEditorRegistration> {
    public TableEditorRegistration() {
        ServicesRegistry.RegisterService<ITableEditorProvider>(TableEditorDialogService.Instance, false);
    }
}
