using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Grid of a debugger variable container's entries.
    /// </summary>
    public interface IVariableContainerDataGridPresenter : IDataGridEditorPresenter<VariableContainerEntry>
    {
    }
}
