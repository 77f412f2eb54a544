/*
 * Query editor presenter with selection and tree editing over AbstractObject that also exposes a
 * help id and can test the current query.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.QueryEditors
{
    public interface IAdvancedQueryEditorPresenter : IEditorPresenter, IPresenter, IBasePresenter, IPresenterWithEditorWithSelectionPresenter, IPresenterWithTreeEditorPresenter<AbstractObject>, IPresenterWithTreeEditorPresenter
    {
        int HelpId { get; }

        void TestCurrentQuery();
    }
}
