using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// List of an entity's indexes in the entity editor.
    /// </summary>
    public interface IIndexesListPresenter : IListPresenter<AbstractEntityIndex>
    {
    }
}
