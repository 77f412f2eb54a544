namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the types of interactions that users can perform within the Log Analytics Widget.
    /// </summary>
    public enum InteractionKind
    {
        /// <summary>
        /// Each member names one user action in the widget, so new actions need a new member rather
        /// than reuse.
        /// </summary>
        Hide,

        HideOthers,

        GroupBy,

        GroupByYear,

        Sum,

        Avg,

        Max,

        Min,

        Count,

        AddNewAttribute,

        EditFormula,

        Filter,

        GroupFilter,

        ByValueFilter,

        SortAscending,

        SortDescending,

        Remove,

        RefreshPreviewData,

        AddSource,

        AddDynamicSort,

        DeleteRow,

        DiscardChange,

        AddRow,

        GetGuidance
    }
}
