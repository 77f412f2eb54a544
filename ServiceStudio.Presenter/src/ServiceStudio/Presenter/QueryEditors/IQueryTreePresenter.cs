namespace ServiceStudio.Presenter.QueryEditors
{
    /// <summary>
    /// Tree of a query's sources and variables in the query editors.
    /// </summary>
    public interface IQueryTreePresenter : IAbstractObjectTreeEditorPresenter
    {
    }
}
