/*
 * Declares the contract for a data set editor component. It exposes a View accessor, query-style
 * Get events, and many user-action events covering sources, joins, filters, sorts, attributes and
 * edited data. It also has boolean feature flags and commands that push state to the view. Two
 * submodules hang off it: the smart assistant contract declared next in this document, and a
 * toolbar contract. Most commands take no arguments. The exceptions take flags, keys or state
 * values, and SetEditorContentState has two overloads, one of which takes an override message.
 */
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.View
{
    /// <summary>
    /// Any implementation must supply every member below, including the SmartAssistant and Toolbar
    /// submodules.
    /// </summary>
    public interface IDataSetEditorViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IDataSetEditorView View { get; }

        /// <summary>
        /// The Get-prefixed events are queries for the data set, its preview rows, the allowed
        /// interactions, edit-insert availability and the feedback message. They sit beside
        /// commands such as RefreshPreviewData and RefreshAllowedInteractions.
        /// </summary>
        event DataSetEditorViewGetDataSetInfoEventHandler GetDataSetInfo;
        event DataSetEditorViewGetPreviewDataEventHandler GetPreviewData;
        event DataSetEditorViewGetAllowedInteractionsEventHandler GetAllowedInteractions;
        event DataSetEditorViewGetIsEditDataInsertAvailableEventHandler GetIsEditDataInsertAvailable;
        /// <summary>
        /// ViewMounted is separate from the query events and from the Refresh command.
        /// </summary>
        event DataSetEditorViewViewMountedEventHandler ViewMounted;
        event DataSetEditorViewGetFeedbackMessageEventHandler GetFeedbackMessage;

        /// <summary>
        /// Filters, joins and sorts each have add, delete and reorder events. Sources have add and
        /// delete events, plus RenameDataSource and GotoSource. Filters additionally have
        /// AddGroupFilter and EditFilter, and sorts have dynamic add and edit variants.
        /// </summary>
        event DataSetEditorViewAddDynamicSortEventHandler AddDynamicSort;
        event DataSetEditorViewAddFilterEventHandler AddFilter;
        event DataSetEditorViewAddFormulaButtonClickedEventHandler AddFormulaButtonClicked;
        event DataSetEditorViewAddGroupFilterEventHandler AddGroupFilter;
        event DataSetEditorViewAddJoinEventHandler AddJoin;
        event DataSetEditorViewAddSortEventHandler AddSort;
        event DataSetEditorViewAddSourceEventHandler AddSource;
        event DataSetEditorViewAttributeHeaderDoubleClickedEventHandler AttributeHeaderDoubleClicked;
        /// <summary>
        /// Attribute names have a double-click event and a commit event, separate from the header
        /// and value double-click events.
        /// </summary>
        event DataSetEditorViewAttributeNameCommittedEventHandler AttributeNameCommitted;
        event DataSetEditorViewAttributeNameDoubleClickedEventHandler AttributeNameDoubleClicked;
        event DataSetEditorViewAttributeValueDoubleClickedEventHandler AttributeValueDoubleClicked;
        event DataSetEditorViewDataSetNameClickedEventHandler DataSetNameClicked;
        event DataSetEditorViewDataSetNameCommittedEventHandler DataSetNameCommitted;
        event DataSetEditorViewDeleteFilterEventHandler DeleteFilter;
        event DataSetEditorViewDeleteJoinEventHandler DeleteJoin;
        event DataSetEditorViewDeleteSortEventHandler DeleteSort;
        event DataSetEditorViewDeleteSourceEventHandler DeleteSource;
        /// <summary>
        /// DoLogin is declared among the user-action events, with no related command in this
        /// contract.
        /// </summary>
        event DataSetEditorViewDoLoginEventHandler DoLogin;
        event DataSetEditorViewEditDynamicSortEventHandler EditDynamicSort;
        event DataSetEditorViewEditFilterEventHandler EditFilter;
        event DataSetEditorViewEditJoinConditionEventHandler EditJoinCondition;
        /// <summary>
        /// ForceRefreshPreviewData is an event, while RefreshPreviewData below is a command that
        /// takes a partial-preview flag.
        /// </summary>
        event DataSetEditorViewForceRefreshPreviewDataEventHandler ForceRefreshPreviewData;
        event DataSetEditorViewGotoSourceEventHandler GotoSource;
        event DataSetEditorViewHiddenAttributesButtonClickedEventHandler HiddenAttributesButtonClicked;
        /// <summary>
        /// InteractionPerformed and SimpleInteractionPerformed are two distinct events; their
        /// handler types decide what each one carries.
        /// </summary>
        event DataSetEditorViewInteractionPerformedEventHandler InteractionPerformed;
        event DataSetEditorViewNewAttributeButtonClickedEventHandler NewAttributeButtonClicked;
        event DataSetEditorViewOnDataLeftClickTelemetryEventHandler OnDataLeftClickTelemetry;
        event DataSetEditorViewOnInterfaceRefreshedEventHandler OnInterfaceRefreshed;
        event DataSetEditorViewOpenPreferencesDialogEventHandler OpenPreferencesDialog;
        event DataSetEditorViewRenameDataSourceEventHandler RenameDataSource;
        event DataSetEditorViewReorderFilterEventHandler ReorderFilter;
        event DataSetEditorViewReorderJoinEventHandler ReorderJoin;
        event DataSetEditorViewReorderSortEventHandler ReorderSort;
        event DataSetEditorViewSelectedEditorChangedEventHandler SelectedEditorChanged;
        event DataSetEditorViewSetJoinKindEventHandler SetJoinKind;
        event DataSetEditorViewSetJoinSourceEventHandler SetJoinSource;
        event DataSetEditorViewSetSortDirectionEventHandler SetSortDirection;
        event DataSetEditorViewSetTestValueEventHandler SetTestValue;
        event DataSetEditorViewSimpleInteractionPerformedEventHandler SimpleInteractionPerformed;
        event DataSetEditorViewTrailingHiddenAttributesButtonClickedEventHandler TrailingHiddenAttributesButtonClicked;
        /// <summary>
        /// Apply and discard are separate click events. The apply button's waiting state is set
        /// through RefreshApplyChangesButtonLoader.
        /// </summary>
        event DataSetEditorViewApplyChangesClickedEventHandler ApplyChangesClicked;
        event DataSetEditorViewDiscardChangesClickedEventHandler DiscardChangesClicked;
        event DataSetEditorViewCloseButtonClickedEventHandler CloseButtonClicked;
        event DataSetEditorViewHelpButtonClickedEventHandler HelpButtonClicked;
        /// <summary>
        /// These four events cover editing data rows: adding a row, changing a cell, loading more
        /// rows and opening the binary upload dialog.
        /// </summary>
        event DataSetEditorViewAddRowClickedEventHandler AddRowClicked;
        event DataSetEditorViewCellValueChangedEventHandler CellValueChanged;
        event DataSetEditorViewLoadMoreClickedEventHandler LoadMoreClicked;
        event DataSetEditorViewOpenBinaryDataUploadDialogEventHandler OpenBinaryDataUploadDialog;
        event DataSetEditorViewClearFeedbackMessageEventHandler ClearFeedbackMessage;
        event DataSetEditorViewForeignKeyValueClickedEventHandler ForeignKeyValueClicked;
        event DataSetEditorViewOpenReportErrorsInTextEditorEventHandler OpenReportErrorsInTextEditor;
        event DataSetEditorViewSubmitFeedbackLinkClickedEventHandler SubmitFeedbackLinkClicked;
        /// <summary>
        /// The popover has dismiss and link-click events, and it is opened by
        /// ShowSmartAssistantHelpPopover below.
        /// </summary>
        event DataSetEditorViewSmartAssistantHelpPopoverDismissedEventHandler SmartAssistantHelpPopoverDismissed;
        event DataSetEditorViewSmartAssistantHelpPopoverLinkClickedEventHandler SmartAssistantHelpPopoverLinkClicked;

        bool IsNewSelectionBehaviorEnabled { get; set; }
        /// <summary>
        /// Edit availability can be set two ways: through this property or through
        /// SetIsEditDataAvailableForEntity. A separate GetIsEditDataInsertAvailable query covers
        /// inserts.
        /// </summary>
        bool IsEditDataInitiallyAvailableForEntity { get; set; }
        bool IsGlobalScrollEnabled { get; set; }
        bool IsViewEntityData { get; set; }
        bool IsAttributesVisibilityFeatureEnabled { get; set; }
        bool IsSmartAssistantAvailable { get; set; }
        bool IsDockedTypeEditor { get; set; }

        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        void RefreshApplyChangesButtonLoader(bool isWaiting);
        /// <summary>
        /// Refresh takes no arguments, while the narrower refreshes below either take a flag or
        /// none.
        /// </summary>
        void Refresh();
        /// <summary>
        /// The single flag tells the implementation whether the preview data is partial.
        /// </summary>
        void RefreshPreviewData(bool isPartialPreviewData);
        void RefreshAllowedInteractions();
        void RefreshSelection();
        /// <summary>
        /// Start and stop are separate commands; DataSetNameCommitted and DataSetNameClicked are
        /// the related events.
        /// </summary>
        void StartEditingSelectionName();
        void StopEditingSelectionName();
        /// <summary>
        /// Start and finish of fetching preview data are two commands rather than one command with
        /// a flag.
        /// </summary>
        void StartedGettingPreviewData();
        void FinishedGettingPreviewData();
        void SetPreviewPausedByPublish(bool paused);
        void SetIsEditDataAvailableForEntity(bool isAvailable);
        /// <summary>
        /// The sub-editor is chosen by a string code, and SelectedEditorChanged is the matching
        /// event.
        /// </summary>
        void SetSelectedSubEditor(string subEditorCode);
        /// <summary>
        /// The row and attribute are identified by string keys, not by indexes.
        /// </summary>
        void StartCellEdition(string rowKey, string attributeKey);
        /// <summary>
        /// ResetEditorContentState takes nothing, while SetEditorContentState takes a state and, in
        /// the second overload, also an override message.
        /// </summary>
        void ResetEditorContentState();
        void SetEditorContentState(EditorContentState editorContentState);
        void SetEditorContentState(EditorContentState editorContentState, EditorContentStateMessage overrideMessage);
        /// <summary>
        /// The trigger source is passed through.
        /// </summary>
        void ShowSmartAssistantHelpPopover(SmartAssistantInteractionSource triggerSource);
        
        /*—————————————————————————————————————————————————————————————————————————*/
        /* SUBMODULES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IDataSetSmartAssistantViewModule SmartAssistant { get; }
        /// <summary>
        /// The toolbar submodule is typed the same as the one on the debugger pane.
        /// </summary>
        IToolbarViewModule Toolbar { get; }
    }
}
