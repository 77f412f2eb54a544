namespace ServiceStudio.Presenter;

/// <summary>
/// The side-panel tree of one tab of a module (ESpaceTreePresenter), as the aggregator, the tree controller, the
/// presenter factory and the merge editor hold it.
/// </summary>
public interface IESpaceTreePresenter : IAbstractObjectTreeEditorPresenter, IFrameworkESpaceTreePresenter
{
}
