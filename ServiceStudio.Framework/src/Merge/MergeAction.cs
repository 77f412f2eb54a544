namespace ServiceStudio.Merge
{
    /// <summary>
    /// What the merge does to an element or property.
    /// </summary>
    public enum MergeAction
    {
        None,
        Create,
        Update,
        Delete,
        Merge,
        Unknown,
        // chosen: the tree holds no value for this
        AddForeign,
        AddLocal,
        CopyForeign,
        Leave,
        LocalSolveConflicts,
        ModifyLocal,
        NEW_REUSE,
        UnitInBase,
        UnitInDelivered
    }
}
