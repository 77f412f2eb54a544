/*
 * Connects the script-based data set editor front end to host code in both directions. Calls from
 * the script land on a private Properties object, built by CreateNativeObject and exposed under
 * NativeObjectName, and each of its members raises the module event of the same name, so host code
 * answers queries and handles user actions by subscribing to those events. Commands from the host
 * go the other way through ExecutionEngine.ExecuteMethod, keyed by the camel-case name of the
 * script method and followed by any arguments in order. Configuration flags are plain properties
 * that are copied into PropertiesValues each time that array is built. Two child modules and a
 * cached view adapter hang off the same instance.
 */
using System.Collections.Generic;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IDataSetEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IDataSetEditorViewModule
    {
    }

    /// <summary>
    /// Module that bridges the data set editor front end and the host: front-end calls arrive
    /// through Properties and are raised as events, and host commands go out through
    /// ExecutionEngine by method name.
    /// </summary>
    public class DataSetEditorViewModule : ReactViewControl.ViewModuleContainer, IDataSetEditorViewModuleReact, ServiceStudio.View.IDataSetEditorViewModule
    {
        /// <summary>
        /// For internal use only.
        /// </summary>
        private ServiceStudio.View.IDataSetEditorView view = null;

        /// <inheritdoc/>
        public virtual ServiceStudio.View.IDataSetEditorView View
        {
            // The main view adapter is created with an empty view name; later calls reuse the
            // cached adapter.
            get { return GetViewAdapter(""); }
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        internal ServiceStudio.View.IDataSetEditorView GetViewAdapter(string viewName)
        {
            // Lazily creates the adapter once and caches it, so the viewName of the first call
            // wins and later names are ignored.
            return view = view ?? new DataSetEditorViewAdapter(this, viewName);
        }

        /// <summary>
        /// Each event here pairs with an entry in Events and a method in IProperties, and all three
        /// must be kept in step when one is added or renamed.
        /// </summary>
        public event ServiceStudio.View.DataSetEditorViewGetDataSetInfoEventHandler GetDataSetInfo;
        /// <summary>
        /// Query event: Properties.GetPreviewData returns whatever the handler returns, so the
        /// subscriber supplies the preview data the script asks for, in the same way GetDataSetInfo
        /// above supplies the data set.
        /// </summary>
        public event ServiceStudio.View.DataSetEditorViewGetPreviewDataEventHandler GetPreviewData;
        public event ServiceStudio.View.DataSetEditorViewGetAllowedInteractionsEventHandler GetAllowedInteractions;
        /// <summary>
        /// Query event whose bool answer reaches the script through Properties; with no subscriber
        /// the script receives false.
        /// </summary>
        public event ServiceStudio.View.DataSetEditorViewGetIsEditDataInsertAvailableEventHandler GetIsEditDataInsertAvailable;
        /// <summary>
        /// Notification event with no arguments and no result, raised when the script calls
        /// viewMounted.
        /// </summary>
        public event ServiceStudio.View.DataSetEditorViewViewMountedEventHandler ViewMounted;
        /// <summary>
        /// Last of the query events; every event after it returns nothing to the script and only
        /// reports an action or a change.
        /// </summary>
        public event ServiceStudio.View.DataSetEditorViewGetFeedbackMessageEventHandler GetFeedbackMessage;
        public event ServiceStudio.View.DataSetEditorViewAddDynamicSortEventHandler AddDynamicSort;
        public event ServiceStudio.View.DataSetEditorViewAddFilterEventHandler AddFilter;
        public event ServiceStudio.View.DataSetEditorViewAddFormulaButtonClickedEventHandler AddFormulaButtonClicked;
        public event ServiceStudio.View.DataSetEditorViewAddGroupFilterEventHandler AddGroupFilter;
        public event ServiceStudio.View.DataSetEditorViewAddJoinEventHandler AddJoin;
        public event ServiceStudio.View.DataSetEditorViewAddSortEventHandler AddSort;
        public event ServiceStudio.View.DataSetEditorViewAddSourceEventHandler AddSource;
        public event ServiceStudio.View.DataSetEditorViewAttributeHeaderDoubleClickedEventHandler AttributeHeaderDoubleClicked;
        public event ServiceStudio.View.DataSetEditorViewAttributeNameCommittedEventHandler AttributeNameCommitted;
        public event ServiceStudio.View.DataSetEditorViewAttributeNameDoubleClickedEventHandler AttributeNameDoubleClicked;
        public event ServiceStudio.View.DataSetEditorViewAttributeValueDoubleClickedEventHandler AttributeValueDoubleClicked;
        public event ServiceStudio.View.DataSetEditorViewDataSetNameClickedEventHandler DataSetNameClicked;
        public event ServiceStudio.View.DataSetEditorViewDataSetNameCommittedEventHandler DataSetNameCommitted;
        /// <summary>
        /// The four Delete events each receive one key string from the script, passed through
        /// unchanged.
        /// </summary>
        public event ServiceStudio.View.DataSetEditorViewDeleteFilterEventHandler DeleteFilter;
        public event ServiceStudio.View.DataSetEditorViewDeleteJoinEventHandler DeleteJoin;
        public event ServiceStudio.View.DataSetEditorViewDeleteSortEventHandler DeleteSort;
        public event ServiceStudio.View.DataSetEditorViewDeleteSourceEventHandler DeleteSource;
        public event ServiceStudio.View.DataSetEditorViewDoLoginEventHandler DoLogin;
        public event ServiceStudio.View.DataSetEditorViewEditDynamicSortEventHandler EditDynamicSort;
        public event ServiceStudio.View.DataSetEditorViewEditFilterEventHandler EditFilter;
        public event ServiceStudio.View.DataSetEditorViewEditJoinConditionEventHandler EditJoinCondition;
        public event ServiceStudio.View.DataSetEditorViewForceRefreshPreviewDataEventHandler ForceRefreshPreviewData;
        public event ServiceStudio.View.DataSetEditorViewGotoSourceEventHandler GotoSource;
        public event ServiceStudio.View.DataSetEditorViewHiddenAttributesButtonClickedEventHandler HiddenAttributesButtonClicked;
        /// <summary>
        /// Receives the data set key, the interaction kind, the array of selection keys and a free
        /// argument; SimpleInteractionPerformed below has the same shape without the selection
        /// keys.
        /// </summary>
        public event ServiceStudio.View.DataSetEditorViewInteractionPerformedEventHandler InteractionPerformed;
        public event ServiceStudio.View.DataSetEditorViewNewAttributeButtonClickedEventHandler NewAttributeButtonClicked;
        public event ServiceStudio.View.DataSetEditorViewOnDataLeftClickTelemetryEventHandler OnDataLeftClickTelemetry;
        public event ServiceStudio.View.DataSetEditorViewOnInterfaceRefreshedEventHandler OnInterfaceRefreshed;
        public event ServiceStudio.View.DataSetEditorViewOpenPreferencesDialogEventHandler OpenPreferencesDialog;
        public event ServiceStudio.View.DataSetEditorViewRenameDataSourceEventHandler RenameDataSource;
        /// <summary>
        /// The Reorder events carry the item key and the new position as a double, exactly as the
        /// script sent it.
        /// </summary>
        public event ServiceStudio.View.DataSetEditorViewReorderFilterEventHandler ReorderFilter;
        public event ServiceStudio.View.DataSetEditorViewReorderJoinEventHandler ReorderJoin;
        public event ServiceStudio.View.DataSetEditorViewReorderSortEventHandler ReorderSort;
        public event ServiceStudio.View.DataSetEditorViewSelectedEditorChangedEventHandler SelectedEditorChanged;
        public event ServiceStudio.View.DataSetEditorViewSetJoinKindEventHandler SetJoinKind;
        public event ServiceStudio.View.DataSetEditorViewSetJoinSourceEventHandler SetJoinSource;
        public event ServiceStudio.View.DataSetEditorViewSetSortDirectionEventHandler SetSortDirection;
        /// <summary>
        /// Receives a parameter key and the new value as a string; any conversion to another type
        /// is left to the handler.
        /// </summary>
        public event ServiceStudio.View.DataSetEditorViewSetTestValueEventHandler SetTestValue;
        public event ServiceStudio.View.DataSetEditorViewSimpleInteractionPerformedEventHandler SimpleInteractionPerformed;
        public event ServiceStudio.View.DataSetEditorViewTrailingHiddenAttributesButtonClickedEventHandler TrailingHiddenAttributesButtonClicked;
        public event ServiceStudio.View.DataSetEditorViewApplyChangesClickedEventHandler ApplyChangesClicked;
        public event ServiceStudio.View.DataSetEditorViewDiscardChangesClickedEventHandler DiscardChangesClicked;
        public event ServiceStudio.View.DataSetEditorViewCloseButtonClickedEventHandler CloseButtonClicked;
        public event ServiceStudio.View.DataSetEditorViewHelpButtonClickedEventHandler HelpButtonClicked;
        public event ServiceStudio.View.DataSetEditorViewAddRowClickedEventHandler AddRowClicked;
        /// <summary>
        /// Carries both the value before the edit and the new value as strings, so a handler gets
        /// both sides of the change in one call.
        /// </summary>
        public event ServiceStudio.View.DataSetEditorViewCellValueChangedEventHandler CellValueChanged;
        public event ServiceStudio.View.DataSetEditorViewLoadMoreClickedEventHandler LoadMoreClicked;
        /// <summary>
        /// Carries the row key, attribute key and current value, but no new value, unlike
        /// CellValueChanged.
        /// </summary>
        public event ServiceStudio.View.DataSetEditorViewOpenBinaryDataUploadDialogEventHandler OpenBinaryDataUploadDialog;
        public event ServiceStudio.View.DataSetEditorViewClearFeedbackMessageEventHandler ClearFeedbackMessage;
        public event ServiceStudio.View.DataSetEditorViewForeignKeyValueClickedEventHandler ForeignKeyValueClicked;
        public event ServiceStudio.View.DataSetEditorViewOpenReportErrorsInTextEditorEventHandler OpenReportErrorsInTextEditor;
        public event ServiceStudio.View.DataSetEditorViewSubmitFeedbackLinkClickedEventHandler SubmitFeedbackLinkClicked;
        public event ServiceStudio.View.DataSetEditorViewSmartAssistantHelpPopoverDismissedEventHandler SmartAssistantHelpPopoverDismissed;
        /// <summary>
        /// Receives the same SmartAssistantInteractionSource type that
        /// ShowSmartAssistantHelpPopover sends to the script.
        /// </summary>
        public event ServiceStudio.View.DataSetEditorViewSmartAssistantHelpPopoverLinkClickedEventHandler SmartAssistantHelpPopoverLinkClicked;

        /// <summary>
        /// The flags below are sent to the front end through PropertiesValues under camel-case
        /// names.
        /// </summary>
        public bool IsNewSelectionBehaviorEnabled { get; set; }

        /// <summary>
        /// Read into PropertiesValues under isEditDataInitiallyAvailableForEntity;
        /// SetIsEditDataAvailableForEntity below sends its own argument through ExecuteMethod and
        /// does not change this property.
        /// </summary>
        public bool IsEditDataInitiallyAvailableForEntity { get; set; }

        public bool IsGlobalScrollEnabled { get; set; }

        public bool IsViewEntityData { get; set; }

        public bool IsAttributesVisibilityFeatureEnabled { get; set; }

        /// <summary>
        /// Sent as isSmartAssistantAvailable; the SmartAssistant child module property below is
        /// returned whether or not this flag is set.
        /// </summary>
        public bool IsSmartAssistantAvailable { get; set; }

        /// <summary>
        /// Like every flag here this is an auto-property that starts false, so any flag not set
        /// before PropertiesValues is read goes out as false.
        /// </summary>
        public bool IsDockedTypeEditor { get; set; }

        /// <summary>
        /// Host-to-front-end commands name the JavaScript method by string, so each name must match
        /// the front-end module exactly; a mismatch fails only at run time.
        /// </summary>
        public void RefreshApplyChangesButtonLoader(bool isWaiting)
        {
            // Sends isWaiting as the only argument after the method name; the host keeps no copy
            // of it.
            ExecutionEngine.ExecuteMethod(this, "refreshApplyChangesButtonLoader", isWaiting);
        }

        public void Refresh()
        {
            // Sends the method name alone, with no arguments.
            ExecutionEngine.ExecuteMethod(this, "refresh");
        }

        /// <summary>
        /// Forwards whether the preview data is partial, so the front end can tell partial data
        /// from full data.
        /// </summary>
        public void RefreshPreviewData(bool isPartialPreviewData)
        {
            ExecutionEngine.ExecuteMethod(this, "refreshPreviewData", isPartialPreviewData);
        }

        public void RefreshAllowedInteractions()
        {
            // Carries no arguments; within this module the allowed interactions themselves are
            // returned only through the GetAllowedInteractions query in Properties.
            ExecutionEngine.ExecuteMethod(this, "refreshAllowedInteractions");
        }

        public void RefreshSelection()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshSelection");
        }

        /// <summary>
        /// Neither this nor StopEditingSelectionName carries an argument or changes host state;
        /// each only sends its method name.
        /// </summary>
        public void StartEditingSelectionName()
        {
            ExecutionEngine.ExecuteMethod(this, "startEditingSelectionName");
        }

        public void StopEditingSelectionName()
        {
            ExecutionEngine.ExecuteMethod(this, "stopEditingSelectionName");
        }

        /// <summary>
        /// StartedGettingPreviewData and FinishedGettingPreviewData are meant to be sent as a pair
        /// around a preview data fetch.
        /// </summary>
        public void StartedGettingPreviewData()
        {
            ExecutionEngine.ExecuteMethod(this, "startedGettingPreviewData");
        }

        /// <summary>
        /// Sent with no arguments; nothing here checks that StartedGettingPreviewData came first,
        /// so the pairing rests on the callers.
        /// </summary>
        public void FinishedGettingPreviewData()
        {
            ExecutionEngine.ExecuteMethod(this, "finishedGettingPreviewData");
        }

        /// <summary>
        /// The paused flag is sent as given; pausing and resuming are two separate calls, with true
        /// and then false.
        /// </summary>
        public void SetPreviewPausedByPublish(bool paused)
        {
            ExecutionEngine.ExecuteMethod(this, "setPreviewPausedByPublish", paused);
        }

        public void SetIsEditDataAvailableForEntity(bool isAvailable)
        {
            ExecutionEngine.ExecuteMethod(this, "setIsEditDataAvailableForEntity", isAvailable);
        }

        /// <summary>
        /// subEditorCode is passed unchanged, with no check on its value here.
        /// </summary>
        public void SetSelectedSubEditor(string subEditorCode)
        {
            ExecutionEngine.ExecuteMethod(this, "setSelectedSubEditor", subEditorCode);
        }

        /// <summary>
        /// Both keys must identify a row and an attribute the front end already displays.
        /// </summary>
        public void StartCellEdition(string rowKey, string attributeKey)
        {
            // Arguments go in the order rowKey then attributeKey, the same order in which
            // CellValueChanged receives them from the script.
            ExecutionEngine.ExecuteMethod(this, "startCellEdition", rowKey, attributeKey);
        }

        public void ResetEditorContentState()
        {
            // Sends no state value, unlike the SetEditorContentState overloads below.
            ExecutionEngine.ExecuteMethod(this, "resetEditorContentState");
        }

        /// <summary>
        /// Overload without a message; the other overload also forwards an overrideMessage.
        /// </summary>
        public void SetEditorContentState(ServiceStudio.View.EditorContentState editorContentState)
        {
            // Uses the same script method name as the two-argument overload; the two differ only
            // in how many arguments follow the name.
            ExecutionEngine.ExecuteMethod(this, "setEditorContentState", editorContentState);
        }

        public void SetEditorContentState(ServiceStudio.View.EditorContentState editorContentState, ServiceStudio.View.EditorContentStateMessage overrideMessage)
        {
            ExecutionEngine.ExecuteMethod(this, "setEditorContentState", editorContentState, overrideMessage);
        }

        public void ShowSmartAssistantHelpPopover(ServiceStudio.View.SmartAssistantInteractionSource triggerSource)
        {
            // The enum value is sent as given; the script can hand a value of the same type back
            // through SmartAssistantHelpPopoverLinkClicked.
            ExecutionEngine.ExecuteMethod(this, "showSmartAssistantHelpPopover", triggerSource);
        }

        /// <summary>
        /// Child modules are looked up or created by name, and the name must match the child key
        /// used by the front end.
        /// </summary>
        public ServiceStudio.View.IDataSetSmartAssistantViewModule SmartAssistant
        {
            // Each read calls GetOrAddChildView with the child key; the concrete
            // DataSetSmartAssistantViewModule is returned only through its View-layer interface.
            get { return GetOrAddChildView<DataSetSmartAssistantViewModule>("smartAssistant"); }
        }

        public ServiceStudio.View.IToolbarViewModule Toolbar
        {
            // Typed as IToolbarViewModule, so callers cannot reach ToolbarViewModule members that
            // the interface lacks.
            get { return GetOrAddChildView<ToolbarViewModule>("toolbar"); }
        }

        /// <summary>
        /// Path of the generated script bundle the web view loads for this module.
        /// </summary>
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/DataSetEditor.view.js";

        /// <summary>
        /// Name under which the Properties object is exposed to the JavaScript side.
        /// </summary>
        protected override string NativeObjectName => "DataSetEditorView";

        /// <summary>
        /// Shares the DataSetEditor.view stem with the bundle file named in MainJsSource, while
        /// NativeObjectName uses a different name, DataSetEditorView.
        /// </summary>
        protected override string ModuleName => "DataSetEditor.view";

        /// <summary>
        /// The native object exposed to JavaScript is a Properties wrapper, so front-end calls
        /// reach this module's events.
        /// </summary>
        protected override object CreateNativeObject()
            => new Properties(this);

        /// <summary>
        /// Event names the front end may raise; each maps by camel case to an IProperties method,
        /// and a missing entry leaves that handler unreachable.
        /// </summary>
        protected override string[] Events => new string[]
        {
            "getDataSetInfo",
            "getPreviewData",
            "getAllowedInteractions",
            "getIsEditDataInsertAvailable",
            "viewMounted",
            "getFeedbackMessage",
            "addDynamicSort",
            "addFilter",
            "addFormulaButtonClicked",
            "addGroupFilter",
            "addJoin",
            "addSort",
            "addSource",
            "attributeHeaderDoubleClicked",
            "attributeNameCommitted",
            "attributeNameDoubleClicked",
            "attributeValueDoubleClicked",
            "dataSetNameClicked",
            "dataSetNameCommitted",
            "deleteFilter",
            "deleteJoin",
            "deleteSort",
            "deleteSource",
            "doLogin",
            "editDynamicSort",
            "editFilter",
            "editJoinCondition",
            "forceRefreshPreviewData",
            "gotoSource",
            "hiddenAttributesButtonClicked",
            "interactionPerformed",
            "newAttributeButtonClicked",
            "onDataLeftClickTelemetry",
            "onInterfaceRefreshed",
            "openPreferencesDialog",
            "renameDataSource",
            "reorderFilter",
            "reorderJoin",
            "reorderSort",
            "selectedEditorChanged",
            "setJoinKind",
            "setJoinSource",
            "setSortDirection",
            "setTestValue",
            "simpleInteractionPerformed",
            "trailingHiddenAttributesButtonClicked",
            "applyChangesClicked",
            "discardChangesClicked",
            "closeButtonClicked",
            "helpButtonClicked",
            "addRowClicked",
            "cellValueChanged",
            "loadMoreClicked",
            "openBinaryDataUploadDialog",
            "clearFeedbackMessage",
            "foreignKeyValueClicked",
            "openReportErrorsInTextEditor",
            "submitFeedbackLinkClicked",
            "smartAssistantHelpPopoverDismissed",
            "smartAssistantHelpPopoverLinkClicked"
        };

        /// <summary>
        /// Built anew on each read, so it reflects the current flag values when the front end asks
        /// for properties.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues => new KeyValuePair<string, object>[]
        {
            new KeyValuePair<string, object>("isNewSelectionBehaviorEnabled", IsNewSelectionBehaviorEnabled),
            new KeyValuePair<string, object>("isEditDataInitiallyAvailableForEntity", IsEditDataInitiallyAvailableForEntity),
            new KeyValuePair<string, object>("isGlobalScrollEnabled", IsGlobalScrollEnabled),
            new KeyValuePair<string, object>("isViewEntityData", IsViewEntityData),
            new KeyValuePair<string, object>("isAttributesVisibilityFeatureEnabled", IsAttributesVisibilityFeatureEnabled),
            new KeyValuePair<string, object>("isSmartAssistantAvailable", IsSmartAssistantAvailable),
            new KeyValuePair<string, object>("isDockedTypeEditor", IsDockedTypeEditor)
        };

        /// <summary>
        /// Contract the front end calls into; parameter order and types must match what the
        /// JavaScript side passes.
        /// </summary>
        internal interface IProperties
        {
            /// <summary>
            /// Members from here through GetFeedbackMessage return a value to the script; all the
            /// remaining members return void.
            /// </summary>
            ServiceStudio.View.DSDataset GetDataSetInfo();
            ServiceStudio.View.DSPreviewData GetPreviewData();
            ServiceStudio.View.DSAllowedInteractionGroup[] GetAllowedInteractions();
            /// <summary>
            /// A bool result; Properties shows how a missing subscriber becomes false.
            /// </summary>
            bool GetIsEditDataInsertAvailable();
            void ViewMounted();
            ServiceStudio.View.FeedbackMessage GetFeedbackMessage();
            void AddDynamicSort();
            void AddFilter();
            /// <summary>
            /// Keys arrive as plain strings; nothing at this layer checks that a key refers to an
            /// existing item.
            /// </summary>
            void AddFormulaButtonClicked(string attributeKey);
            void AddGroupFilter();
            void AddJoin();
            void AddSort();
            void AddSource();
            void AttributeHeaderDoubleClicked(string attributeKey);
            /// <summary>
            /// Parameter order is key first, then new name; swapping them here without changing the
            /// script would deliver the name as the key.
            /// </summary>
            void AttributeNameCommitted(string attributeKey, string newName);
            void AttributeNameDoubleClicked(string attributeKey);
            void AttributeValueDoubleClicked(string attributeKey);
            void DataSetNameClicked();
            void DataSetNameCommitted(string newName);
            void DeleteFilter(string filterKey);
            void DeleteJoin(string joinKey);
            void DeleteSort(string sortKey);
            void DeleteSource(string sourceKey);
            void DoLogin();
            void EditDynamicSort(string sortKey);
            void EditFilter(string filterKey);
            void EditJoinCondition(string joinKey);
            void ForceRefreshPreviewData();
            /// <summary>
            /// The parameter is named dsourceKey here and in the matching Properties method.
            /// </summary>
            void GotoSource(string dsourceKey);
            void HiddenAttributesButtonClicked(string pivotAttributeKey);
            /// <summary>
            /// The array of selection keys is the one extra argument compared with
            /// SimpleInteractionPerformed.
            /// </summary>
            void InteractionPerformed(string datasetKey, ServiceStudio.View.DSInteractionKind interactionType, string[] selectionKeys, string argument);
            void NewAttributeButtonClicked(string tableKey);
            void OnDataLeftClickTelemetry();
            void OnInterfaceRefreshed();
            void OpenPreferencesDialog();
            void RenameDataSource(string dsourceKey, string newName);
            /// <summary>
            /// Position values arrive as double because numbers from JavaScript are doubles.
            /// </summary>
            void ReorderFilter(string filterKey, double newPos);
            void ReorderJoin(string joinKey, double newPos);
            void ReorderSort(string sortKey, double newPos);
            void SelectedEditorChanged(string editorName);
            /// <summary>
            /// The script's value is received here already typed as DSJoinKind and is forwarded as
            /// that type.
            /// </summary>
            void SetJoinKind(string joinKey, ServiceStudio.View.DSJoinKind newKind);
            /// <summary>
            /// Takes the join key followed by the left and right source keys, in that order.
            /// </summary>
            void SetJoinSource(string joinKey, string leftKey, string rightKey);
            void SetSortDirection(string sortKey, ServiceStudio.View.DSSortDirection sortKind);
            void SetTestValue(string parameterKey, string newValue);
            void SimpleInteractionPerformed(string datasetKey, ServiceStudio.View.DSInteractionKind interactionType, string argument);
            void TrailingHiddenAttributesButtonClicked(string tableKey);
            void ApplyChangesClicked();
            void DiscardChangesClicked();
            void CloseButtonClicked();
            void HelpButtonClicked();
            void AddRowClicked();
            /// <summary>
            /// Four strings in the order row key, attribute key, initial value, new value.
            /// </summary>
            void CellValueChanged(string rowKey, string attributeKey, string initialValue, string newValue);
            void LoadMoreClicked(string attributeKey);
            void OpenBinaryDataUploadDialog(string rowKey, string attributeKey, string initialValue);
            void ClearFeedbackMessage();
            void ForeignKeyValueClicked(string attributeKey);
            void OpenReportErrorsInTextEditor();
            void SubmitFeedbackLinkClicked();
            void SmartAssistantHelpPopoverDismissed();
            /// <summary>
            /// The only member here that takes a SmartAssistantInteractionSource, the same type
            /// ShowSmartAssistantHelpPopover sends out.
            /// </summary>
            void SmartAssistantHelpPopoverLinkClicked(ServiceStudio.View.SmartAssistantInteractionSource triggerSource);
        }

        /// <summary>
        /// Each member raises the matching owner event; with no subscriber, void calls do nothing
        /// and queries return the default value.
        /// </summary>
        private class Properties : IProperties
        {
            /// <summary>
            /// Set once in the constructor and never replaced, so every call in this class reaches
            /// the same module's events.
            /// </summary>
            protected DataSetEditorViewModule Owner { get; }
            /// <summary>
            /// The owner is stored without a null check; with a null owner, each member would throw
            /// NullReferenceException when it reads Owner.
            /// </summary>
            public Properties(DataSetEditorViewModule owner)
            {
                this.Owner = owner;
            }

            /// <summary>
            /// With no subscriber, ?.Invoke() yields null and ?? default returns the type's
            /// default; with several subscribers, all of them run in order and only the last
            /// handler's return value comes back.
            /// </summary>
            public ServiceStudio.View.DSDataset GetDataSetInfo()
                => Owner.GetDataSetInfo?.Invoke() ?? default;
            public ServiceStudio.View.DSPreviewData GetPreviewData()
                => Owner.GetPreviewData?.Invoke() ?? default;
            /// <summary>
            /// Returns null when no handler is attached, the same result as a handler that returns
            /// null.
            /// </summary>
            public ServiceStudio.View.DSAllowedInteractionGroup[] GetAllowedInteractions()
                => Owner.GetAllowedInteractions?.Invoke() ?? null;
            /// <summary>
            /// Worked case: with no subscriber, ?.Invoke() gives a null bool? and ?? default turns
            /// it into false; a handler that returns true gives true.
            /// </summary>
            public bool GetIsEditDataInsertAvailable()
                => Owner.GetIsEditDataInsertAvailable?.Invoke() ?? default;
            /// <summary>
            /// Void forwarding: with no subscriber the call does nothing, and if a handler throws,
            /// the exception leaves this method and later handlers in the chain do not run.
            /// </summary>
            public void ViewMounted()
                => Owner.ViewMounted?.Invoke();
            public ServiceStudio.View.FeedbackMessage GetFeedbackMessage()
                => Owner.GetFeedbackMessage?.Invoke() ?? default;
            /// <summary>
            /// The null-conditional reads the event field once, so a handler removed between the
            /// null test and the call cannot cause a NullReferenceException here.
            /// </summary>
            public void AddDynamicSort()
                => Owner.AddDynamicSort?.Invoke();
            public void AddFilter()
                => Owner.AddFilter?.Invoke();
            public void AddFormulaButtonClicked(string attributeKey)
                => Owner.AddFormulaButtonClicked?.Invoke(attributeKey);
            public void AddGroupFilter()
                => Owner.AddGroupFilter?.Invoke();
            public void AddJoin()
                => Owner.AddJoin?.Invoke();
            public void AddSort()
                => Owner.AddSort?.Invoke();
            public void AddSource()
                => Owner.AddSource?.Invoke();
            public void AttributeHeaderDoubleClicked(string attributeKey)
                => Owner.AttributeHeaderDoubleClicked?.Invoke(attributeKey);
            /// <summary>
            /// Arguments are forwarded in the order they arrive: key first, then new name.
            /// </summary>
            public void AttributeNameCommitted(string attributeKey, string newName)
                => Owner.AttributeNameCommitted?.Invoke(attributeKey, newName);
            public void AttributeNameDoubleClicked(string attributeKey)
                => Owner.AttributeNameDoubleClicked?.Invoke(attributeKey);
            public void AttributeValueDoubleClicked(string attributeKey)
                => Owner.AttributeValueDoubleClicked?.Invoke(attributeKey);
            public void DataSetNameClicked()
                => Owner.DataSetNameClicked?.Invoke();
            public void DataSetNameCommitted(string newName)
                => Owner.DataSetNameCommitted?.Invoke(newName);
            public void DeleteFilter(string filterKey)
                => Owner.DeleteFilter?.Invoke(filterKey);
            public void DeleteJoin(string joinKey)
                => Owner.DeleteJoin?.Invoke(joinKey);
            public void DeleteSort(string sortKey)
                => Owner.DeleteSort?.Invoke(sortKey);
            public void DeleteSource(string sourceKey)
                => Owner.DeleteSource?.Invoke(sourceKey);
            public void DoLogin()
                => Owner.DoLogin?.Invoke();
            public void EditDynamicSort(string sortKey)
                => Owner.EditDynamicSort?.Invoke(sortKey);
            public void EditFilter(string filterKey)
                => Owner.EditFilter?.Invoke(filterKey);
            public void EditJoinCondition(string joinKey)
                => Owner.EditJoinCondition?.Invoke(joinKey);
            public void ForceRefreshPreviewData()
                => Owner.ForceRefreshPreviewData?.Invoke();
            public void GotoSource(string dsourceKey)
                => Owner.GotoSource?.Invoke(dsourceKey);
            public void HiddenAttributesButtonClicked(string pivotAttributeKey)
                => Owner.HiddenAttributesButtonClicked?.Invoke(pivotAttributeKey);
            /// <summary>
            /// The same selectionKeys array reference goes to every handler, so a handler that
            /// changes its elements changes what later handlers see.
            /// </summary>
            public void InteractionPerformed(string datasetKey, ServiceStudio.View.DSInteractionKind interactionType, string[] selectionKeys, string argument)
                => Owner.InteractionPerformed?.Invoke(datasetKey, interactionType, selectionKeys, argument);
            public void NewAttributeButtonClicked(string tableKey)
                => Owner.NewAttributeButtonClicked?.Invoke(tableKey);
            public void OnDataLeftClickTelemetry()
                => Owner.OnDataLeftClickTelemetry?.Invoke();
            public void OnInterfaceRefreshed()
                => Owner.OnInterfaceRefreshed?.Invoke();
            public void OpenPreferencesDialog()
                => Owner.OpenPreferencesDialog?.Invoke();
            public void RenameDataSource(string dsourceKey, string newName)
                => Owner.RenameDataSource?.Invoke(dsourceKey, newName);
            /// <summary>
            /// newPos is forwarded as a double with no rounding; for example, 2.0 reaches the
            /// handler as 2.0, and any conversion to an integer index happens there.
            /// </summary>
            public void ReorderFilter(string filterKey, double newPos)
                => Owner.ReorderFilter?.Invoke(filterKey, newPos);
            public void ReorderJoin(string joinKey, double newPos)
                => Owner.ReorderJoin?.Invoke(joinKey, newPos);
            public void ReorderSort(string sortKey, double newPos)
                => Owner.ReorderSort?.Invoke(sortKey, newPos);
            public void SelectedEditorChanged(string editorName)
                => Owner.SelectedEditorChanged?.Invoke(editorName);
            public void SetJoinKind(string joinKey, ServiceStudio.View.DSJoinKind newKind)
                => Owner.SetJoinKind?.Invoke(joinKey, newKind);
            /// <summary>
            /// The three keys are forwarded in the order join, left, right.
            /// </summary>
            public void SetJoinSource(string joinKey, string leftKey, string rightKey)
                => Owner.SetJoinSource?.Invoke(joinKey, leftKey, rightKey);
            public void SetSortDirection(string sortKey, ServiceStudio.View.DSSortDirection sortKind)
                => Owner.SetSortDirection?.Invoke(sortKey, sortKind);
            public void SetTestValue(string parameterKey, string newValue)
                => Owner.SetTestValue?.Invoke(parameterKey, newValue);
            public void SimpleInteractionPerformed(string datasetKey, ServiceStudio.View.DSInteractionKind interactionType, string argument)
                => Owner.SimpleInteractionPerformed?.Invoke(datasetKey, interactionType, argument);
            public void TrailingHiddenAttributesButtonClicked(string tableKey)
                => Owner.TrailingHiddenAttributesButtonClicked?.Invoke(tableKey);
            public void ApplyChangesClicked()
                => Owner.ApplyChangesClicked?.Invoke();
            public void DiscardChangesClicked()
                => Owner.DiscardChangesClicked?.Invoke();
            public void CloseButtonClicked()
                => Owner.CloseButtonClicked?.Invoke();
            public void HelpButtonClicked()
                => Owner.HelpButtonClicked?.Invoke();
            public void AddRowClicked()
                => Owner.AddRowClicked?.Invoke();
            /// <summary>
            /// Both values are passed even when they are equal; this layer does not compare them.
            /// </summary>
            public void CellValueChanged(string rowKey, string attributeKey, string initialValue, string newValue)
                => Owner.CellValueChanged?.Invoke(rowKey, attributeKey, initialValue, newValue);
            public void LoadMoreClicked(string attributeKey)
                => Owner.LoadMoreClicked?.Invoke(attributeKey);
            public void OpenBinaryDataUploadDialog(string rowKey, string attributeKey, string initialValue)
                => Owner.OpenBinaryDataUploadDialog?.Invoke(rowKey, attributeKey, initialValue);
            public void ClearFeedbackMessage()
                => Owner.ClearFeedbackMessage?.Invoke();
            public void ForeignKeyValueClicked(string attributeKey)
                => Owner.ForeignKeyValueClicked?.Invoke(attributeKey);
            public void OpenReportErrorsInTextEditor()
                => Owner.OpenReportErrorsInTextEditor?.Invoke();
            public void SubmitFeedbackLinkClicked()
                => Owner.SubmitFeedbackLinkClicked?.Invoke();
            public void SmartAssistantHelpPopoverDismissed()
                => Owner.SmartAssistantHelpPopoverDismissed?.Invoke();
            /// <summary>
            /// The last forwarder; like every void member here, it returns without effect when no
            /// one subscribes.
            /// </summary>
            public void SmartAssistantHelpPopoverLinkClicked(ServiceStudio.View.SmartAssistantInteractionSource triggerSource)
                => Owner.SmartAssistantHelpPopoverLinkClicked?.Invoke(triggerSource);
        }
    }
}
