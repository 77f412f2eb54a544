/*
 * Drives a dialog that manages a module's references: it loads reference data in the background,
 * shows it as a filterable list and a tree of matched elements, and commits the user's checked
 * changes. StartProcessing runs the initial load on a task, which reports signature progress and
 * then decoration progress into one loading percentage; the list search and list mode handlers
 * wait for those tasks before acting. Picking a list item loads that reference, makes its match
 * the tree root and recomputes the tree filter and details pane. Refresh All and Apply both go
 * through a guard that lets only one of them run at a time. Telemetry values gather in one shared
 * parameter set that is sent on Cancel or at the end of Apply.
 */
using BridaNia.Model.Presenter;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Common;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.Forge;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using ServiceStudio.UserSettings;
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Presenter
{
    public class AddRemoveReferencesPresenter : AbstractPresenter, IAddRemoveReferencesPresenter, IReferenceTreeModeProvider
    {
        /// <summary>
        /// Ceiling for the signature-loading share of the progress bar; OnDecoratingProgress fills
        /// the range from wherever signature loading stopped up to 100.
        /// </summary>
        const int SIGNATURE_LOADING_PERCENTAGE = 80;

        const string SELECTING_MODULE_TEXT = "Selecting Module";
        const string REFRESHING_REFERENCES_TEXT = "Refreshing References";
        const string FETCHING_DATA_TEXT = "Fetching Data ...";
        const string LOADING_ERROR_TEXT = "An error has occured.";
        const string FILTER_ALL_TEXT = "All";
        const string FILTER_IN_USE_TEXT = "In use";
        const string FILTER_MODIFIED_OR_MISSING_TEXT = "Modified or missing";

        public event Action Applied;
        public event Action ApplyFailed;
        public event Action FinishedProcessing;
        public event Action CommandsAvailabilityChanged;

        public IReferenceTreePresenter ReferenceTreePresenter { get; private set; }
        public IReferenceListPresenter ReferenceListPresenter { get; private set; }

        public override int HelpId => 30227;

        /// <summary>
        /// Commands are enabled only after the list has loaded, while no single reference is
        /// loading, and while no main operation is running or finished; once Apply succeeds,
        /// IsOperationFinished keeps this false.
        /// </summary>
        public bool HasCommandsAvailable
        {
            get
            {
                return IsReferenceListLoaded && !IsLoadingReference && !(IsExecutingMainOperation || IsOperationFinished);
            }
        }

        /// <summary>
        /// The setter raises CommandsAvailabilityChanged only when the value actually flips, so
        /// repeated toolbar refreshes with an unchanged result do not notify listeners.
        /// </summary>
        public bool CanRefreshAll
        {
            get { return _canRefreshAll; }
            protected set
            {
                if (value != _canRefreshAll)
                {
                    _canRefreshAll = value;
                    CommandsAvailabilityChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Changing the mode refreshes the view's mode and forces the list to redraw, because the
        /// list's visibility filters read ReferenceListMode each time they are called.
        /// </summary>
        public ReferenceListMode ReferenceListMode
        {
            get { return _referenceListMode; }
            set
            {
                if (_referenceListMode != value)
                {
                    _referenceListMode = value;
                    _view.RefreshReferenceListMode();
                    ReferenceListPresenter.ForceRefreshView();
                }
            }
        }

        /// <summary>
        /// Keeps the tree presenter's selected filter button in step with the mode, mapped through
        /// ParseButtonIdFromMode (ShowAll 0, ShowOnlyUsed 1, ShowOnlyModifiedAndMissing 2).
        /// </summary>
        public ReferenceTreeMode ReferenceTreeMode
        {
            get { return _referenceTreeMode; }
            protected set
            {
                if (_referenceTreeMode != value)
                {
                    _referenceTreeMode = value;
                    ReferenceTreePresenter.SelectedButtonGroupFilter = ParseButtonIdFromMode(_referenceTreeMode);
                }
            }
        }
        
        /// <summary>
        /// Holds the tasks started by StartProcessing; OnListSearchChanged and
        /// OnReferenceListModeChanged pass this array to ContinueWhenAll, so it has to be set
        /// before those view events fire.
        /// </summary>
        protected Task[] InitialProcessingTasks
        {
            get { return _initialProcessingTasks; }
            set { _initialProcessingTasks = value; }
        }

        /// <summary>
        /// Together with TryExecuteMainOperation, this flag keeps Refresh All and Apply from
        /// overlapping, and changing it re-evaluates HasCommandsAvailable through
        /// CommandsAvailabilityChanged.
        /// </summary>
        protected bool IsExecutingMainOperation
        {
            get
            {
                return _isExecutingMainOperation;
            }
            set
            {
                if (value != _isExecutingMainOperation)
                {
                    _isExecutingMainOperation = value;
                    CommandsAvailabilityChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// True while OnSelectedReferenceChanged loads the selected reference into the tree;
        /// CanBeClosed and HasCommandsAvailable both return false during that time.
        /// </summary>
        protected virtual bool IsLoadingReference
        {
            get
            {
                return _isLoadingReference;
            }
            set
            {
                if (value != _isLoadingReference)
                {
                    _isLoadingReference = value;
                    CommandsAvailabilityChanged?.Invoke();
                }
            }
        }

        protected bool IsReferenceListLoaded
        {
            get
            {
                return _isReferenceListLoaded;
            }

            set
            {
                if (value != _isReferenceListLoaded)
                {
                    _isReferenceListLoaded = value;
                    CommandsAvailabilityChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Set once an Apply ends, whether or not it succeeded; it makes HasCommandsAvailable false
        /// from then on.
        /// </summary>
        bool IsOperationFinished
        {
            get
            {
                return _isOperationFinished;
            }
            set
            {
                if (value != _isOperationFinished)
                {
                    _isOperationFinished = value;
                    CommandsAvailabilityChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// The result is handed to the list presenter once, during setup, so library modules get
        /// the stricter IsVisibleInLibraryModule rule for the whole life of the dialog.
        /// </summary>
        Func<ListItem<IReferenceWrapper>, bool> ReferenceListItemFilter
        {
            get
            {
                if (OwnerESpace.IsLibraryEspace)
                {
                    return IsVisibleInLibraryModule;
                }
                return IsVisibleInList;
            }
        }

        string ReferencesHostname => referencesManager.Hostname;

        /// <summary>
        /// Button ids come from ParseButtonIdFromMode, so ParseModeFromButtonId can turn a clicked
        /// id back into the same tree mode.
        /// </summary>
        readonly ServiceStudio.View.ButtonGroupFilter[] filterButtons = new[]
        {
            new ServiceStudio.View.ButtonGroupFilter() { id = ParseButtonIdFromMode(ReferenceTreeMode.ShowAll), text = FILTER_ALL_TEXT },
            new ServiceStudio.View.ButtonGroupFilter() { id = ParseButtonIdFromMode(ReferenceTreeMode.ShowOnlyUsed), text = FILTER_IN_USE_TEXT },
            new ServiceStudio.View.ButtonGroupFilter() { id = ParseButtonIdFromMode(ReferenceTreeMode.ShowOnlyModifiedAndMissing), text = FILTER_MODIFIED_OR_MISSING_TEXT }
        };

        protected readonly ReferencesManager referencesManager;
        readonly ObjectKey _initialReferenceKey;
        readonly IAddRemoveReferencesView _view;
        /// <summary>
        /// True when the dialog was opened for one specific reference (a non-null initial key); it
        /// turns off the list search focus and is passed to the tree presenter.
        /// </summary>
        readonly bool _isManageReferencesScoped;

        bool _isReferenceListLoaded;
        bool _isLoadingReference = false;
        bool _isExecutingMainOperation = false;
        bool _canRefreshAll;
        bool _isOperationFinished;
        bool _isReferenceListSearchFocused;
        /// <summary>
        /// Set just before the commit command runs, so InnerRefreshView stops refreshing child
        /// presenters while and after the changes are committed.
        /// </summary>
        bool _changesCommitted;
        /// <summary>
        /// Comes from the disableRefreshAllOnStart constructor argument and blocks Refresh All
        /// until the first reference change after processing has finished.
        /// </summary>
        bool _refreshAllNotAvailableInitially;
        /// <summary>
        /// Once set, SendProgressToView stops writing percentage messages, so a late progress
        /// callback cannot overwrite the Loaded state.
        /// </summary>
        bool _loadingFinished;

        /// <summary>
        /// Set in the finally block of RunInitialProcessing; Dispose releases the references
        /// manager only when this is true, and OnReferencesChanged waits for it before lifting the
        /// initial Refresh All block.
        /// </summary>
        protected bool processingFinished;
        CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        DetailsPaneInfo _detailsPaneInfo;
        ReferenceListMode _referenceListMode;
        ReferenceTreeMode _referenceTreeMode = ReferenceTreeMode.ShowAll;
        /// <summary>
        /// Application keys of references the user has clicked; being a set, repeated clicks on one
        /// application count once in the final telemetry.
        /// </summary>
        readonly HashSet<ObjectKey> _checkedApplications = new HashSet<ObjectKey>();
        /// <summary>
        /// Lets a repeated user selection of the same list item be skipped, while programmatic
        /// reselection still goes through.
        /// </summary>
        ListItem<IReferenceWrapper> _lastSelectedReferenceListItem;
        string _listFilter;
        /// <summary>
        /// Latest value typed in the search box; it is compared with _listFilter only after the
        /// initial tasks finish, so a series of quick edits ends up applying just the newest one.
        /// </summary>
        string _newListFilter;
        ReferenceListMode _newReferenceListMode;
        IAggregatorPresenter _aggregatorPresenter;
        Task[] _initialProcessingTasks;

        /// <summary>
        /// Weight and base of the current signature-loading stage; OnLoadingSignaturesProgress adds
        /// the previous weight to the base each time a new stage starts at current == 1.
        /// </summary>
        int _currentStageWeight;
        int _currentStageBaseLevel;
        /// <summary>
        /// Last signature percentage reached; decoration progress starts from this value instead of
        /// from zero.
        /// </summary>
        protected int signatureLastProgress;
        /// <summary>
        /// Starts at 0, so a first progress report of 0% is never sent and the initial fetching
        /// message stays on screen.
        /// </summary>
        protected int lastPercentageSentToView;
        TelemetryParameters _telemetryParameters = new TelemetryParameters();

        /// <summary>
        /// Identifies this dialog session in missing-entities banner tracking and in the feedback
        /// flow opened from the banner link.
        /// </summary>
        readonly Guid _sessionId = Guid.NewGuid();
        Random _random = new Random();

        /// <summary>
        /// Full construction path: it wires the view events, creates the list and tree presenters,
        /// loads the view and subscribes the dimension handlers. The list presenter has to exist
        /// before SetReferenceListLoading runs, because that call writes to it.
        /// </summary>
        public AddRemoveReferencesPresenter(string id, IAggregatorPresenter aggregatorPresenter, IPresenter parentPresenter, IAddRemoveReferencesView view, ReferencesManager referencesManager, ObjectKey initialReferenceKey, bool withLoadedRefs, ReferenceListMode referenceListMode, bool disableRefreshAllOnStart)
            : this(id, aggregatorPresenter, parentPresenter, view, referencesManager, initialReferenceKey, referenceListMode)
        {
            this._refreshAllNotAvailableInitially = disableRefreshAllOnStart;
            // The handlers, including GetReferenceListMode, are subscribed before view.Load and
            // RefreshReferenceListMode, so the view can already query the presenter while it
            // loads.
            InitializeView();

            view.IsLibraryModule = OwnerESpace.IsLibraryEspace;
            view.IsFeedbackDisabled = UserSettings.Settings.Instance.IsFeedbackDisabled;
            view.ReferenceListSearchFocus = !_isManageReferencesScoped;
            SetupReferenceListPresenter(withLoadedRefs);
            SetupReferenceTreePresenter();
            view.Load();
            view.RefreshReferenceListMode();

            view.DimensionsChanged += OnAddRemoveReferencesViewDimensionsChanged;
            view.GetDimensions += OnAddRemoveReferencesViewGetDimensions;
            // Shows the fetching message until progress callbacks replace it with a percentage.
            SetReferenceListLoading(FETCHING_DATA_TEXT);
        }

        /// <summary>
        /// Variant with no parent presenter: the aggregator becomes the top-level presenter, and
        /// the feedback setting and dimension persistence are not wired.
        /// </summary>
        public AddRemoveReferencesPresenter(string id, IAggregatorPresenter aggregatorPresenter, IAddRemoveReferencesView view, ReferencesManager referencesManager, ObjectKey initialReferenceKey, bool withLoadedRefs, ReferenceListMode referenceListMode)
            : this(id, aggregatorPresenter, null, view, referencesManager, initialReferenceKey, referenceListMode)
        {
            SetTopLevelPresenter(aggregatorPresenter);
            InitializeView();

            view.IsLibraryModule = OwnerESpace.IsLibraryEspace;
            view.ReferenceListSearchFocus = !_isManageReferencesScoped;
            SetupReferenceListPresenter(withLoadedRefs);
            SetupReferenceTreePresenter();
            view.Load();
            view.RefreshReferenceListMode();

            SetReferenceListLoading(FETCHING_DATA_TEXT);
        }

        /// <summary>
        /// Shared field setup for both public constructors; the rest of construction depends on the
        /// view that each public constructor receives.
        /// </summary>
        private AddRemoveReferencesPresenter(string id, IAggregatorPresenter aggregatorPresenter, IPresenter parentPresenter, IAddRemoveReferencesView view, ReferencesManager referencesManager, ObjectKey initialReferenceKey, ReferenceListMode referenceListMode)
            : base(id, parentPresenter, MergeContext.None, view)
        {
            this.referencesManager = referencesManager;
            _view = view;
            _initialReferenceKey = initialReferenceKey;
            _referenceListMode = referenceListMode;
            _aggregatorPresenter = aggregatorPresenter;
            // A non-null initial key puts the dialog into the scoped mode used by the view focus
            // and the tree presenter.
            _isManageReferencesScoped = initialReferenceKey != null;
        }

        /// <summary>
        /// Closing is refused while a single reference is loading or while Refresh All or Apply is
        /// running.
        /// </summary>
        public bool CanBeClosed()
        {
            return IsLoadingReference == false && IsExecutingMainOperation == false;
        }

        /// <summary>
        /// Runs RunInitialProcessing on the task runner through the aggregator's SerializedRunner
        /// with the presenter's cancellation token, and stores the resulting task as a one-element
        /// array. Later list search and list mode changes wait on that array.
        /// </summary>
        public void StartProcessing(bool refManagerAlreadyInitialized, TimeSpan timeToLogin, bool forceCheckInitialReference)
        {
            TimeSpan? preProcessingTime = TimeSpan.Zero;

            // Execute the heavy logic in a task and aggregate all tasks together
            InitialProcessingTasks = ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run(() => _aggregatorPresenter.SerializedRunner.Do("RunInitialProcessing", () =>
                RunInitialProcessing(
                    refManagerAlreadyInitialized,
                    timeToLogin,
                    forceCheckInitialReference,
                    out preProcessingTime)
                ), _cancellationTokenSource.Token).ToEnumerable().ToArray();
        }

        /// <summary>
        /// Loads references unless they are already loaded, then decorates the list and refreshes
        /// the toolbar, with a cancellation check in between. The finally block always marks
        /// processing as finished, raises FinishedProcessing and records the startup telemetry,
        /// including after a cancellation or an error.
        /// </summary>
        void RunInitialProcessing(
            bool refManagerAlreadyInitialized,
            TimeSpan timeToLogin,
            bool forceCheckInitialReference,
            out TimeSpan? preProcessingTime)
        {
            // The out value has to be assigned on every path; it stays zero when the manager was
            // already initialized, so the list-load time is then reported as 0 ms.
            preProcessingTime = TimeSpan.Zero;

            try
            {
                // With an already initialized manager, the completion callback is invoked
                // directly; otherwise InitializeReferences calls it after processing and reports
                // signature progress through OnLoadingSignaturesProgress.
                if (refManagerAlreadyInitialized)
                {
                    OnAfterReferencesProcessed();
                }
                else
                {
                    referencesManager.InitializeReferences(
                        skipInitialization: false,
                        _cancellationTokenSource.Token,
                        out preProcessingTime,
                        DecorationCacheFactory.GetDecorationCache(Aggregator.ServerCommunicationsProvider.LoginInfo),
                        OnLoadingSignaturesProgress,
                        OnAfterReferencesProcessed,
                        null);

                    // A cancelled initialization leaves the list in the error state instead of
                    // waiting for a Loaded state that will not arrive.
                    if (referencesManager.WasCancelled)
                    {
                        SetReferenceListLoadingError();
                    }
                }

                // Loading the initial reference here, behind the feature flag, lets its data be
                // ready before it is auto-checked or selected.
                if (FeaturesProvider.Values.PGE_GuidedDataIntegration && _initialReferenceKey != null)
                {
                    EnsureInitialReferenceIsLoaded();
                }

                if (referencesManager.WasCancelled)
                {
                    SetReferenceListLoadingError();
                }
                else
                {
                    // Decorations are processed only after a run that was not cancelled; the
                    // toolbar is refreshed afterwards because Refresh All availability depends on
                    // the decorated items.
                    ReferenceListPresenter.ProcessDecorations(_cancellationTokenSource.Token);

                    RefreshReferenceListToolbar();
                }

                // The initial reference is checked only when the caller asks for it, after its
                // data has been loaded above.
                if (forceCheckInitialReference)
                {
                    CheckInitialReference();
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation ends the run quietly; the finally block still disposes the manager
                // and records telemetry.
                return;
            }
            catch (Exception e)
            {
                // Any other failure is logged, shown as a list error and rethrown after the
                // decoration cache is saved and reset.
                TopLevelPresenter.GetGeneralLogger().LogException(e);
                SetReferenceListLoadingError();
                referencesManager.DecorationCache.SaveAndReset();
                throw;
            }
            finally
            {
                // A cancelled run has no further use for the manager, so it is released here
                // instead of waiting for Dispose.
                if (referencesManager.WasCancelled || _cancellationTokenSource.Token.IsCancellationRequested)
                {
                    referencesManager.Dispose();
                }

                processingFinished = true;
                FinishedProcessing?.Invoke();

                // Add loading/ number of references to the refresh statistics.
                int timeToLoadStartup = (int)timeToLogin.TotalMilliseconds;
                // A null pre-processing time becomes 0 ms; the (int) casts truncate fractional
                // milliseconds.
                int timeToLoadListRefs = (int)(preProcessingTime?.TotalMilliseconds ?? 0);

                RecordInitialTelemetryStatistics(timeToLoadStartup, timeToLoadListRefs);
            }
        }

        /// <summary>
        /// Finds the first list item for the initial reference key and loads it; a missing item is
        /// skipped, and errors are handled silently so they do not abort the initial processing.
        /// </summary>
        void EnsureInitialReferenceIsLoaded()
        {
            ExecutionExtensions.ExecuteWithSilentErrorHandling(
               Safe.Action(() =>
               {
                   var elemToEnsureIsLoaded = ReferenceListPresenter.Items.FirstOrDefault(e => e.Object.ReferenceKey == _initialReferenceKey);
                   if (elemToEnsureIsLoaded != null)
                   {
                       elemToEnsureIsLoaded.Object.EnsureIsLoaded();
                   }
               }), "EnsureIsLoaded of intitial reference",
               executionContext: null);
        }

        /// <summary>
        /// Runs as a read-only command from async code; it finds the root match for the initial key
        /// and checks it through the tree presenter, as if the user had ticked it. Errors are
        /// handled silently.
        /// </summary>
        void CheckInitialReference()
        {
            Command.ExecuteReadOnlyFromAsyncCode(Aggregator.GetPresenterContext(), StringResources.LookupString(24712), () =>
                ExecutionExtensions.ExecuteWithSilentErrorHandling(
                    Safe.Action(() =>
                    {
                        var producerMatch = FindProducerMatch(_initialReferenceKey);
                        SetIsChecked(producerMatch, true);
                    }), StringResources.LookupString(25288),
                    executionContext: null),
                false, false);
        }

        /// <summary>
        /// Only signals the shared token; the running tasks, the list search continuations and
        /// RefreshAllReferences observe it at their own check points.
        /// </summary>
        public void CancelProcessing()
        {
            _cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Searches every descendant of the producer match for a top-level reference element whose
        /// OriginalKey equals the given key, returning the first hit or null.
        /// </summary>
        public ServiceStudio.Merge.Match FindMatchElementByKey(ServiceStudio.Merge.Match producer, ObjectKey elementKey)
        {
            var elementMatch = producer.GetAllChildren().Where(s => s.AnyObject is ITopLevelReferenceElement).FirstOrDefault(s => ((ISignatureVisibleReferenceElement)s.AnyObject).OriginalKey == elementKey);
            return elementMatch;
        }

        /// <summary>
        /// Given a producer key will try to find a match
        /// If it doesn't find any match it returns null
        /// </summary>
        public Match FindProducerMatch(ObjectKey producerKey)
        {
            // Looks only at the root matches of the current match tree; SingleOrDefault throws
            // when more than one root carries the same key.
            return referencesManager.CurrentMatchTree.Roots.SingleOrDefault(m => (m.AnyObject as Reference).ReferenceKey == producerKey);
        }

        /// <summary>
        /// Silently does nothing when commands are unavailable, Refresh All is disabled, or another
        /// main operation is running.
        /// </summary>
        public void RefreshAll()
        {
            if (HasCommandsAvailable && CanRefreshAll)
            {
                TryExecuteMainOperation(ExecuteRefreshAll);
            }
        }

        /// <summary>
        /// Meant for cases where we need to do certain actions on the tree without the user actually having to click in it.
        /// </summary>
        public void SetIsChecked(Match match, bool value)
        {
            // Goes through the tree presenter's trigger so that the tree's own check handling and
            // its CheckChanged event run just as they would for a click.
            ReferenceTreePresenter.TriggerSetIsChecked(match, value);
        }

        /// <summary>
        /// The aggregator reference is cleared first; the references manager is disposed only after
        /// initial processing has finished, since the background task may still be using it.
        /// </summary>
        public override void Dispose()
        {
            _aggregatorPresenter = null;
            base.Dispose();

            if (processingFinished)
            {
                referencesManager.Dispose();
            }
        }

        /// <summary>
        /// Only sends the final telemetry; stopping background work is done separately through
        /// CancelProcessing.
        /// </summary>
        public void Cancel()
        {
            RecordFinalTelemetry();
        }

        /// <summary>
        /// Ignored while commands are unavailable; otherwise it runs ExecuteApply under the single
        /// main-operation guard.
        /// </summary>
        public void Apply()
        {
            if (HasCommandsAvailable)
            {
                TryExecuteMainOperation(ExecuteApply);
            }
        }

        /// <summary>
        /// While the list search box has focus, Up and Down move the list selection and are
        /// consumed here; every other key goes to the base handling.
        /// </summary>
        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            if (_isReferenceListSearchFocused && OnReferenceListActionPressed(key))
            {
                return true;
            }

            return base.InnerOnKeyPressed(key, checkParent);
        }

        /// <summary>
        /// Returns true only for the keys it handled, so the caller knows whether to stop key
        /// propagation.
        /// </summary>
        bool OnReferenceListActionPressed(ShortcutKey key)
        {
            switch (key)
            {
                case ShortcutKey.Up:
                    ReferenceListPresenter.SelectPreviousItem();
                    return true;
                case ShortcutKey.Down:
                    ReferenceListPresenter.SelectNextItem();
                    return true;
            }
            return false;
        }

        void OnReferenceListSearchBlured()
        {
            _isReferenceListSearchFocused = false;
        }

        void OnReferenceListSearchFocused()
        {
            _isReferenceListSearchFocused = true;
        }

        ReferenceListViewMode GetReferenceListMode()
        {
            return ParseReferenceListMode(ReferenceListMode);
        }

        /// <summary>
        /// Marks the list as loaded, which may enable commands, then preselects the item for the
        /// initial reference key when one is present.
        /// </summary>
        void OnReferenceListLoadingFinished()
        {
            SetReferenceListLoadingFinished();

            IsReferenceListLoaded = true;

            // SingleOrDefault throws when more than one item carries the initial key, and returns
            // null when none does.
            var selectedItem = ReferenceListPresenter.Items.SingleOrDefault(i => i.Object.ReferenceKey == _initialReferenceKey);

            var selectedReference = selectedItem?.Object;
            if (selectedReference != null)
            {
                ReferenceListPresenter.SetSelection(selectedItem.Object.ToEnumerable());
            }
        }

        /// <summary>
        /// Runs once references are processed. When the full list contains incompatible references,
        /// it switches to the stand-alone list before showing anything.
        /// </summary>
        protected virtual void OnAfterReferencesProcessed()
        {
            // The mode is only narrowed from ShowAll; a list that is already StandAloneOnly is
            // left as it is.
            if (this.ReferenceListMode == ReferenceListMode.ShowAll && referencesManager.HasIncompatibleReferences(null, true, false, out var _, default))
            {
                this.ReferenceListMode = ReferenceListMode.StandAloneOnly;
            }

            ShowReferences();
        }

        protected virtual void ShowReferences()
        {
            ReferenceListPresenter.ShowReferences();
        }

        DetailsPaneInfo GetDetailsPaneInfo()
        {
            return _detailsPaneInfo;
        }

        /// <summary>
        /// After a commit the child presenters are no longer refreshed, so the tree and list keep
        /// the state they had when the changes were applied.
        /// </summary>
        protected override void InnerRefreshView()
        {
            if (!_changesCommitted)
            {
                RefreshChildPresenters();
                RefreshReferenceListToolbar();
            }
        }

        /// <summary>
        /// Refreshes every list item that shows a refresh button by loading it, making its match
        /// the tree root and refreshing that match. It runs inside an existing command when
        /// isInsideCommand is true and opens its own command otherwise. Cancellation is checked
        /// between items, so the item being processed always finishes.
        /// </summary>
        void RefreshAllReferences(bool isInsideCommand, CancellationToken cancellationToken = default)
        {
            void Refresh()
            {
                DateTime beforeStamp = DateTime.UtcNow;
                int refreshedCount = 0;
                // Reference collection has to happen before the loop, since each item's
                // EnsureIsLoaded depends on what the manager has collected.
                referencesManager.CollectReferencesToLoad();

                // The Where query is lazy, so ShowRefreshButton is evaluated for each item as the
                // loop reaches it.
                var referenceListPresenterItems = ReferenceListPresenter.Items.Where(i => ReferenceListPresenter.ShowRefreshButton(i.Object));

                foreach (var referenceListItem in referenceListPresenterItems)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    referenceListItem.Object.EnsureIsLoaded();
                    var match = referenceListItem.Object.GetMatch();
                    ReferenceTreePresenter.SetRoot(match);
                    ReferenceTreePresenter.RefreshMatch(match);
                    referenceListItem.Object.IsRefreshed = true;
                    refreshedCount++;
                }
                // Each item in the loop replaced the tree root, so the tree, its selection and the
                // details pane are cleared afterwards to avoid showing the last refreshed
                // reference as if it were selected.
                ReferenceTreePresenter.Clear();
                ReferenceTreePresenter.Selection = Enumerable.Empty<ICommandTarget>();
                _detailsPaneInfo = new DetailsPaneInfo() { text = string.Empty };
                ReferenceListPresenter.ForceRefreshView();

                // After cancellation the toolbar is left as it was, since only part of the list
                // has been refreshed.
                if (!cancellationToken.IsCancellationRequested)
                {
                    RefreshReferenceListToolbar();
                }

                // There is a risk the selection didn't change, but there was some accumulation of checks being done
                OnSelectedReferenceChanged(isSelectedByUser: false);

                // Telemetry: the elapsed time and refreshed count go into the session parameters
                // and are also sent right away as a separate statistics event that includes the
                // root count and whether the refresh was cancelled.
                _telemetryParameters[StringResources.LookupString(25326)] = CalculateElapsedTimeInMillis(beforeStamp);
                _telemetryParameters[StringResources.LookupString(25337)] = refreshedCount;

                var telemetryParameters = new TelemetryParameters();
                telemetryParameters.Add(StringResources.LookupString(23828), CalculateElapsedTimeInMillis(beforeStamp));
                telemetryParameters.Add(StringResources.LookupString(23846), referencesManager.CurrentMatchTree.Roots.Count());
                telemetryParameters.Add(StringResources.LookupString(23858), refreshedCount);
                telemetryParameters.Add(StringResources.LookupString(23884), cancellationToken.IsCancellationRequested);
                SSTelemetry.Statistics.Generic(StringResources.LookupString(23817), telemetryParameters);
            }

            // Inside an existing command the refresh runs directly; opening a nested command is
            // avoided.
            if (isInsideCommand)
            {
                Refresh();
                return;
            }

            Command.Execute(Aggregator.GetPresenterContext(), StringResources.LookupString(24964), Refresh);
        }

        void OnGiveUsFeedbackButtonClicked()
        {
            SingletonBase.Instance.ShowFeedbackDialog(Aggregator, CSATSource.AddRemoveReferences);
        }

        /// <summary>
        /// Opens the package search in the owner window with the given filter text; it is also used
        /// when the ForgeLinkWrapper list entry is selected, passing the current list filter.
        /// </summary>
        void OnReferenceListFilterOpened(string input)
        {
            Aggregator.GetOwnerAggregatorWindow().BridaNiaBrowserPresenter.SearchForPackage(input, OpenForgeFrom.ManageDependencies);
        }

        /// <summary>
        /// Loads the single selected list item into the tree and updates the tree mode, details
        /// pane and forge entry. User selections are logged and counted in telemetry, while
        /// programmatic calls (isSelectedByUser false) always reload even when the item is
        /// unchanged, which is how RefreshAllReferences rebuilds the tree.
        /// </summary>
        protected void OnSelectedReferenceChanged(bool isSelectedByUser = true)
        {
            // No selection leaves everything unchanged; SingleOrDefault throws when several items
            // are selected.
            var selectedPackageInfo = ReferenceListPresenter.SelectedItems.SingleOrDefault();
            if (selectedPackageInfo == null)
            {
                return;
            }

            if (_lastSelectedReferenceListItem == selectedPackageInfo && isSelectedByUser)
            {
                return;
            }

            _lastSelectedReferenceListItem = selectedPackageInfo;
            if (isSelectedByUser)
            {
                TopLevelPresenter.GetGeneralLogger().LogOperation("AfterRefSelected", selectedPackageInfo.DisplayName);
            }

            try
            {
                // The loading flag is raised before any work and lowered in the finally block, so
                // commands and closing stay blocked only for the duration of this method,
                // including the early return for the ForgeLinkWrapper entry.
                _view.SetIsLoadingReference(IsLoadingReference = true);

                // The ForgeLinkWrapper entry is not a reference: selecting it opens the package
                // search with the current filter and skips the tree update.
                if (selectedPackageInfo.Object is ForgeLinkWrapper)
                {
                    OnReferenceListFilterOpened(_listFilter);
                    return;
                }

                // Only user clicks increase the tree-click counter and add the item's application
                // to the checked set used for telemetry.
                if (isSelectedByUser)
                {
                    _telemetryParameters[TelemetryConstants.paramTreeClicks] = (int)CollectionsExtensions.GetValueOrDefault(_telemetryParameters, TelemetryConstants.paramTreeClicks, 0) + 1;
                    _checkedApplications.Add(selectedPackageInfo.Object.ApplicationKey);
                }

                selectedPackageInfo.Object.EnsureIsLoaded();
                Match newRoot = selectedPackageInfo.Object.GetMatch();
                ReferenceTreePresenter.SetRoot(newRoot);
                _view.SetMissingEntitiesBannerVisibility(false);
                // Tree mode rule: a non-bold item shows all; a bold item with a decoration shows
                // modified and missing; a bold undecorated item moves from the
                // modified-and-missing mode to ShowOnlyUsed and keeps any other mode. For example,
                // a bold item with Decoration.None while the mode is ShowOnlyModifiedAndMissing
                // switches the tree to ShowOnlyUsed.
                if (!selectedPackageInfo.IsBold)
                {
                    ReferenceTreeMode = ReferenceTreeMode.ShowAll;
                }
                else if (selectedPackageInfo.Decoration == Decoration.None && ReferenceTreeMode == ReferenceTreeMode.ShowOnlyModifiedAndMissing)
                {
                    ReferenceTreeMode = ReferenceTreeMode.ShowOnlyUsed;
                }
                else if (selectedPackageInfo.Decoration != Decoration.None)
                {
                    ReferenceTreeMode = ReferenceTreeMode.ShowOnlyModifiedAndMissing;
                }
                ReferenceTreePresenter.ForceRefreshView();

                string detailText = string.Empty;
                MessageType detailTextType = MessageType.Warning;
                // Details start as an empty warning and are filled from the first root node;
                // RootNodes.First() throws when the tree has no root.
                ReferenceUtils.GetDetailMessages(Aggregator, ReferenceTreePresenter, ReferenceTreePresenter.RootNodes.First(), ref detailText, ref detailTextType, ReferencesHostname, referencesManager.ApplicationInformation);
                _detailsPaneInfo = GetDetailsInfo(detailTextType, detailText);
                _view.RefreshDetailsPaneInfo();

                // The forge entry is inserted again with the current filter, and the environment
                // change notification follows.
                InsertForgeEntryIfSupported(_listFilter);
                OnReferencesChanged();
            }
            catch
            {
                // The failure is logged with the item's name and rethrown; the finally block still
                // lowers the loading flag.
                TopLevelPresenter.GetGeneralLogger().LogOperation("Error when changing ref selection", selectedPackageInfo.DisplayName);
                throw;
            }
            finally
            {
                _view.SetIsLoadingReference(IsLoadingReference = false);
            }
        }

        /// <summary>
        /// Acts only when exactly one tree node is selected: it updates the missing-entities banner
        /// and rebuilds the details pane for that node. No selection does nothing, and errors are
        /// logged with the node name and rethrown.
        /// </summary>
        void OnTreeSelectChanged()
        {
            ReferenceTreePresenter.SelectedNodes.SingleOrDefault()?.ToEnumerable()
                .Apply(node =>
                {
                    try
                    {
                        CheckMissingEntitiesBanner(node);
                        string detailText = string.Empty;
                        MessageType detailTextType = MessageType.Warning;
                        ReferenceUtils.GetDetailMessages(Aggregator, ReferenceTreePresenter, node, ref detailText, ref detailTextType, ReferencesHostname, referencesManager.ApplicationInformation);
                        _detailsPaneInfo = GetDetailsInfo(detailTextType, detailText);
                        _view.RefreshDetailsPaneInfo();
                    }
                    catch
                    {
                        TopLevelPresenter.GetGeneralLogger().LogOperation("Error when changing tree selection", node.DisplayName);
                        throw;
                    }
                });
        }

        #region Check 'n Uncheck
        /// <summary>
        /// A check change can alter both the banner state for that node and the environment, so
        /// both are refreshed.
        /// </summary>
        void OnCheckChanged(TreeViewNode<Match> nodeChanged)
        {
            CheckMissingEntitiesBanner(nodeChanged);
            OnReferencesChanged();
        }

        void OnNodeExpanded(TreeViewNode<Match> treeNode)
        {
            CheckMissingEntitiesBanner(treeNode);
        }

        void OnNodeCollapsed(TreeViewNode<Match> treeNode)
        {
            CheckMissingEntitiesBanner(treeNode);
        }

        private void OnMissingEntitiesBannerLinkClicked()
        {
            AddRemoveReferencesFlow.ShowMissingSystemEntitiesFeedback(Aggregator, _sessionId.ToString());
        }
        #endregion

        /// <summary>
        /// The first reference change after processing finishes lifts the initial Refresh All block
        /// and recomputes the toolbar; every call also notifies the aggregator of a reference
        /// environment change.
        /// </summary>
        void OnReferencesChanged()
        {
            if (processingFinished && _refreshAllNotAvailableInitially)
            {
                _refreshAllNotAvailableInitially = false;
                RefreshReferenceListToolbar();
            }

            Aggregator.OnEnvironmentChanged(EnvironmentChangeType.References);
        }

        /// <summary>
        /// The entry is added only in ShowAll mode, with a logged-in server connection whose
        /// application management service reports support for it.
        /// </summary>
        void InsertForgeEntryIfSupported(string filter)
        {
            if (_referenceListMode == ReferenceListMode.ShowAll &&
                Aggregator.ServerCommunicationsProvider.IsLoggedIn &&
                Aggregator.ServerCommunicationsProvider.ApplicationManagementService.IsForgeSupported)
            {
                ReferenceListPresenter.InsertForgeEntry(filter);
            }
        }

        /// <summary>
        /// Records the new filter in _listFilter first, because InsertForgeEntryIfSupported and a
        /// later ForgeLinkWrapper selection both use that field.
        /// </summary>
        protected virtual void ApplyListFilter(string filter)
        {
            _telemetryParameters[TelemetryConstants.paramApplyListFilter] = true;

            _listFilter = filter;
            ReferenceListPresenter.SetFilter(filter);
            InsertForgeEntryIfSupported(filter);
        }

        /// <summary>
        /// The ReferenceListMode setter refreshes the view and the list; the forge entry is then
        /// re-evaluated, since it is only allowed in ShowAll mode.
        /// </summary>
        protected virtual void ApplyListMode(ReferenceListMode newMode)
        {
            _telemetryParameters[TelemetryConstants.paramApplyListMode] = true;

            ReferenceListMode = newMode;
            InsertForgeEntryIfSupported(_listFilter);
        }

        /// <summary>
        /// Stores the text and defers applying it until the initial tasks complete. Each queued
        /// continuation reads _newListFilter when it runs, so typing "a" then "ab" during loading
        /// applies "ab" once, and the second continuation sees an equal filter and does nothing.
        /// </summary>
        void OnListSearchChanged(string filter)
        {
            _newListFilter = filter;
            // The continuation is dropped if the shared token is cancelled and is asked to run
            // synchronously on the default scheduler once all initial tasks end.
            System.Threading.Tasks.Task.Factory.ContinueWhenAll(InitialProcessingTasks,
                                                                (_) =>
                                                                {
                                                                    if (_listFilter != _newListFilter)
                                                                    {
                                                                        ApplyListFilter(_newListFilter);
                                                                    }
                                                                },
                                                                _cancellationTokenSource.Token,
                                                                TaskContinuationOptions.ExecuteSynchronously,
                                                                TaskScheduler.Default);
        }

        /// <summary>
        /// Same deferral as the search text: the latest requested mode is applied once initial
        /// processing ends, and only when it differs from the current mode.
        /// </summary>
        void OnReferenceListModeChanged(ReferenceListViewMode newMode)
        {
            _newReferenceListMode = ParseListModeFromView(newMode);
            System.Threading.Tasks.Task.Factory.ContinueWhenAll(InitialProcessingTasks,
                                                                (_) =>
                                                                {
                                                                    if (ReferenceListMode != _newReferenceListMode)
                                                                    {
                                                                        ApplyListMode(_newReferenceListMode);
                                                                    }
                                                                },
                                                                _cancellationTokenSource.Token,
                                                                TaskContinuationOptions.ExecuteSynchronously,
                                                                TaskScheduler.Default);
        }

        void OnTreeFilterChanged()
        {
            _telemetryParameters[TelemetryConstants.paramTreeFilterChanged] = true;
        }

        /// <summary>
        /// Maps the clicked button id back to a tree mode (for example 1 becomes ShowOnlyUsed) and
        /// redraws the tree; an unknown id throws.
        /// </summary>
        void OnGroupButtonFilterClick(double buttonNr)
        {
            _telemetryParameters[TelemetryConstants.paramGroupButtonFilterClicked] = true;

            ReferenceTreeMode = ParseModeFromButtonId(buttonNr);
            ReferenceTreePresenter.ForceRefreshView();
        }

        /// <summary>
        /// Converts between the presenter's list mode and the view's list mode; the two functions
        /// are inverses, and any value outside the two known modes throws.
        /// </summary>
        static ReferenceListViewMode ParseReferenceListMode(ReferenceListMode mode)
        {
            switch (mode)
            {
                case ReferenceListMode.ShowAll:
                    return ReferenceListViewMode.All;
                case ReferenceListMode.StandAloneOnly:
                    return ReferenceListViewMode.StandAloneOnly;
                default:
                    throw new ArgumentException("Unknown ReferenceListMode: " + mode.ToString());
            }
        }

        static ReferenceListMode ParseListModeFromView(ReferenceListViewMode mode)
        {
            switch (mode)
            {
                case ReferenceListViewMode.All:
                    return ReferenceListMode.ShowAll;
                case ReferenceListViewMode.StandAloneOnly:
                    return ReferenceListMode.StandAloneOnly;
                default:
                    throw new ArgumentException("Unknown ReferenceListViewMode: " + mode.ToString());
            }
        }

        /// <summary>
        /// Button ids are doubles because the view reports clicks as doubles; this mapping and
        /// ParseModeFromButtonId have to stay in step with each other.
        /// </summary>
        static double ParseButtonIdFromMode(ReferenceTreeMode mode)
        {
            switch (mode)
            {
                case ReferenceTreeMode.ShowAll:
                    return 0d;
                case ReferenceTreeMode.ShowOnlyUsed:
                    return 1d;
                case ReferenceTreeMode.ShowOnlyModifiedAndMissing:
                    return 2d;
                default:
                    throw new ArgumentException("Unknown ReferenceTreeMode: " + mode.ToString());
            }
        }

        static ReferenceTreeMode ParseModeFromButtonId(double id)
        {
            switch (id)
            {
                case 0d:
                    return ReferenceTreeMode.ShowAll;
                case 1d:
                    return ReferenceTreeMode.ShowOnlyUsed;
                case 2d:
                    return ReferenceTreeMode.ShowOnlyModifiedAndMissing;
                default:
                    throw new ArgumentException("Unknown button group id." + id.ToString());
            }
        }

        /// <summary>
        /// Trailing carriage returns and line feeds are trimmed, so "Missing element\r\n" is shown
        /// as "Missing element"; the icon follows the message type.
        /// </summary>
        static DetailsPaneInfo GetDetailsInfo(MessageType type, string text)
        {
            return new DetailsPaneInfo
            {
                icon = type.GetIcon().ConvertToViewIcon(),
                text = text.TrimEnd('\r', '\n')
            };
        }

        /// <summary>
        /// Returns the amount of milliseconds from the provided moment and the present moment.
        /// </summary>
        /// <param name="previouslyStoredInstant"></param>
        /// <returns></returns>
        static int CalculateElapsedTimeInMillis(DateTime previouslyStoredInstant)
        {
            return (int)(DateTime.UtcNow - previouslyStoredInstant).TotalMilliseconds;
        }

        /// <summary>
        /// Shows the banner and records a usage event tagged with the session id and node name when
        /// the flow asks for it; otherwise the banner is hidden.
        /// </summary>
        void CheckMissingEntitiesBanner(TreeViewNode<Match> node)
        {
            var showMissingEntitiesBanner = AddRemoveReferencesFlow.ShouldShowSystemReferenceNode(node, TopLevelPresenter);
            if (showMissingEntitiesBanner)
            {
                _view.SetMissingEntitiesBannerVisibility(true);
                AddRemoveReferencesFlow.TrackUsageEvent(_sessionId.ToString(), node.DisplayName);
            }
            else
            {
                _view.SetMissingEntitiesBannerVisibility(false);
            }
        }

        /// <summary>
        /// Refreshes the single root match in the tree and records its duration both as an
        /// immediate statistics event and as running session totals. An empty tree returns early.
        /// </summary>
        void RefreshSelectedReference()
        {
            if (ReferenceTreePresenter.RootNodes.IsNullOrEmpty())
            {
                return;
            }

            DateTime beforeStamp = DateTime.UtcNow;
            // Single() assumes the tree has exactly one root, which is what
            // OnSelectedReferenceChanged sets up.
            var match = ReferenceTreePresenter.RootNodes.Single().Object;
            ReferenceTreePresenter.RefreshMatch(match);

            var telemetryParameters = new TelemetryParameters();
            telemetryParameters.Add(TelemetryConstants.paramDuration, CalculateElapsedTimeInMillis(beforeStamp));
            SSTelemetry.Statistics.Generic(TelemetryConstants.eventSMTDo, telemetryParameters);

            // Running totals: two refreshes of 120 ms and 80 ms give an apps-refreshed count of 2
            // and a comparing time of 200 ms.
            _telemetryParameters[TelemetryConstants.paramAppsRefreshed] = (int)CollectionsExtensions.GetValueOrDefault(_telemetryParameters, TelemetryConstants.paramAppsRefreshed, 0) + 1;
            _telemetryParameters[TelemetryConstants.paramTimeComparingApps] = (int)CollectionsExtensions.GetValueOrDefault(_telemetryParameters, TelemetryConstants.paramTimeComparingApps, 0) + CalculateElapsedTimeInMillis(beforeStamp);
        }

        /// <summary>
        /// Subscribes the presenter to view events; both public constructors call this before the
        /// view is loaded.
        /// </summary>
        void InitializeView()
        {
            _view.GiveUsFeedbackButtonClicked += OnGiveUsFeedbackButtonClicked;
            _view.GetDetailsPaneInfo += GetDetailsPaneInfo;
            _view.GetReferenceListMode += GetReferenceListMode;
            _view.ListSearchValueChanged += OnListSearchChanged;
            _view.ReferenceListSearchFocused += OnReferenceListSearchFocused;
            _view.ReferenceListSearchBlured += OnReferenceListSearchBlured;
            _view.ReferenceListModeChanged += OnReferenceListModeChanged;
            _view.MissingEntitiesBannerLinkClicked += OnMissingEntitiesBannerLinkClicked;
        }

        void SetupReferenceListPresenter(bool withLoadedRefs)
        {
            // The list presenter receives the visibility filter chosen by ReferenceListItemFilter
            // at this point.
            ReferenceListPresenter = PresenterFactory.Current.CreateReferenceListPresenter(this, _view.ReferencesList.View, referencesManager, ReferenceListItemFilter, true, withLoadedRefs);
            // Selection changes from the list always count as user selections.
            ReferenceListPresenter.SelectionChanged += () => OnSelectedReferenceChanged(true);
            ReferenceListPresenter.Refresh += RefreshSelectedReference;
            ReferenceListPresenter.LoadingProgress += OnDecoratingProgress;
            ReferenceListPresenter.LoadingFinished += OnReferenceListLoadingFinished;
        }

        void SetupReferenceTreePresenter()
        {
            // The presenter passes itself as the tree mode provider, and ShowAll's button id is
            // preselected to match the initial _referenceTreeMode.
            ReferenceTreePresenter = PresenterFactory.Current.CreateReferenceTreePresenter(this, _view.ReferencesTree.View, referencesManager, this, _isManageReferencesScoped, filterButtons, ParseButtonIdFromMode(ReferenceTreeMode.ShowAll));
            ReferenceTreePresenter.CheckChanged += OnCheckChanged;
            ReferenceTreePresenter.NodeExpanded += OnNodeExpanded;
            ReferenceTreePresenter.NodeCollapsed += OnNodeCollapsed;
            ReferenceTreePresenter.SelectionChangedByUser += OnTreeSelectChanged;
            ReferenceTreePresenter.FilterChanged += OnTreeFilterChanged;
            ReferenceTreePresenter.ButtonGroupFilterClicked += OnGroupButtonFilterClick;
        }

        /// <summary>
        /// Stores startup figures in the session parameters: load times, time since manager
        /// initialization, cancellation state, root and reference counts, and the scoped flag.
        /// </summary>
        void RecordInitialTelemetryStatistics(int timeToLoadStartup, int timeToLoadListRefs)
        {
            _telemetryParameters[StringResources.LookupString(25440)] = timeToLoadStartup;
            _telemetryParameters[StringResources.LookupString(25468)] = timeToLoadListRefs;
            _telemetryParameters[StringResources.LookupString(25486)] = CalculateElapsedTimeInMillis(referencesManager.InitializationInstant);
            _telemetryParameters[StringResources.LookupString(25479)] = _cancellationTokenSource.IsCancellationRequested;
            // Roots with no object or with the owner module's own display name are not counted; a
            // null match tree stores a null count.
            _telemetryParameters[StringResources.LookupString(25501)] = referencesManager.CurrentMatchTree?.Roots.Count(m => m.AnyObject != null && m.AnyObject.DisplayName != OwnerESpace.DisplayName);

            var references = referencesManager.GetReferencesList();
            _telemetryParameters[StringResources.LookupString(25519)] = references.Count();
            _telemetryParameters[StringResources.LookupString(25509)] = references.Count(r => r.ReferenceKind == ReferenceKind.Module);
            // References are grouped by the string form of their application key; all null keys
            // fall into one group.
            _telemetryParameters[StringResources.LookupString(25523)] = references.GroupBy(r => r.AppKey?.ToString()).Count();

            // The decoration histogram is skipped after cancellation, since the list items may not
            // be decorated.
            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                _telemetryParameters[StringResources.LookupString(25545)] = ReferenceListPresenter.Items.ToArray()
                    .GroupBy(i => i.Decoration)
                    .ToDictionary(g => g.Key.ToString(), g => g.Count());
            }

            _telemetryParameters[StringResources.LookupString(25541)] = _isManageReferencesScoped;
        }

        /// <summary>
        /// Merges the manager's telemetry into the session parameters, adds elapsed time and the
        /// number of distinct clicked applications, and sends one statistics event. It is called on
        /// Cancel and at the end of Apply.
        /// </summary>
        void RecordFinalTelemetry()
        {
            _telemetryParameters = _telemetryParameters + referencesManager.TelemetryData;
            _telemetryParameters[StringResources.LookupString(25553)] = CalculateElapsedTimeInMillis(referencesManager.InitializationInstant);
            _telemetryParameters[StringResources.LookupString(25577)] = _checkedApplications.Count;
            SSTelemetry.Statistics.Generic(StringResources.LookupString(25599), _telemetryParameters);
        }

        /// <summary>
        /// In library modules, the stand-alone mode shows only bold items; ShowAll shows items
        /// within the reactive library scope, plus bold items and the ForgeLinkWrapper entry even
        /// when they fall outside that scope.
        /// </summary>
        bool IsVisibleInLibraryModule(ListItem<IReferenceWrapper> item)
        {
            if (ReferenceListMode != ReferenceListMode.ShowAll)
            {
                return item.IsBold;
            }

            if (!ReferenceCompatibility.IsReferenceOutsideLibraryScope(SegmentationKind.ReactiveLibrary, item.Object.ReferenceType, item.Object.ReferenceKey, item.Object.Kind == ReferenceKind.Module))
            {
                return true;
            }

            if (item.IsBold)
            {
                return true;
            }

            return item.Object is ForgeLinkWrapper;
        }

        /// <summary>
        /// Non-library rule: ShowAll shows every item, and any other mode shows only bold items.
        /// </summary>
        bool IsVisibleInList(ListItem<IReferenceWrapper> item)
        {
            return ReferenceListMode == ReferenceListMode.ShowAll || item.IsBold;
        }

        /// <summary>
        /// Runs RefreshAllReferences as a very slow operation that the user can cancel, with
        /// UncheckBehavior set to Uncheck for the refresh.
        /// </summary>
        void ExecuteRefreshAll()
        {
            DebugExtensions.MustBeFalse(referencesManager.WasCancelled);

            referencesManager.UncheckBehavior = UncheckBehavior.Uncheck;

            // Whether a command is open is read before the slow operation starts, and the refresh
            // uses it to decide whether to open its own command.
            bool wasInCommand = Command.IsInsideCommand(Aggregator);
            var vso = new VerySlowOperation(VerySlowOperationId.RefreshUsageManagementView, REFRESHING_REFERENCES_TEXT,
                (cancellationToken, progress) => RefreshAllReferences(wasInCommand, cancellationToken),
                canReturnImmediatelyIfCancelled: false);

            RuntimeImplementation.DoVerySlowOperation(Aggregator, vso);
        }

        /// <summary>
        /// Commits through SafeExecute; a recoverable exception sets hasFailed and yields false.
        /// Success records telemetry, finishes the operation and raises Applied. A failure inside a
        /// command rolls the command back and raises ApplyFailed. A commit declined by the user
        /// changes nothing and raises no event.
        /// </summary>
        void ExecuteApply()
        {
            bool hasFailed = false;
            bool applied = ServiceStudio.Runtime.SafeExecute<bool>(
                ExceptionType.RECOVERABLE,
                (exception) => { hasFailed = true; return false; },
                CommitChanges,
                this.GetPresenterContext());

            // IsOperationFinished makes HasCommandsAvailable false, so no further Apply or Refresh
            // All runs on this dialog.
            if (applied)
            {
                RecordFinalTelemetry();
                IsOperationFinished = true;
                Applied?.Invoke();
                return;
            }

            if (Command.IsInsideCommand(Aggregator) & hasFailed)
            {
                Command.RollbackCurrentCommand(Aggregator);
                RecordFinalTelemetry();
                IsOperationFinished = true;
                ApplyFailed?.Invoke();
            }
        }

        /// <summary>
        /// Items with a Warning decoration require the user to confirm; choosing Cancel returns
        /// false before anything is committed. Otherwise the commit runs as a command, and the
        /// result is true when _changesCommitted is still set afterwards.
        /// </summary>
        bool CommitChanges()
        {
            bool needsConfirmation = ReferenceListPresenter.Items.Any(i => i.Decoration == Decoration.Warning);
            if (needsConfirmation)
            {
                var message = MessageDefinition.GetMessage((MessageId)PresenterMessageId.ARR_CheckBeforeCloseMsgBox);
                var result = ServiceStudio.Runtime.Instance.ShowMessage(Aggregator, message);
                if (result == ShowMessageResult.Cancel)
                {
                    return false;
                }

                _telemetryParameters[StringResources.LookupString(25167)] = true;
            }

            _telemetryParameters[StringResources.LookupString(25178)] = true;
            // Set before the command so that InnerRefreshView already skips child refreshes during
            // the commit.
            _changesCommitted = true;

            Command.Execute(GetPresenterContext(), StringResources.LookupString(25168), CommitReferences);

            if (_changesCommitted)
            {
                Aggregator.PropertiesPresenter.AsPresenter.ForceRefreshView();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Wraps the commit in a very slow operation so the application shows progress while the
        /// references are written.
        /// </summary>
        void CommitReferences()
        {
            RuntimeImplementation.DoVerySlowOperation(Aggregator, StringResources.LookupString(25191), CommitRefreshedReferences, VerySlowOperationId.ApplyReferences);
        }

        /// <summary>
        /// Commits the refreshed references using the concurrency mode chosen by feature flags,
        /// then records the commit time and, when the recorder is active, the commit action.
        /// </summary>
        void CommitRefreshedReferences()
        {
            DateTime beforeStamp = DateTime.UtcNow;

            // With the new concurrency mechanism the manager commits directly; the older path
            // takes the owner module's command write lock, and the last path delays global
            // refreshes until the commit ends.
            if (FeaturesProvider.Values.NewModelConcurrencyMechanism)
            {
                referencesManager.CommitRefreshReferences(StringResources.LookupString(25225));
            }
            else if (FeaturesProvider.Values.ThreadSafeVerifyCaches)
            {
                OwnerESpace.CommandReaderWriterLock.DoWriteOperation(() => referencesManager.CommitRefreshReferences(StringResources.LookupString(25232)));
            }
            else
            {
                Aggregator.DelayGlobalRefreshesIn(() => referencesManager.CommitRefreshReferences(StringResources.LookupString(25252)));
            }

            _telemetryParameters[StringResources.LookupString(25245)] = CalculateElapsedTimeInMillis(beforeStamp);

            if (ServiceStudio.Runtime.Instance.Recorder.IsActive)
            {
                ServiceStudio.Runtime.Instance.Recorder.RecordCommitAddRemoveReferences();
            }
        }

        /// <summary>
        /// Refresh All is available only after the initial block is lifted and while at least one
        /// list item shows a refresh button.
        /// </summary>
        void RefreshReferenceListToolbar()
        {
            CanRefreshAll = !_refreshAllNotAvailableInitially && ReferenceListPresenter.Items.Any(i => ReferenceListPresenter.ShowRefreshButton(i.Object));
        }

        /// <summary>
        /// Every progress percentage is also shown through this loading state, as its message text.
        /// </summary>
        protected virtual void SetReferenceListLoading(string message = null)
        {
            ReferenceListPresenter.SetLoadingInformation(new LoadingInformation
            {
                state = LoadingState.Loading,
                loadingMessage = message
            });
        }

        /// <summary>
        /// Sets _loadingFinished before writing the Loaded state, so any progress report that
        /// arrives later is ignored.
        /// </summary>
        void SetReferenceListLoadingFinished()
        {
            _loadingFinished = true;
            ReferenceListPresenter.SetLoadingInformation(new LoadingInformation
            {
                state = LoadingState.Loaded
            });
        }

        /// <summary>
        /// Puts the list into the error state with the fixed error text; it is used after a
        /// cancellation or a failure during initial processing.
        /// </summary>
        void SetReferenceListLoadingError()
        {
            ReferenceListPresenter.SetLoadingInformation(new LoadingInformation
            {
                state = LoadingState.Error,
                loadingMessage = LOADING_ERROR_TEXT
            });
        }

        /// <summary>
        /// Try executing a heavy operation that affects the main application.
        /// Only one heavy operation can be executed at a time.
        /// </summary>
        /// <param name="action"></param>
        protected virtual void TryExecuteMainOperation(Action action) 
        {
            // A second request while one is running returns without doing anything or queuing; the
            // finally block clears the flag even when the action throws.
            if (IsExecutingMainOperation)
            {
                return;
            }

            IsExecutingMainOperation = true;
            try
            {
                action();
            }
            finally 
            {
                IsExecutingMainOperation = false;
            }
        }

        /// <summary>
        /// Refreshes the percentage that appears in the progress bar.
        /// </summary>
        /// <param name="percentage"></param>
        private void SendProgressToView(int percentage)
        {
            // Only call the view if: the percentage value is different than the previous one, the view is not disposed and loading is not finished.
            int oldPercentage = lastPercentageSentToView;
            int newPercentage = percentage;
            
            // A repeated percentage causes no view update, and nothing is sent once the view is
            // disposed or loading has finished.
            if (newPercentage != oldPercentage && !_view.IsDisposed && !_loadingFinished)
            {
                SetReferenceListLoading($"{percentage}%");
                lastPercentageSentToView = percentage;
            }
        }

        /// <summary>
        /// Every module loading signatures has its own distribution of weights in general.
        /// This function can be overridden for fine-tuning their weights.
        /// </summary>
        protected virtual int GenerateStageWeight()
        {
            // Random.Next's upper bound is exclusive, so each stage gets a weight from 7 to 13.
            return _random.Next(7, 14);
        }

        /// <summary>
        /// Turns per-stage signature progress into one overall percentage capped at 80. Example:
        /// the first stage gets weight 10, and at 5 of 10 it shows 0 + 10*5/10 = 5; the next stage
        /// starts at current 1 with base 10 and weight 8, and at 4 of 8 it shows 10 + 8*4/8 = 14.
        /// </summary>
        protected virtual void OnLoadingSignaturesProgress(int current, int total)
        {
            // A zero total is ignored, which also prevents a division by zero below.
            if (total == 0)
            {
                return;
            }
            // current == 1 marks the start of a new stage: the finished stage's weight is added to
            // the base and a new weight is drawn.
            if(current == 1)
            {
                _currentStageBaseLevel += _currentStageWeight;
                _currentStageWeight = GenerateStageWeight();
            }

            signatureLastProgress = (int)Math.Min(SIGNATURE_LOADING_PERCENTAGE, _currentStageBaseLevel + (double)(_currentStageWeight * current) / total);
            SendProgressToView(signatureLastProgress);
        }

        /// <summary>
        /// Spreads decoration progress over what is left of the bar: with signatureLastProgress at
        /// 60 and 3 of 4 items done, it shows 60 + 40*3/4 = 90, capped at 100.
        /// </summary>
        protected virtual void OnDecoratingProgress(int current, int total)
        {
            double remainingPercentageOfProgressBar = 100 - signatureLastProgress;

            // Refresh with percentage between Signatures-Progress and 100%.
            SendProgressToView((int)Math.Min(100, signatureLastProgress + (remainingPercentageOfProgressBar * current / total)));
        }

        #region Presenter Events

        /// <summary>
        /// Stores the dialog's pane sizes in user settings so that
        /// OnAddRemoveReferencesViewGetDimensions can return them the next time the view asks.
        /// </summary>
        void OnAddRemoveReferencesViewDimensionsChanged(AddRemoveReferencesDimensions dimensions)
        {
            UserSettings.Settings.Instance.AddRemoveReferencesTopAreaHeight = dimensions.topAreaHeight;
            UserSettings.Settings.Instance.AddRemoveReferencesBottomAreaHeight = dimensions.bottomAreaHeight;
            UserSettings.Settings.Instance.AddRemoveReferencesLeftAreaWidth = dimensions.leftAreaWidth;
            UserSettings.Settings.Instance.AddRemoveReferencesRightAreaWidth = dimensions.rightAreaWidth;
        }

        /// <summary>
        /// Reads back the four pane sizes saved by OnAddRemoveReferencesViewDimensionsChanged.
        /// </summary>
        AddRemoveReferencesDimensions OnAddRemoveReferencesViewGetDimensions()
        {
            return new AddRemoveReferencesDimensions
            {
                topAreaHeight = UserSettings.Settings.Instance.AddRemoveReferencesTopAreaHeight,
                bottomAreaHeight = UserSettings.Settings.Instance.AddRemoveReferencesBottomAreaHeight,
                leftAreaWidth = UserSettings.Settings.Instance.AddRemoveReferencesLeftAreaWidth,
                rightAreaWidth = UserSettings.Settings.Instance.AddRemoveReferencesRightAreaWidth
            };
        }
        #endregion
    }
}
