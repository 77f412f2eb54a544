using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.DialogWindows;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Presenter interface of any dialog that has an editor
    /// </summary>
    public interface IDialogEditorWindowPresenter : IDialogPresenter, IPresenterWithEditorWithSelectionPresenter
    {
        /// <summary>
        /// In read-only mode the hosted editor does not allow changes.
        /// </summary>
        bool ReadOnlyMode { get; set; }
        bool IsInEdition(AbstractObject obj, PropertyDescriptor prop);
        /// <summary>
        /// Text selection in the editor, which can be read or set.
        /// </summary>
        TextSelection TextSelection { get; set; }
    }
}
