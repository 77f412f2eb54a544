using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using ServiceStudio.Properties;

namespace ServiceStudio.View
{
    // Enums
    public enum DSDataSourceKind
    {
        /// <summary>
        /// The values are implicit and take their meaning from their order.
        /// </summary>
        Entity,
        Structure,
        // chosen: the tree holds no value for this
        Query
    }

    /// <summary>
    /// Ordered from most to least severe, with Ok last.
    /// </summary>
    public enum DSPreviewMessageType
    {
        Error,
        Warning,
        Info,
        Ok,
        // chosen: the tree holds no value for this
        None
    }

    /// <summary>
    /// Tells a calculated attribute apart from one taken from the source or aggregated.
    /// </summary>
    public enum DSAttributeKind
    {
        Calculated,
        FromSource,
        Aggregated,
        // chosen: the tree holds no value for this
        SimpleAttribute
    }

    /// <summary>
    /// Interaction kinds are sent through the interaction-performed handlers; inserting a member
    /// changes the values of all later members.
    /// </summary>
    public enum DSInteractionKind
    {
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
        GetGuidance,
        // chosen: the tree holds no value for this
        AddAverage,
        AddCalculatedAttribute,
        AddCount,
        AddFilter,
        AddFilterGroupInBetween,
        AddGroupBy,
        AddInvertedFilter,
        AddJoinSubPropertyInBetween,
        AddMax,
        AddMin,
        AddNestedDatatable,
        AddSum,
        BreakBy,
        BreakBySource,
        BreakOn,
        ChangeType,
        ConvertToDate,
        CopyToClipboard,
        DescriptionCommand,
        EditEntityData,
        ExportToExcel,
        FindMissingInSource,
        GetHelp,
        GroupAggregate,
        GroupAggregateBy,
        GroupByAttributes,
        HideAttributes,
        HideColumn,
        InsertColumn,
        IntersectColumns,
        JoinColumns,
        MergeColumns,
        MoveAttribute,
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
        OpenCalculatedAttribute,
        OpenEditor,
        OpenFilterErrorMessage,
        OpenJoinErrorMessage,
        OpenPublishedVersionPreview,
        OpenSortErrorMessage,
        PickFilterFromSideBar,
        PickJoinFromSideBar,
        PickSortFromSideBar,
        RefreshPreview,
        RefreshPreviewQuery,
        RemoveColumn,
        RemoveFilters,
        RemoveNestedDatatable,
        RemoveOperation,
        RemoveSortConditions,
        Rename,
        RenameAttribute,
        ShowAttributes,
        StaticRecord,
        TogglePreviewQueryState,
        UseInComparison,
        UseInGroupBy,
        UseInKey
    }

    /// <summary>
    /// Outer stands for the full outer join.
    /// </summary>
    public enum DSJoinKind
    {
        Inner,
        Left,
        Right,
        Outer,
        // chosen: the tree holds no value for this
        CrossJoin,
        FullOuterJoin,
        LeftOuterJoin,
        RightOuterJoin
    }

    /// <summary>
    /// Attribute sorts on a fixed attribute; Dynamic takes the sort at run time.
    /// </summary>
    public enum DSSortKind
    {
        Attribute,
        Dynamic,
        // chosen: the tree holds no value for this
        Static
    }

    /// <summary>
    /// Binary and ForeignKey cells have their own click events below.
    /// </summary>
    public enum DSCellType
    {
        Default,
        Binary,
        ForeignKey,
        Boolean,
        // chosen: the tree holds no value for this
        DateTime,
        DropDown,
        EntityIdentifier,
        Text,
        ValueFilter
    }

    /// <summary>
    /// None means the sort key gives no ordering.
    /// </summary>
    public enum DSSortDirection
    {
        None,
        Ascending,
        Descending,
        // chosen: the tree holds no value for this
        Asc
    }

    /// <summary>
    /// Tracks each row's uncommitted edits until changes are applied or discarded.
    /// </summary>
    public enum DSRowPendingChangeState
    {
        Unchanged,
        New,
        Updated,
        Deleted,
        // chosen: the tree holds no value for this
        Inserted,
        Modified,
        NoPendingChanges,
        Untouched
    }

    /// <summary>
    /// Event raised when the user clicks a "Add new Attribute..." button
    /// </summary>
    /// <param name="tableKey">Table into which the attribute should be placed</param>
    public delegate void DataSetEditorViewNewAttributeButtonClickedEventHandler(string tableKey);

    /// <summary>
    /// Event raised when the user clicks the "Apply Changes" button
    /// </summary>
    public delegate void DataSetEditorViewApplyChangesClickedEventHandler();

    /// <summary>
    /// Event raised when the user clicks the "+ Add Row" button
    /// </summary>
    public delegate void DataSetEditorViewAddRowClickedEventHandler();

    /// <summary>
    /// Event raised when the user clics the "Discard Changes" button
    /// </summary>
    public delegate void DataSetEditorViewDiscardChangesClickedEventHandler();

    /// <summary>
    /// Event raised when the user clicks the "help" icon
    /// </summary>
    public delegate void DataSetEditorViewHelpButtonClickedEventHandler();

    /// <summary>
    /// Event raised when the user clicks the "feedback" link
    /// </summary>
    public delegate void DataSetEditorViewSubmitFeedbackLinkClickedEventHandler();

    /// <summary>
    /// Event raised when the user clicks the "login" link
    /// </summary>
    public delegate void DataSetEditorViewDoLoginEventHandler();

    /// <summary>
    /// Event raised when the user clicks the "report errors in BridaNia" link
    /// </summary>
    public delegate void DataSetEditorViewOpenReportErrorsInTextEditorEventHandler();

    /// <summary>
    /// Event raised when the feedback message is cleared
    /// </summary>
    public delegate void DataSetEditorViewClearFeedbackMessageEventHandler();

    /// <summary>
    /// Event raised when the user triggers the dataset interactions
    /// </summary>
    /// <param name="datasetKey">Dataset key for this interaction</param>
    /// <param name="interactionType">Interaction kind</param>
    /// <param name="selectionKeys">List of selected keys</param>
    /// <param name="argument">Interaction argument</param>
    public delegate void DataSetEditorViewInteractionPerformedEventHandler(string datasetKey, DSInteractionKind interactionType, string[] selectionKeys, string argument);

    /// <summary>
    /// Event raised when the user triggers a dataset interaction without a selection
    /// </summary>
    /// <param name="datasetKey">Dataset key for this interaction</param>
    /// <param name="interactionType">Interaction kind</param>
    /// <param name="argument">Interaction argument</param>
    public delegate void DataSetEditorViewSimpleInteractionPerformedEventHandler(string datasetKey, DSInteractionKind interactionType, string argument);

    /// <summary>
    /// Event raised when the user clicks a Table's "Show/Hide Hidden Attributes" buttons
    /// </summary>
    /// <param name="pivotAttributeKey">Pivot attribute key</param>
    public delegate void DataSetEditorViewHiddenAttributesButtonClickedEventHandler(string pivotAttributeKey);

    /// <summary>
    /// Event raised when the user clicks a Table's "+ x Hidden Attributes" buttons
    /// </summary>
    /// <param name="tableKey">Table key</param>
    public delegate void DataSetEditorViewTrailingHiddenAttributesButtonClickedEventHandler(string tableKey);

    /// <summary>
    /// Event raised when the user clicks the "Load more" button
    /// </summary>
    /// <param name="attributeKey">Attribute key</param>
    public delegate void DataSetEditorViewLoadMoreClickedEventHandler(string attributeKey);

    /// <summary>
    /// Event raised when the user clicks the Dataset Name
    /// </summary>
    public delegate void DataSetEditorViewDataSetNameClickedEventHandler();

    /// <summary>
    /// Event raised when the user clicks the refresh button
    /// </summary>
    public delegate void DataSetEditorViewForceRefreshPreviewDataEventHandler();

    /// <summary>
    /// Event raised when a name commited
    /// </summary>
    public delegate void DataSetEditorViewAttributeNameCommittedEventHandler(string attributeKey, string newName);

    /// <summary>
    /// Event raised when the user double clicks the name of an attribute
    /// </summary>
    public delegate void DataSetEditorViewAttributeNameDoubleClickedEventHandler(string attributeKey);

    /// <summary>
    /// Event raised when the user double clicks on the Attibute header in the table
    /// </summary>
    /// <param name="attributeKey">Attribute that was clicked</param>
    public delegate void DataSetEditorViewAttributeHeaderDoubleClickedEventHandler(string attributeKey);

    /// <summary>
    /// Event raised when the user double clicks on an Attribut value in the table
    /// </summary>
    /// <param name="attributeKey">Attribute that was clicked</param>
    public delegate void DataSetEditorViewAttributeValueDoubleClickedEventHandler(string attributeKey);

    /// <summary>
    /// Event raised when the user adds a new Source (when an attribute is run after)
    /// </summary>
    public delegate void DataSetEditorViewAddSourceEventHandler();

    /// <summary>
    /// Event raised when the user adds a new Formula (when an attribute is run after)
    /// </summary>
    /// <param name="attributeKey">Attribute to edit</param>
    public delegate void DataSetEditorViewAddFormulaButtonClickedEventHandler(string attributeKey);

    /// <summary>
    /// Event raised when the user adds a new filter (when an attribute is run after)
    /// </summary>
    public delegate void DataSetEditorViewAddFilterEventHandler();

    /// <summary>
    /// Event raised when the user adds a new group filter (when an attribute is run after)
    /// </summary>
    public delegate void DataSetEditorViewAddGroupFilterEventHandler();

    /// <summary>
    /// Event raised when the user clicks the add Dynamic sort button (when an attribute is run after)
    /// </summary>
    public delegate void DataSetEditorViewAddDynamicSortEventHandler();

    /// <summary>
    /// Event raised when the user adds a new Join
    /// </summary>
    public delegate void DataSetEditorViewAddJoinEventHandler();

    /// <summary>
    /// Event raised when the user adds a new sort
    /// </summary>
    public delegate void DataSetEditorViewAddSortEventHandler();

    /// <summary>
    /// Event raised when the user deletes the specified source (when an attribute is run after)
    /// </summary>
    /// <param name="sourceKey">Attribute source to delete</param>
    public delegate void DataSetEditorViewDeleteSourceEventHandler(string sourceKey);

    /// <summary>
    /// Event raised when the user deletes the specified Filter (when an attribute is run after)
    /// </summary>
    /// <param name="filterKey">Filter to delete</param>
    public delegate void DataSetEditorViewDeleteFilterEventHandler(string filterKey);

    /// <summary>
    /// Event raised when the user deletes the specified Join
    /// </summary>
    /// <param name="joinKey">Join to delete</param>
    public delegate void DataSetEditorViewDeleteJoinEventHandler(string joinKey);

    /// <summary>
    /// Event raised when the user deletes the specified Sort
    /// </summary>
    /// <param name="sortKey">Sort to delete</param>
    public delegate void DataSetEditorViewDeleteSortEventHandler(string sortKey);

    /// <summary>
    /// Event raised when the user moves the specified Filter to a new position
    /// </summary>
    /// <param name="filterKey">Filter to move</param>
    /// <param name="newPos">New position</param>
    public delegate void DataSetEditorViewReorderFilterEventHandler(string filterKey, double newPos);

    /// <summary>
    /// Event raised when the user moves the specified Join to a new position
    /// </summary>
    /// <param name="joinKey">Join to move</param>
    /// <param name="newPos">New position</param>
    public delegate void DataSetEditorViewReorderJoinEventHandler(string joinKey, double newPos);

    /// <summary>
    /// Event raised when the user moves the specified Sort to a new position
    /// </summary>
    /// <param name="sortKey">Sort to move</param>
    /// <param name="newPos">New position</param>
    public delegate void DataSetEditorViewReorderSortEventHandler(string sortKey, double newPos);

    /// <summary>
    /// Event raised when the user clicks on the edit Filter icon (when an attribute is run after)
    /// </summary>
    /// <param name="filterKey">Filter to edit</param>
    public delegate void DataSetEditorViewEditFilterEventHandler(string filterKey);

    /// <summary>
    /// Event raised when the user clicks on the edit Dynamic sort icon (when an attribute is run after)
    /// </summary>
    /// <param name="sortKey">Dynamic sort to edit</param>
    public delegate void DataSetEditorViewEditDynamicSortEventHandler(string sortKey);

    /// <summary>
    /// Event raised when the user clicks on the edit icon on a Join
    /// </summary>
    /// <param name="joinKey">Join to edit</param>
    public delegate void DataSetEditorViewEditJoinConditionEventHandler(string joinKey);

    /// <summary>
    /// Event raised when the user wants to change the join kind
    /// </summary>
    /// <param name="joinKey">Join to edit</param>
    /// <param name="newKind">New kind</param>
    public delegate void DataSetEditorViewSetJoinKindEventHandler(string joinKey, DSJoinKind newKind);

    /// <summary>
    /// Event raised when the user wants to change the source of a certain side of a join
    /// </summary>
    /// <param name="joinKey">Join to edit</param>
    /// <param name="leftKey">Left source key</param>
    /// <param name="rightKey">Right source key</param>
    public delegate void DataSetEditorViewSetJoinSourceEventHandler(string joinKey, string leftKey, string rightKey);

    /// <summary>
    /// Event raised when the user changes the sorting direction (asc, desc, none) of a certain sort key
    /// </summary>
    /// <param name="sortKey"></param>
    /// <param name="sortKind"></param>
    public delegate void DataSetEditorViewSetSortDirectionEventHandler(string sortKey, DSSortDirection sortKind);

    /// <summary>
    /// Event raised when the user clicks the select datasource button
    /// </summary>
    /// <param name="dsourceKey">The datasource to select</param>
    public delegate void DataSetEditorViewGotoSourceEventHandler(string dsourceKey);

    /// <summary>
    /// Event raised when a Preview data parameter value changed
    /// </summary>
    /// <param name="parameterKey">Parameter key</param>
    /// <param name="newValue">Parameter new value</param>
    public delegate void DataSetEditorViewSetTestValueEventHandler(string parameterKey, string newValue);

    /// <summary>
    /// Event raised when the cell has changed with new value
    /// </summary>
    /// <param name="rowKey">Row key</param>
    /// <param name="attributeKey">Attribute key</param>
    /// <param name="newValue">Cell value</param>
    public delegate void DataSetEditorViewCellValueChangedEventHandler(string rowKey, string attributeKey, string initialValue, string newValue);

    /// <summary>
    /// Event raised when the user clicks on the Binary data value
    /// </summary>
    /// <param name="rowKey">Row key</param>
    /// <param name="attributeKey">Attribute key</param>
    /// <param name="initialValue">Current Cell value</param>
    public delegate void DataSetEditorViewOpenBinaryDataUploadDialogEventHandler(string rowKey, string attributeKey, string initialValue);

    /// <summary>
    /// Event raised when the user clicks on the Preferences button
    /// </summary>
    public delegate void DataSetEditorViewOpenPreferencesDialogEventHandler();

    /// <summary>
    /// Event raised when the user changes the tab on the bottom panel
    /// </summary>
    /// <param name="editorName">Tab key</param>
    public delegate void DataSetEditorViewSelectedEditorChangedEventHandler(string editorName);

    /// <summary>
    /// Event raised when the user clicks on a foreing key reference
    /// </summary>
    /// <param name="attributeKey">Attribute key</param>
    public delegate void DataSetEditorViewForeignKeyValueClickedEventHandler(string attributeKey);

    /// <summary>
    /// Event raised when the user closes the dataset tab
    /// </summary>
    public delegate void DataSetEditorViewCloseButtonClickedEventHandler();

    /// <summary>
    /// Event raised when the user renames the datasource title
    /// </summary>
    /// <param name="dsourceKey">Datasource to rename</param>
    /// <param name="newName">New datasource name</param>
    public delegate void DataSetEditorViewRenameDataSourceEventHandler(string dsourceKey, string newName);

    /// <summary>
    /// Raised with the committed dataset name.
    /// </summary>
    public delegate void DataSetEditorViewDataSetNameCommittedEventHandler(string newName);
    // Delegate so the DataSetEditorView can request data
    public delegate FeedbackMessage DataSetEditorViewGetFeedbackMessageEventHandler();
    /// <summary>
    /// Supplies the rows for the preview grid.
    /// </summary>
    public delegate DSPreviewData DataSetEditorViewGetPreviewDataEventHandler();
    /// <summary>
    /// Tells the view whether inserting rows is offered.
    /// </summary>
    public delegate bool DataSetEditorViewGetIsEditDataInsertAvailableEventHandler();
    /// <summary>
    /// Supplies the dataset definition that the editor shows.
    /// </summary>
    public delegate DSDataset DataSetEditorViewGetDataSetInfoEventHandler();
    /// <summary>
    /// Supplies the interactions, in groups, that the view may offer.
    /// </summary>
    public delegate DSAllowedInteractionGroup[] DataSetEditorViewGetAllowedInteractionsEventHandler();

    /// <summary>
    /// Event raised when the user clicks the "Dismiss" help popover action
    /// </summary>
    public delegate void DataSetEditorViewSmartAssistantHelpPopoverDismissedEventHandler();

    /// <summary>
    /// Event raised when the user clicks a link of the Smart Assistant help popover
    /// </summary>
    /// <param name="triggerSource">Interaction source</param>
    public delegate void DataSetEditorViewSmartAssistantHelpPopoverLinkClickedEventHandler(SmartAssistantInteractionSource triggerSource);

    /// <summary>
    /// Event raised when the view is created and loaded
    /// </summary>
    public delegate void DataSetEditorViewViewMountedEventHandler();

    // This method should be called whenever the interface is refreshed (and only then)
    public delegate void DataSetEditorViewOnInterfaceRefreshedEventHandler();

    /// <summary>
    /// Event raised when the user triggers the left click interaction for the first time
    /// </summary>
    public delegate void DataSetEditorViewOnDataLeftClickTelemetryEventHandler();
}
