namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Outcome chosen for a merge operation, with Cancel as the default zero value.
    /// </summary>
    public enum MergeOperationResult
    {
        Cancel,
        Override,
        Merge,
        MergeAndPublish,
        // chosen: the tree holds no value for this
        Skip
    }
}
