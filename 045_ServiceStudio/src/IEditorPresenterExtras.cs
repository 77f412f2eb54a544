using ServiceStudio.Commands;
using ServiceStudio.Presenter;

/// <summary>
/// Editors that can hold a merge result until it is applied.
/// </summary>
internal interface IEditorPresenterExtras : IEditorPresenter
{
    bool HasPendingMerge();
    /// <summary>
    /// Call HasPendingMerge first; the result of calling this with nothing pending is left to each
    /// implementation.
    /// </summary>
    void ApplyPendingMerge();
}
