using ServiceStudio.Presenter;

/// <summary>
/// The editor that shows the SQL a query last executed, as the presenter factory hands it out.
/// </summary>
public interface ExecutedSqlPresenter2 : IEditorPresenter
{
}
