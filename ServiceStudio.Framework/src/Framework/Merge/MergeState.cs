namespace ServiceStudio.Framework.Merge
{
    /// <summary>
    /// Flags with no value 1. None is 2, which is different from NotInitialized, 0.
    /// </summary>
    [System.Flags]
    public enum MergeState
    {
        NotInitialized = 0,
        None = 2,
        Conflict = 4,
        Merged = 8,
        MergedWithConflictsToResolve = 16,
        // chosen: the tree holds no value for this
        NonConflicting = 1 << 5,
        NonConflictingChildren = 1 << 6
    }
}
