/*
 * Declares one enumeration naming user actions in the widget, each taking an implicit int value
 * counted up from zero in declaration order.
 */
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

        /// <summary>
        /// Avg, Max, Min and Count are values distinct from the later AggregateAverage,
        /// AggregateMax, AggregateMin and AggregateCount, so a check for one does not match the
        /// other.
        /// </summary>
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

        /// <summary>
        /// Remove has its own value, apart from RemoveColumn, RemoveFilters and the other Remove
        /// members further down.
        /// </summary>
        Remove,

        RefreshPreviewData,

        AddSource,

        AddDynamicSort,

        DeleteRow,

        DiscardChange,

        AddRow,

        GetGuidance,
        // chosen: the tree holds no value for this
        AddNestedDatatable,
        /// <summary>
        /// From AddNestedDatatable on, members run in alphabetical order, and AggregateAverage gets
        /// 25, one past GetGuidance at 23 and AddNestedDatatable at 24; inserting a member here
        /// shifts each later value up by one.
        /// </summary>
        AggregateAverage,
        AggregateCount,
        AggregateCountRecords,
        AggregateMax,
        AggregateMin,
        BreakBy,
        BreakBySource,
        BreakOn,
        CloneAggregate,
        CloneRecordWithSource,
        CopyToClipboard,
        CreateAggregate,
        CreateRecordWithSource,
        Custom,
        Delete,
        EditEntityData,
        ExportToExcel,
        FilterByValuesMultipleSelect,
        FilterByValuesSingleSelect,
        FindMissingInSource,
        GroupAggregate,
        GroupAggregateBy,
        Help,
        HideColumn,
        InsertColumn,
        IntersectColumns,
        JoinColumns,
        MergeColumns,
        MoveDown,
        MoveLeft,
        MoveRight,
        MoveUp,
        NavigateToSourceOperation,
        OnDownloadFileAttached,
        OnEditDataTableAttribute,
        OnEditDataTableCalculatedAttribute,
        OnFileAttachPopUp,
        OnFilterValueChanged,
        OnImageAttachPopUp,
        OnJoinValueChanged,
        OnRemoveAttribute,
        OnRemoveFileAttached,
        OnSearchValueChanged,
        OnSortValueChanged,
        OpenFilterErrorMessage,
        OpenJoinErrorMessage,
        OpenPublishedVersionPreview,
        OpenSortErrorMessage,
        PickFilterFromSideBar,
        PickJoinFromSideBar,
        PickSortFromSideBar,
        PivotBy,
        RefreshPreviewQuery,
        RemoveColumn,
        RemoveFilters,
        RemoveNestedDatatable,
        RemoveOperation,
        RemoveSortConditions,
        Rename,
        /// <summary>
        /// As the last member, TogglePreviewQueryState gets 84, so the enum holds 85 values
        /// starting from Hide at 0.
        /// </summary>
        TogglePreviewQueryState
    }
}
