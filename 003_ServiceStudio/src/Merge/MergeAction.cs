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
        Unknown
    }
}
