/*
 * Gives a query editor presenter access to its query tree presenter.
 */
namespace ServiceStudio.Presenter.QueryEditors
{
    public interface IQueryEditorPresenterMixin
    {
        IQueryTreePresenter QueryTreePresenter { get; }
    }
}
