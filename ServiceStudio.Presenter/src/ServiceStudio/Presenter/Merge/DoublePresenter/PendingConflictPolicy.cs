namespace ServiceStudio.Presenter.Merge.DoublePresenter
{
    /// <summary>
    /// Defines how a <see cref="IMatchElementsSelectionService"/> should react when a new tree is set after selections have already been made.
    /// </summary>
    public enum PendingConflictPolicy
    {
        /// <summary>Default behaviour. Preserves all <see cref="MergeUnitCheck.PendingConflict"/> states, resetting any <see cref="MergeUnitCheck.PendingConflict"/> state to <see cref="MergeUnitCheck.Undecided"/> on match with same id.</summary>
        ResetToUndecided = 0,
        /// <summary>Preserves the selection (including <see cref="MergeUnitCheck.PendingConflict"/>), even when the left tree is removed (like in Undo)</summary>
        Preserve = 1
    }
}
