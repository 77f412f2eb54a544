/// <summary>
/// Kind of change a diff entry represents.
/// </summary>
internal enum ChangeKind { Added, Removed, Modified, }
internal enum Priority { Low, Normal, High }
