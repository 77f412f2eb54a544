/*
 * Declares a tree editor presenter over debugger thread tree elements that answers whether an
 * element is read-only.
 */
using ServiceStudio.View.Debugger;

namespace ServiceStudio.Presenter
{
    public interface IThreadTreePresenter : ITreeEditorPresenter<IThreadTreeElement>
    {
        bool ElementIsReadOnly(IThreadTreeElement obj);
    }
}
