using ServiceStudio.Commands;
using ServiceStudio.Presenter;

/// <summary>
/// Editors that can hold a merge result until it is applied.
/// </summary>
internal interface IEditorPresenterExtras : IEditorPresenter
{
    bool HasPendingMerge();
    /// <summary>
    /// Clears the value the editor edits.
    /// </summary>
    void Clear();
}
