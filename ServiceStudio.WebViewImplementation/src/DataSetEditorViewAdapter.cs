/*
 * Presents a component as an IDataSetEditorView by forwarding each event, property and method
 * declared here to the Component member it inherits from ViewAdapter. The adapter keeps no state
 * of its own. Handlers are stored on the Component, property values are read and written on it,
 * and the two sub-module properties are fetched from it on every read. Calls and setters made on
 * the adapter go into the Component, and subscribers hear back through whatever the Component
 * raises. The constructors only pass their arguments to the base class, so how Component is
 * obtained is decided there.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// Being internal, the adapter is visible only inside this assembly. Outside this class it is
/// reached through IDataSetEditorView, or through IWebView, whose ViewName member it implements
/// explicitly at the end. Apart from the View property, every member is a one-line pass-through, so
/// changing behaviour almost always means changing the Component rather than this class.
/// </summary>
internal class DataSetEditorViewAdapter : ViewAdapter<IDataSetEditorViewModuleReact>, IDataSetEditorView
{
    /// <summary>
    /// Returns the adapter itself typed as the interface, so a caller gets the forwarding surface
    /// and not the underlying Component. No new object is created, and every read yields the same
    /// reference.
    /// </summary>
    public IDataSetEditorView View
        => this;

    /* Events */
    public event DataSetEditorViewGetDataSetInfoEventHandler GetDataSetInfo
    {
        // Custom add and remove accessors mean the adapter has no delegate field. A handler passed
        // here is attached directly to the Component's event, so when the Component raises
        // GetDataSetInfo the handler runs as if it had subscribed to the Component itself. Every
        // event below follows this same pattern.
        add => Component.GetDataSetInfo += value;
        // Removal is forwarded unchanged, so it has to be given the same delegate that was added.
        // A handler attached directly on the Component can also be detached here, and the reverse,
        // because both paths reach the Component's own event.
        remove => Component.GetDataSetInfo -= value;
    }
    /// <summary>
    /// Each accessor dereferences Component at the moment of subscription. If Component were still
    /// null when a handler is added or removed, the call would throw a NullReferenceException here,
    /// so subscriptions belong after construction has finished.
    /// </summary>
    public event DataSetEditorViewGetPreviewDataEventHandler GetPreviewData
    {
        add => Component.GetPreviewData += value;
        remove => Component.GetPreviewData -= value;
    }
    public event DataSetEditorViewGetAllowedInteractionsEventHandler GetAllowedInteractions
    {
        add => Component.GetAllowedInteractions += value;
        remove => Component.GetAllowedInteractions -= value;
    }
    public event DataSetEditorViewGetIsEditDataInsertAvailableEventHandler GetIsEditDataInsertAvailable
    {
        add => Component.GetIsEditDataInsertAvailable += value;
        remove => Component.GetIsEditDataInsertAvailable -= value;
    }
    /// <summary>
    /// The adapter itself buffers and replays nothing. Whether a handler attached late hears about
    /// a mount that already happened depends only on the Component.
    /// </summary>
    public event DataSetEditorViewViewMountedEventHandler ViewMounted
    {
        add => Component.ViewMounted += value;
        remove => Component.ViewMounted -= value;
    }
    public event DataSetEditorViewGetFeedbackMessageEventHandler GetFeedbackMessage
    {
        add => Component.GetFeedbackMessage += value;
        remove => Component.GetFeedbackMessage -= value;
    }
    public event DataSetEditorViewAddDynamicSortEventHandler AddDynamicSort
    {
        add => Component.AddDynamicSort += value;
        remove => Component.AddDynamicSort -= value;
    }
    public event DataSetEditorViewAddFilterEventHandler AddFilter
    {
        add => Component.AddFilter += value;
        remove => Component.AddFilter -= value;
    }
    public event DataSetEditorViewAddFormulaButtonClickedEventHandler AddFormulaButtonClicked
    {
        add => Component.AddFormulaButtonClicked += value;
        remove => Component.AddFormulaButtonClicked -= value;
    }
    public event DataSetEditorViewAddGroupFilterEventHandler AddGroupFilter
    {
        add => Component.AddGroupFilter += value;
        remove => Component.AddGroupFilter -= value;
    }
    public event DataSetEditorViewAddJoinEventHandler AddJoin
    {
        add => Component.AddJoin += value;
        remove => Component.AddJoin -= value;
    }
    public event DataSetEditorViewAddSortEventHandler AddSort
    {
        add => Component.AddSort += value;
        remove => Component.AddSort -= value;
    }
    public event DataSetEditorViewAddSourceEventHandler AddSource
    {
        add => Component.AddSource += value;
        remove => Component.AddSource -= value;
    }
    public event DataSetEditorViewAttributeHeaderDoubleClickedEventHandler AttributeHeaderDoubleClicked
    {
        add => Component.AttributeHeaderDoubleClicked += value;
        remove => Component.AttributeHeaderDoubleClicked -= value;
    }
    public event DataSetEditorViewAttributeNameCommittedEventHandler AttributeNameCommitted
    {
        add => Component.AttributeNameCommitted += value;
        remove => Component.AttributeNameCommitted -= value;
    }
    public event DataSetEditorViewAttributeNameDoubleClickedEventHandler AttributeNameDoubleClicked
    {
        add => Component.AttributeNameDoubleClicked += value;
        remove => Component.AttributeNameDoubleClicked -= value;
    }
    public event DataSetEditorViewAttributeValueDoubleClickedEventHandler AttributeValueDoubleClicked
    {
        add => Component.AttributeValueDoubleClicked += value;
        remove => Component.AttributeValueDoubleClicked -= value;
    }
    /// <summary>
    /// The adapter neither filters nor renames these signals. Each delegate type must match the one
    /// the Component declares for the forwarding += and -= to compile, so changing a handler
    /// signature means changing both sides.
    /// </summary>
    public event DataSetEditorViewDataSetNameClickedEventHandler DataSetNameClicked
    {
        add => Component.DataSetNameClicked += value;
        remove => Component.DataSetNameClicked -= value;
    }
    public event DataSetEditorViewDataSetNameCommittedEventHandler DataSetNameCommitted
    {
        add => Component.DataSetNameCommitted += value;
        remove => Component.DataSetNameCommitted -= value;
    }
    public event DataSetEditorViewDeleteFilterEventHandler DeleteFilter
    {
        add => Component.DeleteFilter += value;
        remove => Component.DeleteFilter -= value;
    }
    public event DataSetEditorViewDeleteJoinEventHandler DeleteJoin
    {
        add => Component.DeleteJoin += value;
        remove => Component.DeleteJoin -= value;
    }
    public event DataSetEditorViewDeleteSortEventHandler DeleteSort
    {
        add => Component.DeleteSort += value;
        remove => Component.DeleteSort -= value;
    }
    public event DataSetEditorViewDeleteSourceEventHandler DeleteSource
    {
        add => Component.DeleteSource += value;
        remove => Component.DeleteSource -= value;
    }
    public event DataSetEditorViewDoLoginEventHandler DoLogin
    {
        add => Component.DoLogin += value;
        remove => Component.DoLogin -= value;
    }
    public event DataSetEditorViewEditDynamicSortEventHandler EditDynamicSort
    {
        add => Component.EditDynamicSort += value;
        remove => Component.EditDynamicSort -= value;
    }
    public event DataSetEditorViewEditFilterEventHandler EditFilter
    {
        add => Component.EditFilter += value;
        remove => Component.EditFilter -= value;
    }
    public event DataSetEditorViewEditJoinConditionEventHandler EditJoinCondition
    {
        add => Component.EditJoinCondition += value;
        remove => Component.EditJoinCondition -= value;
    }
    /// <summary>
    /// Like the other events, this one carries no logic in the adapter. How often it fires, and
    /// with what arguments, is decided entirely by the Component raising it.
    /// </summary>
    public event DataSetEditorViewForceRefreshPreviewDataEventHandler ForceRefreshPreviewData
    {
        add => Component.ForceRefreshPreviewData += value;
        remove => Component.ForceRefreshPreviewData -= value;
    }
    public event DataSetEditorViewGotoSourceEventHandler GotoSource
    {
        add => Component.GotoSource += value;
        remove => Component.GotoSource -= value;
    }
    public event DataSetEditorViewHiddenAttributesButtonClickedEventHandler HiddenAttributesButtonClicked
    {
        add => Component.HiddenAttributesButtonClicked += value;
        remove => Component.HiddenAttributesButtonClicked -= value;
    }
    public event DataSetEditorViewInteractionPerformedEventHandler InteractionPerformed
    {
        add => Component.InteractionPerformed += value;
        remove => Component.InteractionPerformed -= value;
    }
    public event DataSetEditorViewNewAttributeButtonClickedEventHandler NewAttributeButtonClicked
    {
        add => Component.NewAttributeButtonClicked += value;
        remove => Component.NewAttributeButtonClicked -= value;
    }
    public event DataSetEditorViewOnDataLeftClickTelemetryEventHandler OnDataLeftClickTelemetry
    {
        add => Component.OnDataLeftClickTelemetry += value;
        remove => Component.OnDataLeftClickTelemetry -= value;
    }
    public event DataSetEditorViewOnInterfaceRefreshedEventHandler OnInterfaceRefreshed
    {
        add => Component.OnInterfaceRefreshed += value;
        remove => Component.OnInterfaceRefreshed -= value;
    }
    public event DataSetEditorViewOpenPreferencesDialogEventHandler OpenPreferencesDialog
    {
        add => Component.OpenPreferencesDialog += value;
        remove => Component.OpenPreferencesDialog -= value;
    }
    public event DataSetEditorViewRenameDataSourceEventHandler RenameDataSource
    {
        add => Component.RenameDataSource += value;
        remove => Component.RenameDataSource -= value;
    }
    public event DataSetEditorViewReorderFilterEventHandler ReorderFilter
    {
        add => Component.ReorderFilter += value;
        remove => Component.ReorderFilter -= value;
    }
    public event DataSetEditorViewReorderJoinEventHandler ReorderJoin
    {
        add => Component.ReorderJoin += value;
        remove => Component.ReorderJoin -= value;
    }
    public event DataSetEditorViewReorderSortEventHandler ReorderSort
    {
        add => Component.ReorderSort += value;
        remove => Component.ReorderSort -= value;
    }
    public event DataSetEditorViewSelectedEditorChangedEventHandler SelectedEditorChanged
    {
        add => Component.SelectedEditorChanged += value;
        remove => Component.SelectedEditorChanged -= value;
    }
    public event DataSetEditorViewSetJoinKindEventHandler SetJoinKind
    {
        add => Component.SetJoinKind += value;
        remove => Component.SetJoinKind -= value;
    }
    public event DataSetEditorViewSetJoinSourceEventHandler SetJoinSource
    {
        add => Component.SetJoinSource += value;
        remove => Component.SetJoinSource -= value;
    }
    public event DataSetEditorViewSetSortDirectionEventHandler SetSortDirection
    {
        add => Component.SetSortDirection += value;
        remove => Component.SetSortDirection -= value;
    }
    public event DataSetEditorViewSetTestValueEventHandler SetTestValue
    {
        add => Component.SetTestValue += value;
        remove => Component.SetTestValue -= value;
    }
    /// <summary>
    /// Handlers on this event and on InteractionPerformed are separate subscriptions on the
    /// Component. Subscribing to one does not attach to the other.
    /// </summary>
    public event DataSetEditorViewSimpleInteractionPerformedEventHandler SimpleInteractionPerformed
    {
        add => Component.SimpleInteractionPerformed += value;
        remove => Component.SimpleInteractionPerformed -= value;
    }
    public event DataSetEditorViewTrailingHiddenAttributesButtonClickedEventHandler TrailingHiddenAttributesButtonClicked
    {
        add => Component.TrailingHiddenAttributesButtonClicked += value;
        remove => Component.TrailingHiddenAttributesButtonClicked -= value;
    }
    public event DataSetEditorViewApplyChangesClickedEventHandler ApplyChangesClicked
    {
        add => Component.ApplyChangesClicked += value;
        remove => Component.ApplyChangesClicked -= value;
    }
    public event DataSetEditorViewDiscardChangesClickedEventHandler DiscardChangesClicked
    {
        add => Component.DiscardChangesClicked += value;
        remove => Component.DiscardChangesClicked -= value;
    }
    public event DataSetEditorViewCloseButtonClickedEventHandler CloseButtonClicked
    {
        add => Component.CloseButtonClicked += value;
        remove => Component.CloseButtonClicked -= value;
    }
    public event DataSetEditorViewHelpButtonClickedEventHandler HelpButtonClicked
    {
        add => Component.HelpButtonClicked += value;
        remove => Component.HelpButtonClicked -= value;
    }
    public event DataSetEditorViewAddRowClickedEventHandler AddRowClicked
    {
        add => Component.AddRowClicked += value;
        remove => Component.AddRowClicked -= value;
    }
    public event DataSetEditorViewCellValueChangedEventHandler CellValueChanged
    {
        add => Component.CellValueChanged += value;
        remove => Component.CellValueChanged -= value;
    }
    public event DataSetEditorViewLoadMoreClickedEventHandler LoadMoreClicked
    {
        add => Component.LoadMoreClicked += value;
        remove => Component.LoadMoreClicked -= value;
    }
    public event DataSetEditorViewOpenBinaryDataUploadDialogEventHandler OpenBinaryDataUploadDialog
    {
        add => Component.OpenBinaryDataUploadDialog += value;
        remove => Component.OpenBinaryDataUploadDialog -= value;
    }
    public event DataSetEditorViewClearFeedbackMessageEventHandler ClearFeedbackMessage
    {
        add => Component.ClearFeedbackMessage += value;
        remove => Component.ClearFeedbackMessage -= value;
    }
    public event DataSetEditorViewForeignKeyValueClickedEventHandler ForeignKeyValueClicked
    {
        add => Component.ForeignKeyValueClicked += value;
        remove => Component.ForeignKeyValueClicked -= value;
    }
    public event DataSetEditorViewOpenReportErrorsInTextEditorEventHandler OpenReportErrorsInTextEditor
    {
        add => Component.OpenReportErrorsInTextEditor += value;
        remove => Component.OpenReportErrorsInTextEditor -= value;
    }
    public event DataSetEditorViewSubmitFeedbackLinkClickedEventHandler SubmitFeedbackLinkClicked
    {
        add => Component.SubmitFeedbackLinkClicked += value;
        remove => Component.SubmitFeedbackLinkClicked -= value;
    }
    /// <summary>
    /// The two smart-assistant popover events are forwarded independently of
    /// ShowSmartAssistantHelpPopover further down. The adapter does not link a show call to a later
    /// dismiss or link click.
    /// </summary>
    public event DataSetEditorViewSmartAssistantHelpPopoverDismissedEventHandler SmartAssistantHelpPopoverDismissed
    {
        add => Component.SmartAssistantHelpPopoverDismissed += value;
        remove => Component.SmartAssistantHelpPopoverDismissed -= value;
    }
    public event DataSetEditorViewSmartAssistantHelpPopoverLinkClickedEventHandler SmartAssistantHelpPopoverLinkClicked
    {
        add => Component.SmartAssistantHelpPopoverLinkClicked += value;
        remove => Component.SmartAssistantHelpPopoverLinkClicked -= value;
    }

    /* Properties */
    public bool IsNewSelectionBehaviorEnabled   { get => Component.IsNewSelectionBehaviorEnabled;   set => Component.IsNewSelectionBehaviorEnabled   = value; }
    /// <summary>
    /// Each property getter and setter in this block reads or writes the Component on every access
    /// and keeps no cached copy. A value changed on the Component by other code is seen here at
    /// once, and setting it here is the same as setting it on the Component. Any validation or
    /// change notification happens only if the Component's setter does it.
    /// </summary>
    public bool IsEditDataInitiallyAvailableForEntity { get => Component.IsEditDataInitiallyAvailableForEntity; set => Component.IsEditDataInitiallyAvailableForEntity = value; }
    public bool IsGlobalScrollEnabled           { get => Component.IsGlobalScrollEnabled;           set => Component.IsGlobalScrollEnabled           = value; }
    public bool IsViewEntityData                { get => Component.IsViewEntityData;                set => Component.IsViewEntityData                = value; }
    public bool IsAttributesVisibilityFeatureEnabled { get => Component.IsAttributesVisibilityFeatureEnabled; set => Component.IsAttributesVisibilityFeatureEnabled = value; }
    public bool IsSmartAssistantAvailable       { get => Component.IsSmartAssistantAvailable;       set => Component.IsSmartAssistantAvailable       = value; }
    public bool IsDockedTypeEditor              { get => Component.IsDockedTypeEditor;              set => Component.IsDockedTypeEditor              = value; }

    /* Public API */
    public void RefreshApplyChangesButtonLoader(bool isWaiting) => Component.RefreshApplyChangesButtonLoader(isWaiting);
    /// <summary>
    /// Like every method in this block, Refresh forwards straight to the Component with its
    /// arguments unchanged. The adapter adds no argument checks, ordering or error handling, so any
    /// required call order and any exception come from the Component.
    /// </summary>
    public void Refresh() => Component.Refresh();
    public void RefreshPreviewData(bool isPartialPreviewData) => Component.RefreshPreviewData(isPartialPreviewData);
    public void RefreshAllowedInteractions() => Component.RefreshAllowedInteractions();
    public void RefreshSelection() => Component.RefreshSelection();
    public void StartEditingSelectionName() => Component.StartEditingSelectionName();
    public void StopEditingSelectionName() => Component.StopEditingSelectionName();
    /// <summary>
    /// StartedGettingPreviewData and FinishedGettingPreviewData are forwarded as two independent
    /// calls. The adapter does not pair them, so if a caller skips one on an error path, the
    /// Component sees only the other.
    /// </summary>
    public void StartedGettingPreviewData() => Component.StartedGettingPreviewData();
    public void FinishedGettingPreviewData() => Component.FinishedGettingPreviewData();
    public void SetPreviewPausedByPublish(bool paused) => Component.SetPreviewPausedByPublish(paused);
    public void SetIsEditDataAvailableForEntity(bool isAvailable) => Component.SetIsEditDataAvailableForEntity(isAvailable);
    public void SetSelectedSubEditor(string subEditorCode) => Component.SetSelectedSubEditor(subEditorCode);
    /// <summary>
    /// rowKey and attributeKey pass through untouched, including null or empty strings. The adapter
    /// does not look either of them up or check that they exist.
    /// </summary>
    public void StartCellEdition(string rowKey, string attributeKey) => Component.StartCellEdition(rowKey, attributeKey);
    public void ResetEditorContentState() => Component.ResetEditorContentState();
    /// <summary>
    /// This overload calls the Component's one-argument SetEditorContentState rather than the
    /// two-argument form with some default message. Any difference in behaviour between the two
    /// overloads therefore lies in the Component.
    /// </summary>
    public void SetEditorContentState(EditorContentState editorContentState) => Component.SetEditorContentState(editorContentState);
    /// <summary>
    /// The override message travels alongside the state unchanged. A caller that wants no override
    /// should use the one-argument overload instead of passing a placeholder.
    /// </summary>
    public void SetEditorContentState(EditorContentState editorContentState, EditorContentStateMessage overrideMessage) => Component.SetEditorContentState(editorContentState, overrideMessage);
    public void ShowSmartAssistantHelpPopover(SmartAssistantInteractionSource triggerSource) => Component.ShowSmartAssistantHelpPopover(triggerSource);
    /// <summary>
    /// SmartAssistant and Toolbar are expression-bodied getters, so each read fetches the current
    /// object from the Component. If the Component replaces a sub-module, the next read here
    /// returns the new one, while callers holding an earlier reference keep the old one.
    /// </summary>
    public IDataSetSmartAssistantViewModule SmartAssistant => Component.SmartAssistant;
    public IToolbarViewModule Toolbar => Component.Toolbar;

    /* Constructors */
    public DataSetEditorViewAdapter(DataSetEditorView view) : base(view)
    {
    }
    /// <summary>
    /// Wraps an already built module. viewName is optional and defaults to null, and both values go
    /// unchanged to the base constructor. As with the constructor that takes a DataSetEditorView,
    /// the body is empty, so how Component comes to refer to the module is decided by ViewAdapter.
    /// </summary>
    public DataSetEditorViewAdapter(IDataSetEditorViewModuleReact module, string? viewName = default)
        : base(module, viewName)
    {
    }
    /// <summary>
    /// Explicit implementation of IWebView.ViewName, reachable only through an IWebView reference.
    /// It returns the ViewName this class inherits, so asking through the interface and asking
    /// through the class give the same value.
    /// </summary>
    string IWebView.ViewName => ViewName;
}
