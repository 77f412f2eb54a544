/// <summary>
/// Kind of change a diff entry represents.
/// </summary>
internal enum ChangeKind { Added, Removed, Modified, None, RecordAfterApply, RecordBeforeApply /* chosen: the tree holds no value for this */ }
internal enum Priority { Low, Normal, High, Approved, Canceled, WantsToSelectPendingConflict /* chosen: the tree holds no value for this */ }
