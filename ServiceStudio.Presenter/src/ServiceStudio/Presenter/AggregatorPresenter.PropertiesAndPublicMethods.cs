/*
 * Opens modules into an aggregator and exposes the aggregator's parts through explicit interface
 * members, most of which forward to private collaborators such as the module loader, the cloner,
 * the child presenter manager, the undo/redo handler and the menu manager. Opening a module either
 * reuses the current top-level presenter's loader or runs the work as a slow operation through a
 * context object. When no module results, the aggregator it obtained is closed; otherwise that
 * aggregator is handed back to the caller through a ref parameter. Several scoped helpers set a
 * flag, run an action and restore the flag in a finally block. Drag-and-drop acceptance is decided
 * by a chain of early rejections.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using ServiceStudio.DragDrop;
using ServiceStudio.View;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.Commands;
using static ServiceStudio.Presenter.Commands.FindCommands;
using ServiceStudio.Presenter.CompoundDataTypes;
using ServiceStudio.Presenter.CrudWrappers;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.Presenter.Login;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter: AbstractPresenter, IAggregatorDropTarget, IDropTarget, IAggregatorPresenter,
        IAggregatorPresenterWithPublishSupport, IBaseTopLevelPresenterWithPublishSupport, IBaseTopLevelPresenter, ICommandTarget,
        IBasePresenter, ICustomTelemetryProvider, IBaseAggregatorPresenter, ServiceStudio.PluginAPI.Model.IContext, IPresenter,
        ITopLevelPresenter, IEditorPresenterHost, ITelemetryInteractionProvider
    {
        /// <summary>
        /// Returns the created or reused module. When a new aggregator is needed, topLevelPresenter
        /// is replaced by that aggregator only on success, so the caller's reference stays
        /// unchanged if creation yields null or throws.
        /// </summary>
        public static ESpace OpenNewESpace(
            ref ITopLevelPresenter topLevelPresenter, Func<ESpace> createESpace, bool forceNewAggregator)
        {
            var context = new OpenNewESpaceContext { SpaceFactory = createESpace };
            // A fixed top-level presenter forces a new aggregator even when the caller passed
            // false: forceNewAggregator false with IsFixed true becomes true, while false with
            // IsFixed false stays false.
            forceNewAggregator |= topLevelPresenter.IsFixed;
            if (!forceNewAggregator)
            {
                // Reuse path: the presenter is treated as an AggregatorPresenter, the factory goes
                // straight to its loader, and the ref argument is left untouched.
                return topLevelPresenter.As<AggregatorPresenter>().eSpaceLoader.CreateOrReuseESpace(context.SpaceFactory);
            }

            // The context carries the presenter in and the aggregator out. Aggregator starts null
            // so the finally block can tell whether one was obtained before a failure.
            context.TopLevelPresenter = topLevelPresenter;
            ESpace eSpaceToReturn = null;
            context.Aggregator = null;

            try
            {
                // GetSpaceFromAggregator runs inside the slow operation. Its return value becomes
                // the result, and whatever it stored in context.Aggregator is read afterwards.
                eSpaceToReturn = Runtime.Instance.DoSlowOperation(context.TopLevelPresenter, context.GetSpaceFromAggregator);
            }
            finally
            {
                // Runs both on a null result and when the slow operation throws: the aggregator
                // obtained, if any, gets a non-forced close attempt with no cancellation token.
                if (eSpaceToReturn == null)
                {
                    context.Aggregator?.TryCloseAggregator(false, default);
                }
                else
                {
                    // Success hands the new aggregator back through the ref parameter, so the
                    // caller's later calls target it.
                    topLevelPresenter = context.Aggregator;
                }
            }

            return eSpaceToReturn;
        }
        /// <summary>
        /// Same pattern as OpenNewESpace but driven by a LoadRequest: ActivateAggregator runs as a
        /// slow operation owned by owner and leaves its outcome in SpaceResult, AggregatorTarget
        /// and Presenter, which are read after it returns or throws.
        /// </summary>
        private static ESpace OpenESpaceInSlowOperation(ref ITopLevelPresenter owner, LoadRequest request) {
            var context = new ActivationScope { Callback = request, Presenter = owner };
            // Both outputs start null, so an exception thrown before they are assigned is treated
            // as a failed open.
            context.SpaceResult = null;
            context.AggregatorTarget = null;

            try {
                Runtime.Instance.DoSlowOperation(owner, context.ActivateAggregator);
            }
            finally {
                // No module: attempt a non-forced close of whatever aggregator was obtained.
                if (context.SpaceResult == null) {
                    context.AggregatorTarget?.TryCloseAggregator(false, default);
                }
                else {
                    // Presenter starts as owner, so owner only changes if ActivateAggregator
                    // replaced it.
                    owner = context.Presenter;
                }
            }

            return context.SpaceResult;
        }

        /// <summary>
        /// Gets an aggregator for owner from the runtime, copies owner's server silent mode onto
        /// it, then runs the request inside that aggregator's context and returns it.
        /// </summary>
        private static IAggregatorPresenter GetOrCreateAggregator(ITopLevelPresenter owner, LoadRequest request) {
            var context = new ExecutionScope { Handler = request };
            // Async dispatch is chosen only when owner is an AggregatorPresenter whose loader is
            // currently invoking an action; any other owner yields false.
            context.UseAsyncDispatch = owner is AggregatorPresenter aggregator && aggregator.eSpaceLoader.IsInvokingAction;
            // The silent mode is copied in the next line before ExecuteInContext, so the request
            // already runs with the owner's setting.
            context.Aggregator = RuntimeImplementation.Instance.GetAggregatorFor(owner, null, true, "OpenESpace", true, false);
            ((ITopLevelPresenter)context.Aggregator).ServerSilentMode = owner.ServerSilentMode;
            ((ITopLevelPresenter)context.Aggregator).ExecuteInContext(context.ExecuteWithCleanup, false, true);
            return context.Aggregator;
        }

        /// <summary>
        /// Drop handler for a file path: the same string serves as both the path and the initial
        /// last-save path, this aggregator is the starting owner, and the updated ref owner is
        /// discarded.
        /// </summary>
        ESpace IAggregatorDropTarget.LoadAndOpenESpace(string path) {
            ITopLevelPresenter owner = this;
            return LoadAndOpenESpace(
                ref owner, path, path, null, false, false, true, "", null, false, true, false, default(bool?), false);
        }

        ITopLevelView ITopLevelPresenter.View => View;

        /// <summary>
        /// The auto-save name is the path the cloner last saved to.
        /// </summary>
        string IAggregatorPresenter.AutoSaveFilename => eSpaceCloner.SavedPath;

        IBottomPanePresenter IAggregatorPresenter.BottomPanePresenter => bottomPanePresenter;
        IEnumerable<IESpaceTreePresenter> IAggregatorPresenter.ESpaceTreePresenters => TreePresenters;

        /// <summary>
        /// OpenDownloadedESpace raises this flag while it opens a module and clears it in its
        /// finally block.
        /// </summary>
        bool IAggregatorPresenter.IgnoreCheckConflict => conflictCheckSkipped;

        bool IAggregatorPresenter.IsClosed => hasClosed;

        bool IAggregatorPresenter.IsClosing => closing;

        bool IAggregatorPresenter.IsFileDialogOpen => fileDialogOpen;

        /// <summary>
        /// An aggregator reports itself as not fixed, so OpenNewESpace forces a new aggregator for
        /// it only when the caller asks.
        /// </summary>
        bool ITopLevelPresenter.IsFixed => false;

        /// <summary>
        /// Backed by the same field that DisableKeyboardInteractionsIn sets for the span of its
        /// action.
        /// </summary>
        bool IAggregatorPresenter.KeyboardInteractionsDisabled => isLoaded;

        /// <summary>
        /// CanHandleObjectKey refuses every key while this is true, and the setter is private to
        /// this class.
        /// </summary>
        public bool IsReservedForESpace
        {
            get => isDirty;
            private set => isDirty = value;
        }

        public bool HasMergeUndo
        {
            get => isDisposing;
            set => isDisposing = value;
        }

        bool IAggregatorPresenter.MergeShouldNotOverrideOnNext1CP
        {
            get => isSelectionLocked;
            set => isSelectionLocked = value;
        }

        /// <summary>
        /// Silent mode is stored in IsTestRunning. GetOrCreateAggregator copies this value from an
        /// owner onto the aggregator it obtains.
        /// </summary>
        bool ITopLevelPresenter.ServerSilentMode { get => IsTestRunning; set => IsTestRunning = value; }


        IEnumerable<AbstractStandaloneEditorPresenter> IAggregatorPresenter.ModalStandaloneEditorPresenters =>
            childPresenterManager.OpenStandaloneEditors;
        IEnumerable<AbstractStandaloneEditorPresenter> IAggregatorPresenter.ModelessStandaloneEditorsPresenters =>
            childPresenterManager.ActiveStandaloneEditors;

        IMultipleEditorsPresenter IAggregatorPresenter.MultipleEditorsPresenter => multipleEditorsPresenter;

        IPropertiesPresenter IAggregatorPresenter.PropertiesPresenter => propertiesPresenter;

        IPublishInfoProvider IBaseTopLevelPresenterWithPublishSupport.PublishInfoProvider => contextState;

        IRightPanePresenter IAggregatorPresenter.RightPanePresenter => rightPaneHost;
        
        ITreeNavigator IAggregatorPresenter.ExecutionContextState => commandBarHost;

        InteractionType IAggregatorPresenter.ShortcutKeysInteractionType => ShortcutKeysInteractionType;

        void IAggregatorPresenter.ClearPendingState() => topPanePresenter.ExpandSearchBar();

        ServerCommunicationsProvider ITopLevelPresenter.ServerCommunicationsProvider => serverCommunications;

        IStatusBarPresenter IAggregatorPresenter.StatusBarPresenter => statusBarPresenter;

        IServerCommunicationsProvider IBaseTopLevelPresenter.ServerCommunicationsProvider => serverCommunications;

        HighlightingCacheManager IAggregatorPresenter.ServerSessionState => extensionHost;

        PTAEntryPointsList IAggregatorPresenter.EntryPointsList => contextState.EntryPoints;

        TestTenantsManager IAggregatorPresenter.TenantsManager => tenantsManager;

        ISearchService IAggregatorPresenter.SearchService2 => searchService;

        /// <summary>
        /// Created lazily on first read, and only once the server session is logged in. Before
        /// that, the field is returned as is, which is null unless it was set earlier. A created
        /// instance is cached and reused on later reads.
        /// </summary>
        IApplicationInformationService ITopLevelPresenter.ApplicationInformationService {
            get {
                if (appInfoService == null && serverCommunications.IsLoggedIn)
                    appInfoService = new ApplicationInformationService(this);
                return appInfoService;
            }
        }

        public SerializedRunner.ISerializedRunner SerializedRunner {  get => serializedRunner; private set => serializedRunner = value; }

        ESpace IBaseAggregatorPresenter.ActiveESpace => ActiveESpace;

        IEditorPresenter IBaseAggregatorPresenter.ActiveEditor => ActiveEditor;

        /// <summary>
        /// Null when there is no multiple-editors presenter.
        /// </summary>
        IEditorPresenter IBaseAggregatorPresenter.SelectedEditor => multipleEditorsPresenter?.SelectedEditor;

        string IBaseAggregatorPresenter.DeveloperId => CurrentUserName;

        bool IBaseTopLevelPresenter.IsUnattended => false;

        ESpace ICommandTarget.OwnerESpace => ActiveESpace;

        BridaNia.Model.IModelServices ServiceStudio.PluginAPI.Model.IContext.ModelServices => Runtime.Instance.ModelServices;

        ICompoundDataTypeTreeService IAggregatorPresenter.CompoundDataTypeTreeService => compoundDataTypeTreeService;

        IGuidedAssistanceProvider ITopLevelPresenter.GuidedAssistanceProvider => guidedAssistanceHost;

        /// <summary>
        /// The interface events are aliases: adding or removing a handler here changes the
        /// underlying event's invocation list directly.
        /// </summary>
        event EventHandler<OpenEditorRequestedEventArgs> IAggregatorPresenter.OpenEditorRequested
        {
            add => OpenEditorRequested2 += value;
            remove => OpenEditorRequested2 -= value;
        }
        event Action IAggregatorPresenter.ActiveESpaceChanged
        {
            add => ObjectInEditionReset += value;
            remove => ObjectInEditionReset -= value;
        }
        event Action<EnvironmentChangeType> IAggregatorPresenter.EnvironmentChanged
        {
            add => EnvironmentChanged2 += value;
            remove => EnvironmentChanged2 -= value;
        }
        void ITopLevelPresenter.Activate() => Activate();
        /// <summary>
        /// Checks run in order, and the first failing one rejects the drop; reaching the end
        /// accepts it. With no source presenter, every source-based check is skipped, so such drops
        /// are judged only on whether the target is read-only.
        /// </summary>
        bool IAggregatorPresenter.AllowDrop(AbstractPresenter targetPresenter, DragInfo dragInfo, DropResult dropResult) {
            var context = new AllowDropContext { TargetPresenter = targetPresenter };
            // The target must belong to this aggregator; MustBe asserts that precondition.
            context.TargetPresenter.Aggregator.MustBe(this);
            if (dragInfo.SourcePresenter != null) {
                // A read-only source may still be copied from, but moving out of it is refused.
                if (dragInfo.SourcePresenter.ReadOnlyMode && dropResult.Feedback.DropType == DropType.Move) {
                    return false;
                }
            }
            if (context.TargetPresenter.ReadOnlyMode) {
                return false;
            }
            // Drops onto a child presenter that would create or update a kind hidden there are
            // refused. The one exception is an entity source whose resulting kinds are all query
            // kinds. Drops onto the aggregator itself skip this check.
            if (dragInfo.SourcePresenter != null && context.TargetPresenter != this &&
                dropResult.NewOrUpdatedObjectKinds.Any(context.IsKindHidden))
            {
                if (dragInfo.SourceObject is not AbstractEntity || !dropResult.NewOrUpdatedObjectKinds.All(CloseCallbacks.Instance.IsQueryKind))
                {
                    return false;
                }
            }

            // Tree-to-non-tree drops are refused when they move or when they carry a widget. A
            // drop into a tree from a non-tree presenter is refused outright.
            if (dragInfo.SourcePresenter is IESpaceTreePresenter)
            {
                if (context.TargetPresenter is not IESpaceTreePresenter &&
                    (dropResult.Feedback.DropType == DropType.Move || dragInfo.SourceObject is AbstractWidget))
                    return false;
            }
            else if (context.TargetPresenter is IESpaceTreePresenter && dragInfo.SourcePresenter != null)
                return false;
            // Tool presenters belonging to another aggregator cannot drop here.
            if (dragInfo.SourcePresenter != null && dragInfo.SourcePresenter.Aggregator != this) {
                if (dragInfo.SourcePresenter is IToolsPresenter)
                    return false;
            }

            return true;
        }

        public void CallOpenEditorRequested(AbstractObject obj, PropertyDescriptor prop)
            => RaiseOpenEditorRequested(obj, prop);
        public void CallOpenEditorRequested(object customData)
            => RaiseOpenEditorRequested(customData);
        void IAggregatorPresenter.NotifyEnvironmentChanged(EnvironmentChangeType environmentChangeType)
            => NotifyEnvironmentChanged2(environmentChangeType);
        void IAggregatorPresenter.OnEnvironmentChanged(EnvironmentChangeType environmentChangeType)
            => OnEnvironmentChanged2(environmentChangeType);
        void IAggregatorPresenter.RefreshAllPresenters2() => animationsService.ClearStarsAnimationTargets();
        /// <summary>
        /// A new file name is requested only when the origin has been saved before, meaning
        /// LastSavePath is non-empty. The out clone is discarded, and the cloner's return value is
        /// the result.
        /// </summary>
        ESpace IAggregatorPresenter.CloneESpace(ESpace origin, bool systemEspace)
            => eSpaceCloner.OpenOrCloneESpace(origin, !origin.LastSavePath.IsEmpty(), systemEspace, out _, null);
        ESpace IAggregatorPresenter.CloneESpace(ESpace origin, bool askForNewFileName, bool transformSystemESpaceIntoUserESpace, out ESpace clone)
            => eSpaceCloner.OpenOrCloneESpace(origin, askForNewFileName, transformSystemESpaceIntoUserESpace, out clone, null);
        /// <summary>
        /// Same save-path rule, but system-module conversion is always off and newKey is passed
        /// through to the cloner.
        /// </summary>
        ESpace IAggregatorPresenter.CloneESpace(ESpace origin, ObjectKey newKey)
            => eSpaceCloner.OpenOrCloneESpace(origin, !origin.LastSavePath.IsEmpty(), false, out _, newKey);
        bool IAggregatorPresenter.Close() => TryCloseAggregator(false, default);
        bool IAggregatorPresenter.Close(CancellationToken token) => TryCloseAggregator(false, token);
        /// <summary>
        /// The aggregator closes only after its active module closed. If the module does not close,
        /// the aggregator stays open and false is returned.
        /// </summary>
        bool IAggregatorPresenter.CloseAggregatorAndESpace() {
            if (eSpaceLoader.CloseESpace(ActiveESpace, false)) {
                return TryCloseAggregator(false, default);
            }
            return false;
        }
        bool IAggregatorPresenter.CloseESpace(ESpace eSpace) => eSpaceLoader.CloseESpace(eSpace, false);
        public void DelayGlobalRefreshesIn(Action action) => childPresenterManager.ExecuteOnHost(action);
        void IBaseTopLevelPresenter.DisableCommandCompleteIn(Action action) => childPresenterManager.RunWithReentryGuard(action);
        /// <summary>
        /// The previous flag value is saved and restored in finally. An inner call therefore leaves
        /// interactions disabled if an outer call disabled them, and an exception from the action
        /// still restores the flag.
        /// </summary>
        public void DisableKeyboardInteractionsIn(Action action) {
            var currentKeyboardInteractionsDisabled = isLoaded;
            isLoaded = true;
            try {
                action();
            }
            finally {
                isLoaded = currentKeyboardInteractionsDisabled;
            }
        }
        public void DisplayStandaloneEditor(AbstractStandaloneEditorPresenter standaloneEditor) =>
            childPresenterManager.DisplayStandaloneEditor2(standaloneEditor);
        public bool DisplayModalStandaloneEditor(AbstractStandaloneEditorPresenter standaloneEditor, bool isTrueModal, ExecutionBehavior behavior = null) =>
            childPresenterManager.ShowModalEditor(standaloneEditor, isTrueModal, behavior);
        void IAggregatorPresenter.ExecuteWithESpaceInstanceIdOverride(Guid instanceId, Action action) =>
            eSpaceInstanceContext.RunWithInstanceId(instanceId, action);
        void IAggregatorPresenter.EnsureESpaceTreeTabIsSelected(AbstractObject obj) {
        }
        /// <summary>
        /// Forced close: passes true and no cancellation token.
        /// </summary>
        void IAggregatorPresenter.ForceClose() => TryCloseAggregator(true, default);
        void IAggregatorPresenter.ForceCloseESpaces() => eSpaceLoader.ValidateAllESpaces();
        IEnumerable<InteractionItem> IAggregatorPresenter.GetInteractionItems3(InteractionType relativeToInteractionType) =>
            GetTopPaneMenuItems(relativeToInteractionType);

        public ILoginService LoginService => GetAggregatorWindow().LoginService;

        public ICrudWrappersService CrudWrappersService => crudWrappersHost;

        InteractionType IAggregatorPresenter.MainMenuInteractionTypes => mainMenuManager.InteractionKind;
        IEnumerable<InteractionItem> IAggregatorPresenter.GetMainMenuItems2() => mainMenuManager.GetInteractionItems();
        Guid IAggregatorPresenter.GetModalStandaloneEditorCommandRepeatId() => childPresenterManager.EnsureCommandRepeatId();
        IAggregatorWindow ITopLevelPresenter.GetOwnerAggregatorWindow() => GetAggregatorWindow();
        IPresenterState IBaseAggregatorPresenter.GetPresenterState() => GetCurrentState(ActiveEditor);
        IESpaceTreePresenter IAggregatorPresenter.GetSelectedESpaceTreePresenter() => SelectedTreePresenter;
        /// <summary>
        /// Returns null when no pane is registered for the operation id, rather than throwing.
        /// </summary>
        IServerMessagesPanePresenter IAggregatorPresenter.GetServerMessagesPanePresenter(int serverOperationId) =>
            serverMessagePanes.GetValueOrDefault(serverOperationId);
        IEnumerable<InteractionItem> IAggregatorPresenter.GetShortcutItems() => GetShortcutInteractions();
        IEnumerable<InteractionItem> IAggregatorPresenter.GetUndoRedoItems(InteractionItemOrder undoOrder, InteractionItemOrder redoOrder, InteractionType interactionType) =>
            undoRedoHandler.GetOrderedItems(undoOrder, redoOrder, interactionType);
        /// <summary>
        /// Loads from bytes only: the loader gets no file path, no recover mode and no module to
        /// close.
        /// </summary>
        ESpace IAggregatorPresenter.LoadESpace(byte[] bytes, string initialLastSavePath, Action onErrorFeedback, bool silentUpgrade, bool forceModified, ESpace localESpaceToCheckIPP, bool readOnlyMode, bool? isIsolated, bool isMergeContext) =>
            eSpaceLoader.CreateESpace(null, initialLastSavePath, bytes, false, silentUpgrade, null, onErrorFeedback, forceModified, localESpaceToCheckIPP, readOnlyMode, isIsolated, isMergeContext);
        ESpace IAggregatorPresenter.LoadESpace(string path, string initialLastSavePath, byte[] bytes, bool recoverMode, bool silentUpgrade, ESpace eSpaceToClose,
            Action onErrorFeedback, bool forceModified, ESpace localESpaceToCheckIPP, bool readOnlyMode, bool? isIsolated, bool isMergeContext) =>
            eSpaceLoader.CreateESpace(path, initialLastSavePath, bytes, recoverMode, silentUpgrade, eSpaceToClose, onErrorFeedback, forceModified, localESpaceToCheckIPP, readOnlyMode, isIsolated, isMergeContext);
        void IAggregatorPresenter.OnAfterDragDrop(IPresenter targetPresenter, DragInfo dragInfo, DropResult dropResult) {
        }
        /// <summary>
        /// Decides whether this aggregator can take the module identified by key. A reserved
        /// aggregator refuses every key. An empty aggregator, meaning no open standalone editors
        /// and no root modules, accepts any key, and a null key is accepted only when empty.
        /// Otherwise a key is accepted only if some root module matches it. Example: with one root
        /// module open, a null key gives false, while that module's key gives true.
        /// </summary>
        bool ITopLevelPresenter.CanHandleObjectKey(ObjectKey key) {
            var context = new CanReplaceESpaceContext { Key = key };
            if (IsReservedForESpace) {
                return false;
            }

            var isEmpty = childPresenterManager.OpenStandaloneEditors.IsEmpty() && RootSpaces.IsEmpty();
            if (context.Key == null) {
                return isEmpty;
            }

            if (isEmpty) {
                return true;
            }

            // MatchesKey compares each root module with the key; the first match accepts.
            return RootSpaces.Any(context.MatchesKey);
        }

        /// <summary>
        /// Requires an active module. Finds the first child of the active module that is a
        /// download-and-open target and whose selected object matches the key. Returns false when
        /// none matches; otherwise it navigates to the object and returns true.
        /// </summary>
        public bool TryOpenElement(ObjectKey elementKey)
        {
            var context = new ObjectKeyMatchScope { Key = elementKey };
            var obj = ActiveESpace.GetAllChildrenOfType<IDownloadAndOpenTarget>()
                .Select(CloseCallbacks.Instance.SelectObject)
                .FirstOrDefault(context.MatchesObjectKey);

            if (obj == null)
            {
                return false;
            }

            switch (obj)
            {
                // Web reference methods and action targets first close the selected editor, if
                // there is one, and run Find Usages on the object. They then fall through to the
                // common navigation.
                case WebReferenceMethod _:
                case IExecuteActionTarget _:
                    if (multipleEditorsPresenter is { SelectedEditor: not null })
                        ((IEditorPresenterHost)multipleEditorsPresenter).CloseEditor(multipleEditorsPresenter.SelectedEditor);
                    FindUsages.Instance.Execute((ICommandTarget)obj, this);
                    break;
            }

            NavigationCommands.NavigateTo(this, obj);
            return true;
        }

        /// <summary>
        /// Private event over the eSpaceLoadedHandlers delegate field; the ESpaceLoaded interface
        /// event forwards to it.
        /// </summary>
        private event Action<ESpace> ESpaceLoadedHandler
        {
            add => eSpaceLoadedHandlers += value;
            remove => eSpaceLoadedHandlers -= value;
        }

        event Action<ESpace> IBaseAggregatorPresenter.ESpaceLoaded {
            add => ESpaceLoadedHandler += value;
            remove => ESpaceLoadedHandler -= value;
        }

        /// <summary>
        /// Passes the closed module to the ESpaceLoaded subscribers; with no subscribers the
        /// null-conditional call does nothing.
        /// </summary>
        void IAggregatorPresenter.OnESpaceClosed(ESpace eSpace) => eSpaceLoadedHandlers?.Invoke(eSpace);
        void IAggregatorPresenter.HandleCommandComplete(CommandResult result) => childPresenterManager.HandleCommandResult(result);
        void IAggregatorPresenter.ReleaseResources() => ClearApplicationInfo();
        void IAggregatorPresenter.EvaluateOperationContext() => undoRedoHandler.RememberCurrentCommand();
        bool IAggregatorPresenter.ShouldWrapUndoOperationInVerySlowOperation() => undoRedoHandler.IsCurrentCommandRemembered();
        /// <summary>
        /// Refreshes the toolbar and view for the requested isolation state. The visibility change
        /// is applied only when a value is given, true or false. Any exception it throws is handled
        /// silently with the looked-up message instead of propagating.
        /// </summary>
        void IAggregatorPresenter.SetIsolationState(bool? reloadESpaceAsIsolated) {
            var context = new ApplyOperationContext { Presenter = this, Visible = reloadESpaceAsIsolated };
            mainMenuManager.UpdateToolbar();
            refreshController.RefreshView2(context.Visible);
            if (context.Visible.HasValue) {
                Safe.Action(context.ApplyVisibility).ExecuteWithSilentErrorHandling(
                    StringResources.LookupString(23329), (ExceptionType)10, null, null);
            }
        }

        /// <summary>
        /// Opens a module with conflict checks skipped. The flag must have been false on entry. In
        /// finally it is reset to false rather than to the saved value, so this call must not run
        /// inside another one that already set the flag.
        /// </summary>
        ESpace IAggregatorPresenter.OpenDownloadedESpace(ESpace eSpace) {
            var currentIgnoreCheckConflict = conflictCheckSkipped;
            conflictCheckSkipped = true;
            currentIgnoreCheckConflict.MustBeFalse();
            try {
                return eSpaceLoader.TryOpenESpace(eSpace);
            }
            finally {
                conflictCheckSkipped = false;
            }
        }
        ESpace IAggregatorPresenter.OpenESpace(ESpace eSpace) => eSpaceLoader.TryOpenESpace(eSpace);
        IEnumerable<ESpace> IBaseAggregatorPresenter.OpenedESpaces => RootSpaces;
        void IAggregatorPresenter.Redo(int count) => undoRedoHandler.TryRedo(count);
        void IAggregatorPresenter.ResetSelection() => RequestLoginRefresh();
        void ITopLevelPresenter.RefreshMainToolBar() => mainMenuManager.UpdateToolbar();
        void IAggregatorPresenter.CompleteInitialization() => mainMenuManager.UpdateServerToolbar();
        void IAggregatorPresenter.RefreshAfterLoad() => refreshController.RefreshView2(null);
        void IAggregatorPresenter.OnSelectedTabChanged(string presenterId) => RemoveChildPresenterById(presenterId);
        IEnumerable<InteractionItem> IAggregatorPresenter.GetContextMenuItems2() => GetContextMenuItems();
        /// <summary>
        /// Saves the module to the path; the operation id comes back when it was written, -1 when not.
        /// </summary>
        int IAggregatorPresenter.SaveESpaceInBrowser(ESpace eSpace, string path, int operationId) =>
            eSpaceCloner.SaveESpace(eSpace, path, false, out _) ? operationId : -1;
    }
}
