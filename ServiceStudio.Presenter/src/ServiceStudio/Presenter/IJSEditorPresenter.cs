/*
 * Editor presenter exposing both a selection presenter and a tree presenter over AbstractObject,
 * plus an integer help id.
 */
namespace ServiceStudio.Presenter
{
    public interface IJSEditorPresenter : IEditorPresenter, IPresenterWithEditorWithSelectionPresenter, IPresenterWithTreeEditorPresenter<ServiceStudio.Model.AbstractObject>
    {
        int HelpId { get; }
    }
}
