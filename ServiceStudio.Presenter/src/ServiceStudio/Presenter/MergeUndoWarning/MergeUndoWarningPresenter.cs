/*
 * Forwards the view's impact-understood toggle to listeners of ImpactUnderstoodChecked and holds
 * an identifier.
 */
namespace ServiceStudio.Presenter.MergeUndoWarning;

using System;

using ServiceStudio.View;

/// <summary>
/// Presenter for the merge-undo-warning modal.
/// </summary>
public class MergeUndoWarningPresenter : IMergeUndoWarningPresenter
{
    public MergeUndoWarningPresenter(string id, IMergeUndoWarningView view)
    {
        this.id = id;
        // Subscribed before Load, so toggles raised while the view loads are already forwarded.
        view.ImpactUnderstoodToggled += ImpactUnderstoodToggled;
        view.Load();
    }

    public string Id => id;

    /// <inheritdoc />
    public event Action<bool>? ImpactUnderstoodChecked;

    private void ImpactUnderstoodToggled(bool isChecked) => this.ImpactUnderstoodChecked?.Invoke(isChecked);

    private readonly string id;
}
