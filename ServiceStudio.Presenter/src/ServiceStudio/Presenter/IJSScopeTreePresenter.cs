namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Scope tree shown beside the JavaScript editor.
    /// </summary>
    public interface IJSScopeTreePresenter : IAbstractObjectTreeEditorPresenter
    {
    }
}
