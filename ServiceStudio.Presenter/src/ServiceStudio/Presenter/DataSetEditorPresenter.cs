/*
 * Presents a data set for editing and previewing, and keeps the view's selection in step with the
 * model. The constructor builds a pending-change cache from the login info and the first entity
 * the query uses. It then builds the view data and creates the natural-language assistant only
 * when its conditions hold. After that it subscribes to tenant, eSpace and settings events and
 * loads the view. Selection moves between the view's string keys and model objects through
 * InnerSelection. Dispose undoes the subscriptions, may save pending changes, marks the instance
 * disposed under the shared queue lock and cancels outstanding work.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BridaNia.Communication.Identity.Login;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.EditData;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DataSetSmartAssistant;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using EditDataTelemetry = ServiceStudio.Presenter.EditData.EditDataTelemetry;

namespace ServiceStudio.Presenter
{
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.Model.Plugins;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.AI;
    using ServiceStudio.Presenter.DataSetSmartAssistant.Telemetry;
    using ServiceStudio.ProcessWatcher;
    using FeedbackMessage = ServiceStudio.View.FeedbackMessage;

    public partial class DataSetEditorPresenter : AbstractCanvasEditorPresenter, IDataSetEditorPresenter, IPendingStateProvider
    {
        #region Properties & fields

        /// <summary>
        /// A single cell with an empty value; because it is static, every presenter instance shares
        /// this one object.
        /// </summary>
        private static readonly DSCellData EmptyCell = new DSCellData
        {
            value = string.Empty
        };

        #region Constructors

        private readonly IDataSetEditorView view;
        private readonly AbstractDataSet dataSet; // our DataSet
        // An identifier for access control.
        private readonly object syncLock = new object();
        /// <summary>
        /// Keyed by string; held per presenter and never replaced, since the field is readonly.
        /// </summary>
        private readonly IDictionary<string, AttributeState> attributeStates = new Dictionary<string, AttributeState>();
        private readonly IDictionary<string, AbstractEntityAttribute> currentAttributes = new Dictionary<string, AbstractEntityAttribute>(); // cache of current attribute informations
        /// <summary>
        /// Keyed by a pair of strings; ConcurrentDictionary lets several threads read and write it
        /// without an outside lock.
        /// </summary>
        private readonly ConcurrentDictionary<ValueTuple<string, string>, string> cachedValueByKeyPair = new ConcurrentDictionary<ValueTuple<string, string>, string>();
        private const string DataSetEditorToolbarKey = "DataSetEditorToolbar";
        /// <summary>
        /// Created once in the constructor from the owner eSpace, the login user and host (either
        /// may be null) and the first query entity's key.
        /// </summary>
        internal PendingChangeCache PendingChanges;
        /// <summary>
        /// Stays null unless the constructor's merge, view-entity-data and feature checks all pass,
        /// so callers must tolerate null.
        /// </summary>
        private readonly INaturalLanguagePresenter nl2AggAssistant;
        private bool isDisposed;
        private bool isGettingData;

        private string currentSearchText = string.Empty; // Search string
        private int activeSubEditorIndex;
        internal AggregationContext CommitResult;
        private bool isPreviewLoading;
        private bool isDatasetStale;
        private bool isEditDataAvailable;
        internal readonly IDataSetEditionTelemetryManager telemetryManager;

        protected readonly IToolbarPresenter datasetToolbarPresenter;

        private Action<string> nameEdited;
        private Action closeButtonClicked;
        private Action helpButtonClicked;
        private bool isPopedInState;
        private readonly ExecutedSQLPropertyDescriptor executedSqlProperty;

        private const int DefaultRowCount = 101;
        private const string AddSourceLabel = "Add Source";
        private const string AddFilterLabel = "Add Filter";
        private const string AddSortLabel = "Add Sort";
        private const string AddRowLabel = "Add Row";
        private const string AddDynamicSortLabel = "Add Dynamic Sort";
        private const string SortAscendingLabel = "Sort A→Z";
        private const string SortDescendingLabel = "Sort Z→A";
        private const string RemoveLabel = "Remove";
        private const string HideLabel = "Hide";
        private const string HideSelectedAttributesLabel = "Hide selected attributes";
        private const string HideOthersLabel = "Hide others";
        private const string RefreshPreviewDataLabel = "Refresh preview data";
        private const string FilterLabel = "Filter...";
        private const string FilterByLabel = "Filter by:";
        private const string FilterGroupLabel = "Filter Group...";
        private const string GroupBySelectedAttributesLabel = "Group by selected attributes";
        private const string GroupByYearLabel = "Group by year";
        private const string EditFormulaLabel = "Edit formula...";
        private const string NewAttributeLabel = "New attribute";
        private const string ApplyingChangesLabel = "Applying changes";

        private static readonly TraceSwitch traceSwitch;
        /// <summary>
        /// This flag, the queue and the two maps below are static, so every presenter instance
        /// shares them, unlike the per-instance token sources.
        /// </summary>
        private static bool isWorkerRunning;
        /// <summary>
        /// Dispose locks on this queue to set isDisposed, so the queue also serves as a lock
        /// object.
        /// </summary>
        private static readonly Queue<Action<CancellationToken>> pendingActions = new Queue<Action<CancellationToken>>();
        private static readonly Dictionary<Action<CancellationToken>, DataSetEditorPresenter> actionOwners = new Dictionary<Action<CancellationToken>, DataSetEditorPresenter>();
        private static readonly Dictionary<Action<CancellationToken>, CancellationTokenSource> actionCancellationSources = new Dictionary<Action<CancellationToken>, CancellationTokenSource>();
        /// <summary>
        /// Used as a concurrent set: only the keys matter and the byte value carries nothing;
        /// Dispose cancels and then disposes each key.
        /// </summary>
        private ConcurrentDictionary<CancellationTokenSource, byte> activeTokenSources = new ConcurrentDictionary<CancellationTokenSource, byte>();
        private Action pendingCompletion;
        private Action pendingRefresh;
        private readonly object mergeLock = new object();
        private readonly object commandLock = new object();
        private FeedbackMessage feedbackMessage;
        private const string ChooseFileLabel = "Choose a file";
        private const int MaxUploadFileSizeInMB = 10;
        /// <summary>
        /// Equals MaxUploadFileSizeInMB in bytes: 10 × 1024 × 1024 = 10485760.
        /// </summary>
        private const int MaxUploadFileSize = 10485760;

        protected DSDataset datasetVO;
        private DSPreviewData previewData;
        private long lastRowVersion = -1L;
        private long lastPreviewVersion = -1L;
        private readonly IDictionary<string, AbstractObject> objectsByKey = new Dictionary<string, AbstractObject>();
        private readonly IDictionary<string, Tuple<long, object>> cachedPreviewRows = new Dictionary<string, Tuple<long, object>>();
        protected const string RowInteractionsKey = "row-interactions";

        private static readonly Type[] combineSourceTypes;
        private static readonly Type[] filterTypes;
        private static readonly Type[] sortTypes;
        private static readonly Pair<AggregationType, InteractionKind>[] aggregationInteractionPairs;
        private const int MaxSuggestions = 5;
        private static readonly AttributeValueSuggestion dateSuggestion;
        private static readonly AttributeValueSuggestion defaultSuggestion;
        private static readonly AttributeValueSuggestion emptySuggestion;
        private static readonly AttributeValueSuggestion[] dateSuggestions;
        private static readonly AttributeValueSuggestion[] mandatorySuggestions;
        private HashSet<string> attributeKeys = new HashSet<string>();

        /// <summary>
        /// Wires model, view and services together; the event subscriptions made here must match
        /// the unsubscriptions in Dispose.
        /// </summary>
        public DataSetEditorPresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, IDataSetEditorView view, AbstractDataSet dataSet, IDataSetEditionTelemetryManager telemetryManager) : base(id, parentPresenter, mergeContext, view)
        {
            // The null-conditional leaves chainInfo null when no communications provider exists,
            // and the cache then gets null user and host names.
            IExtendedLoginInfo chainInfo = ((ITopLevelPresenter)Aggregator).ServerCommunicationsProvider?.LoginInfo;

            // FirstOrDefault yields null for a query with no entities, so the entity key passed
            // below becomes null instead of throwing.
            AbstractEntity entity = dataSet.EntitiesUsedInQuery.FirstOrDefault();

            PendingChanges = new PendingChangeCache(
                dataSet.OwnerESpace,
                chainInfo?.UserName,
                chainInfo?.HostInfo?.HostName,
                entity?.Key.AsGuid.ToString());

            this.view = view;
            this.dataSet = dataSet;
            this.telemetryManager = telemetryManager;

            datasetVO = BuildDatasetView(dataSet);
            executedSqlProperty = new ExecutedSQLPropertyDescriptor();

            // This check reads the MergeContext property, while the tenant check below reads the
            // constructor parameter.
            if (MergeContextExtensions.IsNone(MergeContext) && !IsViewEntityData
                && ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.AI_NL2Agg)
            {
                nl2AggAssistant = PresenterFactory.Current.CreateDataSetSmartAssistantPresenter(this, view, dataSet, telemetryManager);
            }
            
            // Tenant events are only subscribed outside a merge; Dispose still removes the
            // handler, and removing a handler that was never added does nothing.
            if (MergeContextExtensions.IsNone(mergeContext))
            {
                TestTenantsManager testTenantsMgr = Aggregator.TenantsManager;
                testTenantsMgr.TestTenantChanged += RefreshForESpaceEntities;
                testTenantsMgr.InvalidateTenantsFor(dataSet.OwnerESpace);
            }
            
            // A static event keeps a reference to this presenter until Dispose removes the
            // handler.
            ESpace.UserProviderESpaceKeyPropertyDescriptor.ValueChanged += HandleESpaceChanged;
            Settings.Instance.PropertyChanged += OnSettingsPropertyChanged;
            
            BindViewEvents(datasetVO);

            view.Load();

            isPreviewLoading = false;
            isDatasetStale = false;

            // Read after view.Load, so the view has finished loading when it reports availability.
            isEditDataAvailable = view.IsEditDataInitiallyAvailableForEntity;

            if (datasetVO.isViewEntityData)
            {
                EditDataTelemetry.TrackPreviewStartup(GetHashCode(), ParentPresenter.TopLevelPresenter, ObjectInEdition);
            }

            datasetToolbarPresenter = PresenterFactory.Current.CreateToolbarPresenter(view.Toolbar.View, ToolbarSize.Regular, ToolbarType.Horizontal, ToolbarSubMenuPosition.Row);
            // Docked unless both the popup setting and the detach/attach feature are on; for
            // example, popup setting true with the feature on gives false and a popup window, and
            // any other combination gives true.
            view.IsDockedTypeEditor = IsPopedIn = !Settings.Instance.ShowAggregatesInPopupWindow ||
                                                  !FeaturesProvider.Values.AggregatesEditor_DetachAttach;
        }

        #endregion

        /// <summary>
        /// Handlers are stored in the nameEdited field.
        /// </summary>
        public event Action<string> SelectedSubEditorChanged
        {
            add { nameEdited += value; }
            remove { nameEdited -= value; }
        }

        public event Action CloseButtonClicked
        {
            add { closeButtonClicked += value; }
            remove { closeButtonClicked -= value; }
        }

        public event Action HelpButtonClicked
        {
            add { helpButtonClicked += value; }
            remove { helpButtonClicked -= value; }
        }

        public bool IsPopedIn
        {
            get { return isPopedInState; }
            private set { isPopedInState = value; }
        }

        public override AbstractObject ObjectInEdition { get { return dataSet; } }

        public ExecutedSQLPropertyDescriptor ExecutedSQLProperty { get { return executedSqlProperty; } }

        public override bool IsLoaded
        {
            get
            {
                return view.IsViewLoaded;
            }
        }

        public override bool SupportsInPlaceTextEditing { get { return true; } }

        protected override bool InnerShouldStoreState { get { return true; } }

        public override InteractionType ShortcutKeysInteractionType { get { return InteractionType.DataSetEditor; } }

        public override InteractionType ContextMenuInteractionType { get { return InteractionType.None; } }

        public override TextSelection TextSelection
        {
            // Always null, and the setter discards any value given to it.
            get { return null; }
            set { }
        }

        /// <summary>
        /// Resolution order: text selection mode returns the presenter itself; otherwise the
        /// current inner selection is converted against the data set; null means nothing is
        /// selected.
        /// </summary>
        public override ICommandTarget CommandTarget
        {
            get
            {
                if (IsInTextSelectionMode)
                    return this;

                var innerSelection = InnerSelection;

                if (!innerSelection.IsEmpty())
                    return innerSelection.ToCommandTarget(dataSet);

                return null;
            }
        }

        /// <summary>
        /// Merges defer to the base help id; otherwise the id depends on whether the entity is in
        /// edit-data mode.
        /// </summary>
        public override int HelpId
        {
            get
            {
                if (MergeContextExtensions.IsMerge(MergeContext))
                    return base.HelpId;

                if (DataSetEditDataUtils.IsEntityOnEditDataMode(TopLevelPresenter, dataSet))
                {
                    return 30408;
                }
                else
                {
                    return 17202;
                }
            }
        }

        protected override IEnumerable<ICommandTarget> InnerSelection
        {
            get
            {
                // The view exposes selection as key strings; each is resolved through GetObject,
                // and keys that resolve to null are dropped.
                var selectedObjects = view.SelectedObjects;

                if (selectedObjects != null && selectedObjects.Any())
                    return selectedObjects.Select(GetObject<AbstractObject>).WhereNotNull().ToArray();

                return Enumerable.Empty<ICommandTarget>();
            }
            set
            {
                if (!MergeContextExtensions.IsMerge(MergeContext))
                {
                    // Hidden attributes are made visible before they are selected, except in a
                    // merge.
                    var attributes = value.OfType<AttributeReference>().Where(a => !a.IsVisible);
                    // Outside a merge, hidden attribute references are shown before selection so
                    // that the view can display them.
                    if (attributes.Any())
                    {
                        DataSetEditorCommands.ShowAttributes(GetPresenterContext(), attributes, false);
                    }
                }

                var objectSelection = value.OfType<AbstractObject>();

                if (MergeContextExtensions.IsNone(MergeContext))
                {
                    // Outside a merge, an empty selection falls back to the data set itself; for
                    // example, selecting nothing yields just the data set's key.
                    objectSelection = objectSelection.DefaultIfEmpty(dataSet);
                }

                var newSelection = objectSelection.Select(p => p.Key.ToString()).ToArray();

                // SequenceEqual compares order as well, so the same keys in a different order
                // still count as a change and trigger a refresh.
                if (newSelection.SequenceEqual(view.SelectedObjects))
                    return;

                view.SelectedObjects = newSelection;

                view.RefreshSelection();
            }
        }

        /// <summary>
        /// Only these data set, table, attribute, filter, source, join, parameter and sort kinds
        /// are shown in this editor.
        /// </summary>
        public override bool CanDisplayKind(AbstractObjectKind kind)
        {
            return kind.IsOneOf(
                AbstractDataSetKind<DataSet.Kind>.Instance,
                AbstractDataSetKind<ViewEntityDataDataSet.Kind>.Instance,
                AbstractDataSetKind<WebScreenDataSet.Kind>.Instance,
                AbstractDataTableKind<ServiceStudio.Model.DataTable.Kind>.Instance,
                AbstractObjectKind<AttributeReference.Kind>.Instance,
                AbstractObjectKind<CalculatedAttribute.Kind>.Instance,
                AbstractObjectKind<GroupByAttribute.Kind>.Instance,
                AbstractObjectKind<AggregateAttribute.Kind>.Instance,
                AbstractObjectKind<Filter.Kind>.Instance,
                AbstractObjectKind<DataSource.Kind>.Instance,
                AbstractObjectKind<JoinCondition.Kind>.Instance,
                AbstractTableOperationKind<AddSource.Kind>.Instance,
                AbstractObjectKind<DataSetImplicitParameter.Kind>.Instance,
                AbstractObjectKind<AttributeSort.Kind>.Instance
               );
        }

        /// <summary>
        /// The property argument is ignored; only the data set itself matches, so its children
        /// report false.
        /// </summary>
        public override bool IsInEdition(AbstractObject obj, PropertyDescriptor prop)
        {
            return obj == ObjectInEdition;
        }

        /// <summary>
        /// Any descendant of the edited data set counts as shown.
        /// </summary>
        public override bool IsShown(AbstractObject obj)
        {
            return obj.IsChildOf(dataSet);
        }

        public void ShowSubEditor(string subeditor)
        {
            view.SetSelectedSubEditor(subeditor);
        }

        public override void StartInPlaceTextEditingOnSelectedObject()
        {
            view.StartEditingSelectionName();
        }

        /// <summary>
        /// Calls the base first, then drops subscriptions, saves pending edits, flags disposal and
        /// cancels work.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (Aggregator.TenantsManager != null)
                Aggregator.TenantsManager.TestTenantChanged -= RefreshForESpaceEntities;

            // Pending edits are written out only when edit data is available for the current
            // entity.
            if (IsEditDataAvailableForCurrentEntity())
            {
                PendingChanges.Save();
            }

            Settings.Instance.PropertyChanged -= OnSettingsPropertyChanged;

            ESpace.UserProviderESpaceKeyPropertyDescriptor.ValueChanged -= HandleESpaceChanged;
            
            // Setting the flag under the shared queue lock keeps it consistent with any code that
            // reads the queue under the same lock.
            lock (pendingActions)
            {
                isDisposed = true;
            }
            
            // Each source is cancelled before it is disposed, so listeners see the cancellation.
            activeTokenSources.Keys.Apply(
                cts =>
                {
                    cts.Cancel();
                    cts.Dispose();
                });

            CancelAllWork();

            // The editing telemetry session ends only when the data set is loaded and the AI
            // feature is on; the null-conditionals cover an absent manager or assistant.
            if (dataSet.IsLoaded && FeaturesProvider.Values.AI_NL2Agg)
            {
                telemetryManager?.EndEdition(nl2AggAssistant?.SessionId);
            }
        }

        #endregion

        /// <summary>
        /// Discards pending changes for the given attribute ids and then rebuilds the preview from
        /// the current table.
        /// </summary>
        private void SetSelectedAttributes(IEnumerable<string> attributeIds)
        {
            PendingChanges.DiscardAll(attributeIds);
            RefreshPreview(datasetVO.table);
        }

        private void ReplaceAttributes(IEnumerable<string> attributes)
        {
            int hashCode = GetHashCode();
            AbstractObject objectInEdition = ObjectInEdition;
            PendingChangeCache pendingChanges = PendingChanges;
            IEnumerable<string> srcAttributes = attributes;

            // Telemetry is recorded before the changes are marked submitted, so it sees the cache
            // as it stood before submission.
            EditDataTelemetry.TrackRecordAttributes(hashCode, objectInEdition, pendingChanges, srcAttributes);
            PendingChanges.MarkAllSubmitted(attributes);

            RefreshPreview(datasetVO.table);
        }

        /// <summary>
        /// Works like the InnerSelection setter but without the data set fallback or the showing of
        /// hidden attributes; an identical sequence skips the view refresh.
        /// </summary>
        private void SyncSelectedObjects(IEnumerable<string> selection)
        {
            bool selectionsAreEqual = selection.SequenceEqual(view.SelectedObjects);

            if (selectionsAreEqual)
                return;

            view.SelectedObjects = selection.ToArray();

            view.RefreshSelection();
        }
    }
}
