using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// The module tree presenter as the framework sees it: it maps a model object to the tree folder
    /// that shows it, so drops and pastes onto a model folder land in that folder's section.
    /// </summary>
    public interface IFrameworkESpaceTreePresenter : IPresenter, IBasePresenter
    {
        IFolder GetFolderContaining(AbstractObject obj);
    }
}
