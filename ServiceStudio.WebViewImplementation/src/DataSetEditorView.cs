/*
 * Exposes the data set editor to the rest of the application as a thin facade over a single
 * DataSetEditorViewModule, which it creates and passes to its ExtendedReactView base. The class
 * keeps no editor state of its own. Subscriptions, flag reads and writes, and commands all go
 * straight to the module through the typed MainModule property, so the module is the one place
 * where handlers, flags and rendering logic live. Callers that want the IDataSetEditorView
 * interface get it through View, an adapter built once around this instance and then reused.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Its only field is the cached adapter. Everything else it offers, including the
    /// SmartAssistant and Toolbar sub-modules at the end, is read from the main module at the
    /// moment of use.
    /// </summary>
    public class DataSetEditorView : ExtendedReactView, IDataSetEditorViewModule
    {
        /// <summary>
        /// Null until View is first read; after that it holds the one adapter handed out for this
        /// instance.
        /// </summary>
        private IDataSetEditorView view;
        public IDataSetEditorView View
        {
            get
            {
                // The null-coalescing assignment builds the adapter on the first read and stores
                // it, so later reads return the same object. Callers that compare or cache View
                // therefore see a stable reference for the life of this view.
                return view ?? (view = new DataSetEditorViewAdapter(this));
            }
        }

        /// <summary>
        /// Each view gets its own new module, so two editor views never share handlers, flags or
        /// preview state through this constructor.
        /// </summary>
        public DataSetEditorView() : base(new DataSetEditorViewModule()) { }

        /// <summary>
        /// The new modifier hides the base property, so code inside this class sees the typed
        /// module while code holding an ExtendedReactView reference still gets the base member. The
        /// explicit cast runs again on every access and throws InvalidCastException if
        /// base.MainModule ever returns something other than a DataSetEditorViewModule, such as the
        /// one built in the constructor.
        /// </summary>
        protected new DataSetEditorViewModule MainModule => (DataSetEditorViewModule)base.MainModule;

        /// <summary>
        /// Every event on this class uses custom add and remove accessors with no backing delegate
        /// here, so the handler list lives only on the module. A handler attached through this view
        /// is the same subscription the module raises. It can be detached either here or on the
        /// module, as long as the same delegate instance is passed.
        /// </summary>
        public event DataSetEditorViewGetDataSetInfoEventHandler GetDataSetInfo
        {
            // The typed MainModule, and so its cast, is evaluated each time a handler is added or
            // removed.
            add { this.MainModule.GetDataSetInfo += value; }
            // Removal matches by delegate equality. A lambda written again at the removal site is
            // a different delegate and will not detach the original handler.
            remove { this.MainModule.GetDataSetInfo -= value; }
        }
        public event DataSetEditorViewGetPreviewDataEventHandler GetPreviewData
        {
            add { this.MainModule.GetPreviewData += value; }
            remove { this.MainModule.GetPreviewData -= value; }
        }
        public event DataSetEditorViewGetAllowedInteractionsEventHandler GetAllowedInteractions
        {
            add { this.MainModule.GetAllowedInteractions += value; }
            remove { this.MainModule.GetAllowedInteractions -= value; }
        }
        public event DataSetEditorViewGetIsEditDataInsertAvailableEventHandler GetIsEditDataInsertAvailable
        {
            add { this.MainModule.GetIsEditDataInsertAvailable += value; }
            remove { this.MainModule.GetIsEditDataInsertAvailable -= value; }
        }
        public event DataSetEditorViewViewMountedEventHandler ViewMounted
        {
            add { this.MainModule.ViewMounted += value; }
            remove { this.MainModule.ViewMounted -= value; }
        }
        public event DataSetEditorViewGetFeedbackMessageEventHandler GetFeedbackMessage
        {
            add { this.MainModule.GetFeedbackMessage += value; }
            remove { this.MainModule.GetFeedbackMessage -= value; }
        }
        /// <summary>
        /// Each event has its own delegate type, so a handler must match that event's exact
        /// signature. One method can serve several of these events only where their delegate types
        /// share a compatible signature.
        /// </summary>
        public event DataSetEditorViewAddDynamicSortEventHandler AddDynamicSort
        {
            add { this.MainModule.AddDynamicSort += value; }
            remove { this.MainModule.AddDynamicSort -= value; }
        }
        public event DataSetEditorViewAddFilterEventHandler AddFilter
        {
            add { this.MainModule.AddFilter += value; }
            remove { this.MainModule.AddFilter -= value; }
        }
        public event DataSetEditorViewAddFormulaButtonClickedEventHandler AddFormulaButtonClicked
        {
            add { this.MainModule.AddFormulaButtonClicked += value; }
            remove { this.MainModule.AddFormulaButtonClicked -= value; }
        }
        public event DataSetEditorViewAddGroupFilterEventHandler AddGroupFilter
        {
            add { this.MainModule.AddGroupFilter += value; }
            remove { this.MainModule.AddGroupFilter -= value; }
        }
        public event DataSetEditorViewAddJoinEventHandler AddJoin
        {
            add { this.MainModule.AddJoin += value; }
            remove { this.MainModule.AddJoin -= value; }
        }
        public event DataSetEditorViewAddSortEventHandler AddSort
        {
            add { this.MainModule.AddSort += value; }
            remove { this.MainModule.AddSort -= value; }
        }
        public event DataSetEditorViewAddSourceEventHandler AddSource
        {
            add { this.MainModule.AddSource += value; }
            remove { this.MainModule.AddSource -= value; }
        }
        public event DataSetEditorViewAttributeHeaderDoubleClickedEventHandler AttributeHeaderDoubleClicked
        {
            add { this.MainModule.AttributeHeaderDoubleClicked += value; }
            remove { this.MainModule.AttributeHeaderDoubleClicked -= value; }
        }
        public event DataSetEditorViewAttributeNameCommittedEventHandler AttributeNameCommitted
        {
            add { this.MainModule.AttributeNameCommitted += value; }
            remove { this.MainModule.AttributeNameCommitted -= value; }
        }
        public event DataSetEditorViewAttributeNameDoubleClickedEventHandler AttributeNameDoubleClicked
        {
            add { this.MainModule.AttributeNameDoubleClicked += value; }
            remove { this.MainModule.AttributeNameDoubleClicked -= value; }
        }
        public event DataSetEditorViewAttributeValueDoubleClickedEventHandler AttributeValueDoubleClicked
        {
            add { this.MainModule.AttributeValueDoubleClicked += value; }
            remove { this.MainModule.AttributeValueDoubleClicked -= value; }
        }
        public event DataSetEditorViewDataSetNameClickedEventHandler DataSetNameClicked
        {
            add { this.MainModule.DataSetNameClicked += value; }
            remove { this.MainModule.DataSetNameClicked -= value; }
        }
        public event DataSetEditorViewDataSetNameCommittedEventHandler DataSetNameCommitted
        {
            add { this.MainModule.DataSetNameCommitted += value; }
            remove { this.MainModule.DataSetNameCommitted -= value; }
        }
        public event DataSetEditorViewDeleteFilterEventHandler DeleteFilter
        {
            add { this.MainModule.DeleteFilter += value; }
            remove { this.MainModule.DeleteFilter -= value; }
        }
        public event DataSetEditorViewDeleteJoinEventHandler DeleteJoin
        {
            add { this.MainModule.DeleteJoin += value; }
            remove { this.MainModule.DeleteJoin -= value; }
        }
        public event DataSetEditorViewDeleteSortEventHandler DeleteSort
        {
            add { this.MainModule.DeleteSort += value; }
            remove { this.MainModule.DeleteSort -= value; }
        }
        public event DataSetEditorViewDeleteSourceEventHandler DeleteSource
        {
            add { this.MainModule.DeleteSource += value; }
            remove { this.MainModule.DeleteSource -= value; }
        }
        public event DataSetEditorViewDoLoginEventHandler DoLogin
        {
            add { this.MainModule.DoLogin += value; }
            remove { this.MainModule.DoLogin -= value; }
        }
        public event DataSetEditorViewEditDynamicSortEventHandler EditDynamicSort
        {
            add { this.MainModule.EditDynamicSort += value; }
            remove { this.MainModule.EditDynamicSort -= value; }
        }
        public event DataSetEditorViewEditFilterEventHandler EditFilter
        {
            add { this.MainModule.EditFilter += value; }
            remove { this.MainModule.EditFilter -= value; }
        }
        public event DataSetEditorViewEditJoinConditionEventHandler EditJoinCondition
        {
            add { this.MainModule.EditJoinCondition += value; }
            remove { this.MainModule.EditJoinCondition -= value; }
        }
        public event DataSetEditorViewForceRefreshPreviewDataEventHandler ForceRefreshPreviewData
        {
            add { this.MainModule.ForceRefreshPreviewData += value; }
            remove { this.MainModule.ForceRefreshPreviewData -= value; }
        }
        public event DataSetEditorViewGotoSourceEventHandler GotoSource
        {
            add { this.MainModule.GotoSource += value; }
            remove { this.MainModule.GotoSource -= value; }
        }
        public event DataSetEditorViewHiddenAttributesButtonClickedEventHandler HiddenAttributesButtonClicked
        {
            add { this.MainModule.HiddenAttributesButtonClicked += value; }
            remove { this.MainModule.HiddenAttributesButtonClicked -= value; }
        }
        public event DataSetEditorViewInteractionPerformedEventHandler InteractionPerformed
        {
            add { this.MainModule.InteractionPerformed += value; }
            remove { this.MainModule.InteractionPerformed -= value; }
        }
        public event DataSetEditorViewNewAttributeButtonClickedEventHandler NewAttributeButtonClicked
        {
            add { this.MainModule.NewAttributeButtonClicked += value; }
            remove { this.MainModule.NewAttributeButtonClicked -= value; }
        }
        public event DataSetEditorViewOnDataLeftClickTelemetryEventHandler OnDataLeftClickTelemetry
        {
            add { this.MainModule.OnDataLeftClickTelemetry += value; }
            remove { this.MainModule.OnDataLeftClickTelemetry -= value; }
        }
        public event DataSetEditorViewOnInterfaceRefreshedEventHandler OnInterfaceRefreshed
        {
            add { this.MainModule.OnInterfaceRefreshed += value; }
            remove { this.MainModule.OnInterfaceRefreshed -= value; }
        }
        public event DataSetEditorViewOpenPreferencesDialogEventHandler OpenPreferencesDialog
        {
            add { this.MainModule.OpenPreferencesDialog += value; }
            remove { this.MainModule.OpenPreferencesDialog -= value; }
        }
        public event DataSetEditorViewRenameDataSourceEventHandler RenameDataSource
        {
            add { this.MainModule.RenameDataSource += value; }
            remove { this.MainModule.RenameDataSource -= value; }
        }
        public event DataSetEditorViewReorderFilterEventHandler ReorderFilter
        {
            add { this.MainModule.ReorderFilter += value; }
            remove { this.MainModule.ReorderFilter -= value; }
        }
        public event DataSetEditorViewReorderJoinEventHandler ReorderJoin
        {
            add { this.MainModule.ReorderJoin += value; }
            remove { this.MainModule.ReorderJoin -= value; }
        }
        public event DataSetEditorViewReorderSortEventHandler ReorderSort
        {
            add { this.MainModule.ReorderSort += value; }
            remove { this.MainModule.ReorderSort -= value; }
        }
        public event DataSetEditorViewSelectedEditorChangedEventHandler SelectedEditorChanged
        {
            add { this.MainModule.SelectedEditorChanged += value; }
            remove { this.MainModule.SelectedEditorChanged -= value; }
        }
        public event DataSetEditorViewSetJoinKindEventHandler SetJoinKind
        {
            add { this.MainModule.SetJoinKind += value; }
            remove { this.MainModule.SetJoinKind -= value; }
        }
        public event DataSetEditorViewSetJoinSourceEventHandler SetJoinSource
        {
            add { this.MainModule.SetJoinSource += value; }
            remove { this.MainModule.SetJoinSource -= value; }
        }
        public event DataSetEditorViewSetSortDirectionEventHandler SetSortDirection
        {
            add { this.MainModule.SetSortDirection += value; }
            remove { this.MainModule.SetSortDirection -= value; }
        }
        public event DataSetEditorViewSetTestValueEventHandler SetTestValue
        {
            add { this.MainModule.SetTestValue += value; }
            remove { this.MainModule.SetTestValue -= value; }
        }
        public event DataSetEditorViewSimpleInteractionPerformedEventHandler SimpleInteractionPerformed
        {
            add { this.MainModule.SimpleInteractionPerformed += value; }
            remove { this.MainModule.SimpleInteractionPerformed -= value; }
        }
        public event DataSetEditorViewTrailingHiddenAttributesButtonClickedEventHandler TrailingHiddenAttributesButtonClicked
        {
            add { this.MainModule.TrailingHiddenAttributesButtonClicked += value; }
            remove { this.MainModule.TrailingHiddenAttributesButtonClicked -= value; }
        }
        public event DataSetEditorViewApplyChangesClickedEventHandler ApplyChangesClicked
        {
            add { this.MainModule.ApplyChangesClicked += value; }
            remove { this.MainModule.ApplyChangesClicked -= value; }
        }
        public event DataSetEditorViewDiscardChangesClickedEventHandler DiscardChangesClicked
        {
            add { this.MainModule.DiscardChangesClicked += value; }
            remove { this.MainModule.DiscardChangesClicked -= value; }
        }
        public event DataSetEditorViewCloseButtonClickedEventHandler CloseButtonClicked
        {
            add { this.MainModule.CloseButtonClicked += value; }
            remove { this.MainModule.CloseButtonClicked -= value; }
        }
        public event DataSetEditorViewHelpButtonClickedEventHandler HelpButtonClicked
        {
            add { this.MainModule.HelpButtonClicked += value; }
            remove { this.MainModule.HelpButtonClicked -= value; }
        }

        /// <summary>
        /// Subscription timing is not buffered at this layer. The accessors attach to the module
        /// immediately and keep no record of raises, so nothing here replays earlier ones to a late
        /// handler.
        /// </summary>
        public event DataSetEditorViewAddRowClickedEventHandler AddRowClicked
        {
            add { this.MainModule.AddRowClicked += value; }
            remove { this.MainModule.AddRowClicked -= value; }
        }
        public event DataSetEditorViewCellValueChangedEventHandler CellValueChanged
        {
            add { this.MainModule.CellValueChanged += value; }
            remove { this.MainModule.CellValueChanged -= value; }
        }
        public event DataSetEditorViewLoadMoreClickedEventHandler LoadMoreClicked
        {
            add { this.MainModule.LoadMoreClicked += value; }
            remove { this.MainModule.LoadMoreClicked -= value; }
        }
        public event DataSetEditorViewOpenBinaryDataUploadDialogEventHandler OpenBinaryDataUploadDialog
        {
            add { this.MainModule.OpenBinaryDataUploadDialog += value; }
            remove { this.MainModule.OpenBinaryDataUploadDialog -= value; }
        }
        public event DataSetEditorViewClearFeedbackMessageEventHandler ClearFeedbackMessage
        {
            add { this.MainModule.ClearFeedbackMessage += value; }
            remove { this.MainModule.ClearFeedbackMessage -= value; }
        }
        public event DataSetEditorViewForeignKeyValueClickedEventHandler ForeignKeyValueClicked
        {
            add { this.MainModule.ForeignKeyValueClicked += value; }
            remove { this.MainModule.ForeignKeyValueClicked -= value; }
        }
        public event DataSetEditorViewOpenReportErrorsInTextEditorEventHandler OpenReportErrorsInTextEditor
        {
            add { this.MainModule.OpenReportErrorsInTextEditor += value; }
            remove { this.MainModule.OpenReportErrorsInTextEditor -= value; }
        }
        public event DataSetEditorViewSubmitFeedbackLinkClickedEventHandler SubmitFeedbackLinkClicked
        {
            add { this.MainModule.SubmitFeedbackLinkClicked += value; }
            remove { this.MainModule.SubmitFeedbackLinkClicked -= value; }
        }
        public event DataSetEditorViewSmartAssistantHelpPopoverDismissedEventHandler SmartAssistantHelpPopoverDismissed
        {
            add { this.MainModule.SmartAssistantHelpPopoverDismissed += value; }
            remove { this.MainModule.SmartAssistantHelpPopoverDismissed -= value; }
        }
        public event DataSetEditorViewSmartAssistantHelpPopoverLinkClickedEventHandler SmartAssistantHelpPopoverLinkClicked
        {
            add { this.MainModule.SmartAssistantHelpPopoverLinkClicked += value; }
            remove { this.MainModule.SmartAssistantHelpPopoverLinkClicked -= value; }
        }

        /// <summary>
        /// Each flag property keeps no copy. The getter reads the module's value every time and the
        /// setter writes straight through, so this view and the module cannot disagree on a flag,
        /// and a value set on the module directly is seen here too.
        /// </summary>
        public bool IsNewSelectionBehaviorEnabled
        {
            get
            {
                return this.MainModule.IsNewSelectionBehaviorEnabled;
            }
            set
            {
                this.MainModule.IsNewSelectionBehaviorEnabled = value;
            }
        }
        public bool IsEditDataInitiallyAvailableForEntity
        {
            get
            {
                return this.MainModule.IsEditDataInitiallyAvailableForEntity;
            }
            set
            {
                this.MainModule.IsEditDataInitiallyAvailableForEntity = value;
            }
        }
        public bool IsGlobalScrollEnabled
        {
            get
            {
                return this.MainModule.IsGlobalScrollEnabled;
            }
            set
            {
                this.MainModule.IsGlobalScrollEnabled = value;
            }
        }

        /// <summary>
        /// Assigning a flag does nothing else here. This class does not call Refresh afterwards, so
        /// any re-render on change is left to the module's setter or to a later Refresh call by the
        /// caller.
        /// </summary>
        public bool IsViewEntityData
        {
            get
            {
                return this.MainModule.IsViewEntityData;
            }
            set
            {
                this.MainModule.IsViewEntityData = value;
            }
        }

        public bool IsAttributesVisibilityFeatureEnabled
        {
            get
            {
                return this.MainModule.IsAttributesVisibilityFeatureEnabled;
            }
            set
            {
                this.MainModule.IsAttributesVisibilityFeatureEnabled = value;
            }
        }

        public bool IsSmartAssistantAvailable
        {
            get
            {
                return this.MainModule.IsSmartAssistantAvailable;
            }
            set
            {
                this.MainModule.IsSmartAssistantAvailable = value;
            }
        }

        public bool IsDockedTypeEditor
        {
            get
            {
                return this.MainModule.IsDockedTypeEditor;
            }
            set
            {
                this.MainModule.IsDockedTypeEditor = value;
            }
        }

        /// <summary>
        /// The command methods from here on are synchronous void pass-throughs. Arguments reach the
        /// module unchanged, no value comes back, and any exception the module throws propagates to
        /// the caller.
        /// </summary>
        public void RefreshApplyChangesButtonLoader(bool isWaiting)
        {
            this.MainModule.RefreshApplyChangesButtonLoader(isWaiting);
        }

        /// <summary>
        /// Refresh forwards with no argument, so any choice of what to redraw lives in the module
        /// rather than in this view.
        /// </summary>
        public void Refresh()
        {
            this.MainModule.Refresh();
        }

        /// <summary>
        /// isPartialPreviewData is passed on unchanged. This class does not keep it, so each call
        /// must state it again.
        /// </summary>
        public void RefreshPreviewData(bool isPartialPreviewData)
        {
            this.MainModule.RefreshPreviewData(isPartialPreviewData);
        }
        public void RefreshAllowedInteractions()
        {
            this.MainModule.RefreshAllowedInteractions();
        }
        public void RefreshSelection()
        {
            this.MainModule.RefreshSelection();
        }
        public void StartEditingSelectionName()
        {
            this.MainModule.StartEditingSelectionName();
        }
        public void StopEditingSelectionName()
        {
            this.MainModule.StopEditingSelectionName();
        }
        /// <summary>
        /// This class does not pair StartedGettingPreviewData with FinishedGettingPreviewData or
        /// count nested calls. Keeping them balanced, for example calling Finished on both success
        /// and failure paths, is up to the caller.
        /// </summary>
        public void StartedGettingPreviewData()
        {
            this.MainModule.StartedGettingPreviewData();
        }
        public void FinishedGettingPreviewData()
        {
            this.MainModule.FinishedGettingPreviewData();
        }

        /// <summary>
        /// Nothing here remembers the last value or drops repeated ones, so calling with the same
        /// value twice forwards twice.
        /// </summary>
        public void SetPreviewPausedByPublish(bool paused)
        {
            this.MainModule.SetPreviewPausedByPublish(paused);
        }

        /// <summary>
        /// Unlike the IsEditDataInitiallyAvailableForEntity property, this is a method with no
        /// matching getter here, so the current availability cannot be read back through this
        /// class.
        /// </summary>
        public void SetIsEditDataAvailableForEntity(bool isAvailable)
        {
            this.MainModule.SetIsEditDataAvailableForEntity(isAvailable);
        }

        /// <summary>
        /// subEditorCode is not checked for null or empty here; the module receives it exactly as
        /// passed.
        /// </summary>
        public void SetSelectedSubEditor(string subEditorCode)
        {
            this.MainModule.SetSelectedSubEditor(subEditorCode);
        }

        /// <summary>
        /// rowKey and attributeKey are forwarded without validation, in that order. Swapping them
        /// would still compile because both are strings, so callers must keep row first and
        /// attribute second.
        /// </summary>
        public void StartCellEdition(string rowKey, string attributeKey)
        {
            this.MainModule.StartCellEdition(rowKey, attributeKey);
        }
        public void ResetEditorContentState()
        {
            this.MainModule.ResetEditorContentState();
        }

        /// <summary>
        /// This overload and the one below map one-to-one onto the module's overloads. The
        /// two-argument form is reached only when a caller supplies an override message.
        /// </summary>
        public void SetEditorContentState(EditorContentState editorContentState)
        {
            MainModule.SetEditorContentState(editorContentState);
        }

        /// <summary>
        /// overrideMessage is passed through as given, including null. This class does not fall
        /// back to the one-argument overload when it is missing.
        /// </summary>
        public void SetEditorContentState(EditorContentState editorContentState, EditorContentStateMessage overrideMessage)
        {
            MainModule.SetEditorContentState(editorContentState, overrideMessage);
        }

        /// <summary>
        /// triggerSource reaches the module unchanged. This class does not check
        /// IsSmartAssistantAvailable before forwarding.
        /// </summary>
        public void ShowSmartAssistantHelpPopover(SmartAssistantInteractionSource triggerSource)
        {
            this.MainModule.ShowSmartAssistantHelpPopover(triggerSource);
        }

        /// <summary>
        /// Expression-bodied, so the module's sub-module is fetched on every read rather than
        /// cached like View. If the module replaced it, callers would see the new one.
        /// </summary>
        public IDataSetSmartAssistantViewModule SmartAssistant => this.MainModule.SmartAssistant;
        /// <summary>
        /// Toolbar follows the same rule: it is read from the module on each access and typed as
        /// the interface, so callers see only IToolbarViewModule members.
        /// </summary>
        public IToolbarViewModule Toolbar => this.MainModule.Toolbar;
    }
}
