namespace ServiceStudio.Merge
{
    /// <summary>
    /// Merge Algorithm's Steps
    /// Exported tags #BeginMergeStep and #EndMergeStep
    /// This enum is meant to indicate which step the Merge Algorithm is executing. The order of the tags should
    /// match the enum values and are only there for display purposes
    /// Important: Keep the order in the Merge Algorithm
    /// #BeginMergeStep MatchChildren
    /// </summary>
    /// <remarks>
    /// You can add to this enum as many types as you want - for instance if you want to meter another process
    /// as a step - however, to make things cleaner, you should indicate where you entered a '#BeginMergeStep' tag
    /// and where you exited it in the enum and where it is used
    /// </remarks>
    internal enum MergeStep
    {
        /// <summary>
        /// Zero marks that no merge is running; the steps after it follow the order the algorithm
        /// runs them.
        /// </summary>
        NotMerging = 0,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        MatchChildren,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        MatchChildrenOfForcedMatch,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        CheckLinks,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        RemoveObjectsFromScope,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        CreateObjects,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        MergeProperties,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        DeleteObjects,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        AcknowledgeNewTopLevelReferenceElements,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        AcknowledgeNewChildren,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        AcknowledgeDeletedChildren,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        CallEventsForMergedProperties,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        MergeSynthesizedProperties,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        BeforeRefreshState,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        RefreshState,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        RefreshDataSetType,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        MergeWarnings,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        ResetMatches,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        MergeMergeableProperties,

        /// <summary>
        /// #BeginMergeStep
        /// </summary>
        RaiseMergedObjectEvent
    }
}
