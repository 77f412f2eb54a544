/*
 * Exposes an AbstractEditorWithSelectionPresenter through a read-only property.
 */
namespace ServiceStudio.Presenter
{
    public interface IPresenterWithEditorWithSelectionPresenter
    {
        AbstractEditorWithSelectionPresenter SelectionPresenter { get; }
    }
}
