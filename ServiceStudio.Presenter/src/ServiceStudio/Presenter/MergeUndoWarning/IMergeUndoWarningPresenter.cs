/*
 * Exposes one event whose bool reports the impact-understood check state.
 */
using System;

namespace ServiceStudio.Presenter.MergeUndoWarning
{
    public interface IMergeUndoWarningPresenter
    {
        event Action<bool> ImpactUnderstoodChecked;
    }
}
