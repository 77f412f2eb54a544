/*
 * Stands in for an aggregator presenter by implementing a wide set of presenter and publish
 * interfaces, where most members return fixed values, run a given action at once, store a value,
 * or throw. Three pieces of state tie it together: a static map from each ESpace to the presenter
 * holding it, kept by the ActiveESpace setter; a static Instance slot filled by the constructor
 * and cleared by Close; and a per-instance table of server messages panes keyed by rising
 * operation ids. The constructor sets ActiveESpace first, then builds or takes the communications
 * provider and the objects that depend on it. Dispose and the Close variants undo this: they clear
 * the active ESpace, dispose the helpers and any owned provider, and free the static slot.
 */
#nullable enable
using ServiceStudio.ServerCommunications;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using System;
using ServiceStudio.Commands;
using System.Collections.Generic;
using ServiceStudio.Verify;
using System.Linq;
using System.Threading.Tasks;
using BridaNia.ServiceStudio.ShortcutKeys;
using System.Threading;
using System.Collections.Concurrent;
using ServiceStudio.Model;
using BridaNia.Communication.Identity.Exceptions;
using ServiceStudio.Common.Observability;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.PluginAPI;
using BridaNia.Model;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.View;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.DragDrop;
using ServiceStudio.Presenter.CrudWrappers;
using ServiceStudio.Common;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.Presenter.Login;
using ServiceStudio.Presenter.SerializedRunner;
using ServiceStudio.Telemetry.Data;
using ICompoundDataTypeTreeService = ServiceStudio.Presenter.CompoundDataTypes.ICompoundDataTypeTreeService;




namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// WARNING - Do not rely on this class being perfectly functional. It implements only the methods that are
    /// currently necessary for tests, so do bear the additional effort of adding functionality as you use it
    /// </summary>
    public class MockAggregatorPresenter : MockPresenter, IMockAggregatorPresenter, IAggregatorPresenterWithPublishSupport, IPublishInfoProvider
    {
        /// <summary>
        /// Pre-decrements the shared static counter, so the first instance gets -1, the second -2
        /// and so on. IBasePresenter.Id exposes this value as text, for example "-2".
        /// </summary>
        private readonly int _id = --idCounter;

        private static int idCounter = 0;

        /// <summary>
        /// Maps operation ids from NewServerMessagesPane to their panes. Entries are only ever
        /// added, so every id handed out stays resolvable for the life of this presenter.
        /// </summary>
        private readonly IDictionary<int, MockServerMessagesPanePresenter> _messages = new Dictionary<int, MockServerMessagesPanePresenter>();

        /// <summary>
        /// Every parameter is optional. A null argument makes the constructor create a default or
        /// fall back to a substitute for that dependency.
        /// </summary>
        public MockAggregatorPresenter(
            ESpace? activeESpace = null,
            ServerCommunicationsProvider? serverCommunicationsProvider = null,
            bool registerAsStaticInstance = true,
            IAggregatorWindow? aggregatorWindow = null,
            ITopLevelPresenter? topLevelPresenter = null,
            bool isFixed = false) : base(null)
        {
            // Going through the property, not the field, registers the ESpace in the static
            // reservedESpaces map, so GetInstanceForESpace finds this presenter from here on. If
            // another presenter had already registered the same ESpace, the map entry is
            // overwritten to point here.
            ActiveESpace = activeESpace; // must be the first thing in the constructor, we need this ASAP

            // A provider created here is owned, and the flag makes Close dispose it. A provider
            // passed in by the caller is never disposed by this class, so the caller keeps that
            // job.
            if (serverCommunicationsProvider == null)
            {
                this.disposeServerCommunicationsProvider = true;
                this.serverCommunicationsProvider = ServerCommunicationsProvider.GetNewInstance(this);
            }
            else
            {
                this.serverCommunicationsProvider = serverCommunicationsProvider;
            }

            this.aggregatorWindow = aggregatorWindow;
            this.topLevelPresenter = topLevelPresenter;
            this.isFixed = isFixed;

            this.mergeShouldNotOverrideOnNext1CP = false;
            // A supplied window's login service is reused. Without a window, the services factory
            // makes a fresh one.
            this.loginService = aggregatorWindow != null ? aggregatorWindow.LoginService : ServicesFactory.Instance.CreateLoginService();

            // Reads back the field just assigned. Both helpers are built only when a provider
            // exists; otherwise their fields stay null, and Close and the EntryPointsList and
            // TenantsManager members see null.
            if (ServerCommunicationsProvider is not null)
            {
                ptaEntryPointsList = new PTAEntryPointsList(ServerCommunicationsProvider);
                testTenantsManager = new TestTenantsManager(this);
            }

            this.registerAsStaticInstance = registerAsStaticInstance;


            // Only instances made with the flag touch the static Instance slot. Close clears the
            // slot under the same flag, so an instance made with false neither sets nor clears it.
            if (registerAsStaticInstance)
            {
                Instance.MustNotBeSet();
                Instance = this;
            }

            // Fills in runtime properties only when the ESpace has none, leaving existing ones
            // untouched. The first lambda reads the provider each time it is called rather than
            // once here. The second lambda always yields null.
            if (activeESpace != null && activeESpace.RuntimeProperties == null)
            {
                activeESpace.RuntimeProperties = new Model.ESpace.ESpaceRuntimeProperties(() => ServerCommunicationsProvider, () => null);
            }

            // The guidance service comes from the window when one is given and its GuidanceService
            // is not null. Otherwise a MockGuidanceService is used.
            this.guidedAssistanceProvider = ServicesFactory.Instance.CreateGuidedAssistanceProvider(this, (aggregatorWindow?.GuidanceService) ?? new MockGuidanceService());

            // Built last, with this aggregator passed in, so the verify messages pane inside it is
            // tied to this presenter.
            bottomPanePresenter = new MockBottomPanePresenter(this);
        }

        /// <summary>
        /// Set by the constructor only when registerAsStaticInstance is true, and reset to null by
        /// Close under the same flag.
        /// </summary>
        public static MockAggregatorPresenter? Instance { get; private set; }

        /// <summary>
        /// Get the Aggregator instane matching the given ESpace instance.
        /// This is usefull for cases were the ESpace is managed by aggragators different than the "Active" one. For instance this happens in aggregator copies.
        /// </summary>
        public static MockAggregatorPresenter? GetInstanceForESpace(ESpace eSpace)
        {
            if (reservedESpaces.TryGetValue(eSpace, out MockAggregatorPresenter? presenter))
            {
                return presenter;
            }
            return null;
        }

        /// <summary>
        /// Clearing ActiveESpace first removes this presenter's registry entry before the base
        /// class tears down. Close then releases the helpers, the owned provider and the static
        /// slot.
        /// </summary>
        public override void Dispose()
        {
            ActiveESpace = null;
            base.Dispose();
            Close();
        }


        /// <summary>
        /// Disposes whatever helpers were built. The null-conditional calls cover instances created
        /// while the provider was null. This overload returns true in every case; only the
        /// cancellable interface overload can report false.
        /// </summary>
        public bool Close()
        {
            TestTenants?.Dispose();
            PtaEntryPoints?.Dispose();
            if (disposeServerCommunicationsProvider)
            {
                ServerCommunicationsProvider?.Dispose();
            }
            if (registerAsStaticInstance)
            {
                Instance = null;
            }

            return true;
        }

        /// <summary>
        /// Returns the messages of the pane from the most recent NewServerMessagesPane call. It
        /// is null when no pane has been created yet, because the operation id is still 0.
        /// </summary>
        public IEnumerable<MessageDefinition>? GetLastServerOperationMessages()
            => _messages.GetValueOrDefault(lastServerOperationId)?.Messages;

        private readonly ServerCommunicationsProvider serverCommunicationsProvider;
        private readonly bool disposeServerCommunicationsProvider;

        public ServerCommunicationsProvider ServerCommunicationsProvider => serverCommunicationsProvider;

        ServiceStudio.ServerCommunications.IServerCommunicationsProvider? IBaseTopLevelPresenter.ServerCommunicationsProvider => this.ServerCommunicationsProvider;

        public ILoginService LoginService => loginService;

        /// <summary>
        /// The numeric id from the counter as text, for example "-1" for the first instance.
        /// </summary>
        string IBasePresenter.Id => _id.ToString();

        IBaseAggregatorPresenter IPresenter.Aggregator => this;
        IEditorPresenter? IBaseAggregatorPresenter.ActiveEditor => null;

        ICompoundDataTypeTreeService IAggregatorPresenter.CompoundDataTypeTreeService => throw new NotImplementedException();

        IGuidedAssistanceProvider? ITopLevelPresenter.GuidedAssistanceProvider => guidedAssistanceProvider;

        /// <summary>
        /// Each call returns a new empty state, and RestorePresenterState ignores whatever it gets,
        /// so a save and restore round-trip carries nothing.
        /// </summary>
        IPresenterState IBaseAggregatorPresenter.GetPresenterState()
        {
            return new EmptyPresenterState();
        }

        /// <summary>
        /// A state with no children, an empty presenter id and no focus. It serializes to null, and
        /// its instance-id override does nothing.
        /// </summary>
        private class EmptyPresenterState : IPresenterState
        {
            public IPresenterState[] ChildPresentersState => Array.Empty<IPresenterState>();
            public string PresenterId => String.Empty;
            public bool IsFocused => false;

            public string? SerializeToString()
            {
                return null;
            }

            public void OverrideESpaceInstanceId(Guid newESpaceInstanceId)
            {
            }
        }

        void IBaseAggregatorPresenter.RestorePresenterState(IPresenterState state)
        {
        }

        /// <summary>
        /// Keeps the static map in step with the field. Trace: a presenter holds E1, and E2 is
        /// assigned. E1 is removed from the map, E2 is mapped to this presenter, and the field
        /// becomes E2. Assigning null only removes the old entry and clears the field.
        /// </summary>
        public ESpace? ActiveESpace
        {
            get { return this.activeESpace; }
            set
            {
                if (this.activeESpace != null)
                {
                    // TryRemove matches by key alone. It removes the entry for the old ESpace even
                    // if another presenter has since claimed that same ESpace.
                    bool removed = reservedESpaces.TryRemove(this.activeESpace, out _);
                }

                if (value == null)
                {
                    this.activeESpace = null;
                    return;
                }

                reservedESpaces[value] = this;

                this.activeESpace = value;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public PresenterContext GetPresenterContext() => new(this, (IBaseTopLevelPresenter)this);

        /// <summary>
        /// Follows the active ESpace to its owner, and yields null when no ESpace is active.
        /// </summary>
        ESpace? ServiceStudio.Commands.ICommandTarget.OwnerESpace => ActiveESpace?.OwnerESpace;

        /// <summary>
        /// Static, so it is shared by every instance and every thread. The concurrent dictionary
        /// lets different threads register and release ESpaces without extra locking.
        /// </summary>
        private static readonly ConcurrentDictionary<ESpace, MockAggregatorPresenter> reservedESpaces
            = new ConcurrentDictionary<ESpace, MockAggregatorPresenter>();

        void IAggregatorPresenter.ReleaseResources() { }
        bool IPresenter.CanDisplayProperties => true;

        /// <summary>
        /// Returns the field built in the constructor, which is still null when no provider was
        /// present then.
        /// </summary>
        PTAEntryPointsList IAggregatorPresenter.EntryPointsList => PtaEntryPoints;

        private PTAEntryPointsList PtaEntryPoints { get => this.ptaEntryPointsList; }

        /// <summary>
        /// Same as the entry point list: null when the constructor had no provider.
        /// </summary>
        TestTenantsManager IAggregatorPresenter.TenantsManager => TestTenants;

        private TestTenantsManager TestTenants { get => this.testTenantsManager; }

        string IAggregatorPresenter.AutoSaveFilename => throw new NotImplementedException();
        IBottomPanePresenter IAggregatorPresenter.BottomPanePresenter => bottomPanePresenter;

        IEnumerable<IESpaceTreePresenter> IAggregatorPresenter.ESpaceTreePresenters => throw new NotImplementedException();

        public IStatusBarPresenter StatusBarPresenter => statusBarPresenter;

        bool IAggregatorPresenter.IgnoreCheckConflict => throw new NotImplementedException();

        /// <summary>
        /// IsClosed and IsClosing report false in every state, even after Close has run.
        /// </summary>
        bool IAggregatorPresenter.IsClosed => false;

        bool IAggregatorPresenter.IsClosing => false;

        /// <summary>
        /// Plain stored flags with no side effects. The merge flag below starts false in the
        /// constructor.
        /// </summary>
        bool IAggregatorPresenter.HasMergeUndo { get => hasMergeUndo; set => hasMergeUndo = value; }

        bool IAggregatorPresenter.MergeShouldNotOverrideOnNext1CP
        {
            get => mergeShouldNotOverrideOnNext1CP;
            set => mergeShouldNotOverrideOnNext1CP = value;
        }

        /// <summary>
        /// A stored flag that this class reads nowhere; whoever sets it reads it back.
        /// </summary>
        public bool HasOpenedActiveESpace { get => hasOpenedActiveESpace; set => hasOpenedActiveESpace = value; }

        bool IAggregatorPresenter.IsFileDialogOpen => throw new NotImplementedException();

        bool ITopLevelPresenter.IsFixed => this.isFixed;

        bool IAggregatorPresenter.KeyboardInteractionsDisabled => throw new NotImplementedException();

        IEnumerable<AbstractStandaloneEditorPresenter> IAggregatorPresenter.ModalStandaloneEditorPresenters => throw new NotImplementedException();

        IEnumerable<AbstractStandaloneEditorPresenter> IAggregatorPresenter.ModelessStandaloneEditorsPresenters => throw new NotImplementedException();

        IMultipleEditorsPresenter IAggregatorPresenter.MultipleEditorsPresenter => throw new NotImplementedException();

        IPropertiesPresenter IAggregatorPresenter.PropertiesPresenter => throw new NotImplementedException();

        IRightPanePresenter IAggregatorPresenter.RightPanePresenter => throw new NotImplementedException();

        ITreeNavigator IAggregatorPresenter.ExecutionContextState => throw new NotImplementedException();

        bool ITopLevelPresenter.ServerSilentMode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        InteractionType IAggregatorPresenter.ShortcutKeysInteractionType => throw new NotImplementedException();

        ServiceStudio.View.IAggregatorView? IAggregatorPresenter.View => null;

        ITopLevelView? ITopLevelPresenter.View => null;

        HighlightingCacheManager IAggregatorPresenter.ServerSessionState => throw new NotImplementedException();

        ISearchService IAggregatorPresenter.SearchService2 => throw new NotImplementedException();

        /// <summary>
        /// Built from ActiveESpace alone, so the only ESpace reported as open is the active one.
        /// </summary>
        IEnumerable<ESpace> IBaseAggregatorPresenter.OpenedESpaces => ActiveESpace.ToEnumerable();
        IEditorPresenter? IBaseAggregatorPresenter.SelectedEditor => null;
        string? IBaseAggregatorPresenter.DeveloperId => null;

        /// <summary>
        /// Reports unattended mode in every case.
        /// </summary>
        bool IBaseTopLevelPresenter.IsUnattended => true;

        /// <summary>
        /// Created on the first read, with this presenter as its argument, then cached, so every
        /// later read returns the same object.
        /// </summary>
        Model.IApplicationInformationService? ITopLevelPresenter.ApplicationInformationService
        {
            get
            {
                if (applicationInformationService is null)
                {
                    applicationInformationService = new ApplicationInformationService(this);
                }
                return applicationInformationService;
            }

        }

        /// <summary>
        /// A plain stored name, null until set. The matching key property below throws on both get
        /// and set.
        /// </summary>
        string? IPublishInfoProvider.OwnerApplicationName
        {
            get => ownerApplicationName;
            set => ownerApplicationName = value;
        }

        ObjectKey IPublishInfoProvider.OwnerApplicationKey
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        IToolsPresenter IAggregatorPresenter.ToolsPresenter => throw new NotImplementedException();

        /// <summary>
        /// Subscribing to ActiveESpaceChanged or EnvironmentChanged throws. Subscribing to
        /// OpenEditorRequested or ESpaceLoaded is accepted, but the handler is dropped, so neither
        /// event ever fires.
        /// </summary>
        event Action IAggregatorPresenter.ActiveESpaceChanged
        {
            add => throw new NotImplementedException();
            remove => throw new NotImplementedException();
        }

        event Action<ServiceStudio.View.EnvironmentChangeType> IAggregatorPresenter.EnvironmentChanged
        {
            add => throw new NotImplementedException();
            remove => throw new NotImplementedException();
        }

        event EventHandler<OpenEditorRequestedEventArgs>? IAggregatorPresenter.OpenEditorRequested
        {
            add { }
            remove { }
        }

        event Action<ESpace>? IBaseAggregatorPresenter.ESpaceLoaded
        {
            add { }
            remove { }
        }

        /// <summary>
        /// From here on the members follow three patterns: an empty body quietly succeeds, a throw
        /// marks behaviour this presenter does not provide, and a direct invoke runs the given
        /// action at once on the caller's thread.
        /// </summary>
        void IAggregatorPresenter.OnESpaceClosed(ESpace eSpace)
        { }

        void ITopLevelPresenter.Activate()
        { }

        bool IAggregatorPresenter.AllowDrop(AbstractPresenter targetPresenter, DragInfo dragInfo, DropResult dropResult) => throw new NotImplementedException();
        void IAggregatorPresenter.NotifyEnvironmentChanged(EnvironmentChangeType changeType) => throw new NotImplementedException();
        void IAggregatorPresenter.OnEnvironmentChanged(EnvironmentChangeType changeType) => throw new NotImplementedException();
        /// <summary>
        /// The refresh and tab notifications do nothing, so the calling code can run without a
        /// view.
        /// </summary>
        void IAggregatorPresenter.RefreshAllPresenters2()
        { }
        void IAggregatorPresenter.OnSelectedTabChanged(string tab)
        { }
        void ITopLevelPresenter.RefreshInternalState()
        { }
        int IAggregatorPresenter.SaveESpaceInBrowser(ESpace eSpace, string path, int operationId) => throw new NotImplementedException();
        ESpace IAggregatorPresenter.CloneESpace(ESpace origin, bool systemEspace) => throw new NotImplementedException();
        ESpace IAggregatorPresenter.CloneESpace(ESpace origin, bool askForNewFileName, bool transformSystemESpaceIntoUserESpace, out ESpace? clone) => throw new NotImplementedException();
        ESpace IAggregatorPresenter.CloneESpace(ESpace origin, ObjectKey newKey) => throw new NotImplementedException();
        bool IAggregatorPresenter.CloseESpace(ESpace eSpace) => throw new NotImplementedException();
        /// <summary>
        /// Unlike the two members below it, which run the action at once without suspending
        /// anything, this one throws before the action runs.
        /// </summary>
        public void DelayGlobalRefreshesIn(Action action) => throw new NotImplementedException();
        void IBaseTopLevelPresenter.DisableCommandCompleteIn(Action action) => action.Invoke();
        public void DisableKeyboardInteractionsIn(Action action) => action.Invoke();
        void IAggregatorPresenter.ExecuteWithESpaceInstanceIdOverride(Guid instanceId, Action action) => throw new NotImplementedException();

        void IAggregatorPresenter.EnsureESpaceTreeTabIsSelected(AbstractObject obj) => throw new NotImplementedException();
        void IAggregatorPresenter.ForceClose() => throw new NotImplementedException();
        void IAggregatorPresenter.ForceCloseESpaces() => throw new NotImplementedException();
        IEnumerable<InteractionItem> IAggregatorPresenter.GetContextMenuItems2() => throw new NotImplementedException();
        IEnumerable<InteractionItem> IAggregatorPresenter.GetInteractionItems3(InteractionType interactionType) => throw new NotImplementedException();
        InteractionType IAggregatorPresenter.MainMenuInteractionTypes => throw new NotImplementedException();
        IEnumerable<InteractionItem> IAggregatorPresenter.GetMainMenuItems2() => throw new NotImplementedException();
        Guid IAggregatorPresenter.GetModalStandaloneEditorCommandRepeatId() => throw new NotImplementedException();
        IAggregatorWindow? ITopLevelPresenter.GetOwnerAggregatorWindow() => aggregatorWindow;
        IESpaceTreePresenter IAggregatorPresenter.GetSelectedESpaceTreePresenter() => throw new NotImplementedException();
        /// <summary>
        /// Returns the pane stored under that id. Any id not handed out by NewServerMessagesPane,
        /// such as 0, yields null.
        /// </summary>
        IServerMessagesPanePresenter? IAggregatorPresenter.GetServerMessagesPanePresenter(int serverOperationId) => _messages.GetValueOrDefault(serverOperationId);

        IEnumerable<InteractionItem> IAggregatorPresenter.GetShortcutItems() => throw new NotImplementedException();

        IEnumerable<InteractionItem> IAggregatorPresenter.GetUndoRedoItems(InteractionItemOrder undoOrder, InteractionItemOrder redoOrder, InteractionType interactionType) => throw new NotImplementedException();
        bool ITopLevelPresenter.HandleCommandLineRequest(string[] commandLineArgs, bool executeSynchronously, bool forceExecute) => throw new NotImplementedException();
        /// <summary>
        /// Ignores both flags and runs the action at once on the calling thread, before returning.
        /// </summary>
        void ITopLevelPresenter.ExecuteInContext(Action action, bool executeSynchronously, bool executeWhenTopLevelIsIdle) => action.Invoke();

        /// <summary>
        /// Tolerates a null action and returns an already completed task, so awaiting it never
        /// yields.
        /// </summary>
        Task ITopLevelPresenter.ExecuteInContext(Action action, bool executeWhenTopLevelIsIdle)
        {
            action?.Invoke();
            return Task.CompletedTask;
        }

        ESpace IAggregatorPresenter.LoadESpace(byte[] bytes, string? initialLastSavePath, Action onErrorFeedback, bool silentUpgrade, bool forceModified, ESpace? localESpaceToCheckIPP, bool readOnlyMode, bool? isIsolated, bool isMergeContext) => throw new NotImplementedException();

        ESpace IAggregatorPresenter.LoadESpace(string path, string? initialLastSavePath, byte[]? bytes, bool recoverMode, bool silentUpgrade, ESpace? eSpaceToClose, Action onErrorFeedback, bool forceModified, ESpace? localESpaceToCheckIPP, bool readOnlyMode, bool? isIsolated, bool isMergeContext) => throw new NotImplementedException();
        void IAggregatorPresenter.OnAfterDragDrop(IPresenter targetPresenter, DragInfo dragInfo, DropResult dropResult) => throw new NotImplementedException();
        bool ITopLevelPresenter.CanHandleObjectKey(ObjectKey key) => throw new NotImplementedException();
        /// <summary>
        /// Command results are accepted and discarded.
        /// </summary>
        void IAggregatorPresenter.HandleCommandComplete(CommandResult result)
        { }
        void IAggregatorPresenter.SetIsolationState(bool? isIsolated) => throw new NotImplementedException();
        ESpace IAggregatorPresenter.OpenDownloadedESpace(ESpace eSpace) => throw new NotImplementedException();
        ESpace IAggregatorPresenter.OpenESpace(ESpace eSpace) => throw new NotImplementedException();
        void IAggregatorPresenter.Redo(int count) => throw new NotImplementedException();
        void IAggregatorPresenter.ResetSelection() => throw new NotImplementedException();
        void ITopLevelPresenter.RefreshMainToolBar() => throw new NotImplementedException();
        void IAggregatorPresenter.CompleteInitialization() => throw new NotImplementedException();
        void IAggregatorPresenter.RefreshAfterLoad() => throw new NotImplementedException();
        public void SetWorkingMessage(string message) => throw new NotImplementedException();
        void IBaseAggregatorPresenter.ReplaceText(AbstractObject obj, string textToFind, string textToReplace)
        { }
        public bool ShouldBeHandledByNativeMenu(ShortcutKey shortcutKey) => throw new InvalidOperationException();
        public void ShowInvalidationWidgetLater()
        { }
        void ITopLevelPresenter.ResetServerSilentMode() => throw new NotImplementedException();
        CommandResult IAggregatorPresenter.ExecuteESpaceCommand2(ESpace eSpace) => throw new NotImplementedException();
        /// <summary>
        /// Saves the ESpace to the path with false as the second argument and hands out the bytes
        /// Save returns. The result is true in every case, and any exception from Save reaches the
        /// caller.
        /// </summary>
        bool IAggregatorPresenter.TryExportESpace(ESpace eSpace, string path, out byte[]? bytes)
        {
            bytes = eSpace.Save(path, false);
            return true;
        }

        /// <summary>
        /// Passes the flag straight to Save and discards the bytes it returns. It reports true
        /// whenever Save returns normally.
        /// </summary>
        bool IAggregatorPresenter.TrySaveESpaceCopy(ESpace eSpace, string path, bool flag)
        {
            eSpace.Save(path, flag);
            return true;
        }
        void IAggregatorPresenter.SelectESpaceTreePresenter(string tab) => throw new NotImplementedException();
        void IAggregatorPresenter.HandleChildEditorActivation(IEditorPresenter editor, bool byUser)
        { }
        void IAggregatorPresenter.OverrideTitle(string caption) => throw new NotImplementedException();
        void IAggregatorPresenter.SetOwnerAggregatorIn(IAggregatorPresenter ownerAggregator, Action action) => throw new NotImplementedException();
        void IBaseAggregatorPresenter.SetProblemInScaffolding(string scaffoldingErrorMessage)
        { }
        bool IBaseTopLevelPresenter.ShowLoginDialog() => throw new NotImplementedException();
        public void ShowIdentityError(IdentityServiceException e)
        { }
        void IBaseAggregatorPresenter.ShowVerifyMessages()
        { }
        void IAggregatorPresenter.SkipRestoreSavedStateIn(Action action) => throw new NotImplementedException();
        /// <summary>
        /// The eSpace, title and numOfSteps arguments are ignored. Trace: on a new presenter the
        /// counter goes from 0 to 1, a pane is stored under 1, and 1 is returned. The next call
        /// gets 2. Because the counter only rises, Add never sees a duplicate key.
        /// </summary>
        int IAggregatorPresenter.NewServerMessagesPane(ESpace eSpace, string title, int numOfSteps)
        {
            int id = ++lastServerOperationId;
            var serverMessagesPanePresenter = new MockServerMessagesPanePresenter();
            _messages.Add(id, serverMessagesPanePresenter);
            return id;
        }
        void IBaseAggregatorPresenter.StartStarsAnimation(AbstractObject obj)
        { }
        string IAggregatorPresenter.TranslatePresenterId(string id) => throw new NotImplementedException();
        AbstractObject? IAggregatorPresenter.TrySelectObjectInEditionInESpaceTree(bool activateAndBlink) => throw new NotImplementedException();
        bool IAggregatorPresenter.TrySetPresenterState(IPresenterState state) => throw new NotImplementedException();
        void IAggregatorPresenter.Undo(int count, bool clearRedoStack) => throw new NotImplementedException();

        public void EvaluateOperationContext()
        { }

        /// <summary>
        /// Always false, so undo is never wrapped in a very-slow-operation scope here.
        /// </summary>
        public bool ShouldWrapUndoOperationInVerySlowOperation() => false;

        /// <summary>
        /// Runs the dialog delegate directly and returns its result. The type parameter is named
        /// Type, so inside this method Type means it, not System.Type.
        /// </summary>
        public Type WithFileDialogOpen<Type>(Func<Type> showDialog) => showDialog.Invoke();

        /// <summary>
        /// Clears the active ESpace, and with it the registry entry, before the shared Close runs.
        /// The public Close overload does not do this itself.
        /// </summary>
        bool IAggregatorPresenter.Close()
        {
            ActiveESpace = null;
            return Close();
        }

        /// <summary>
        /// Cancellation is checked once, before any work. A cancelled token returns false with the
        /// ESpace, helpers and static slot left as they were.
        /// </summary>
        bool IAggregatorPresenter.Close(CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                return false;
            }
            ActiveESpace = null;
            return Close();
        }

        /// <summary>
        /// Same steps as the plain interface Close.
        /// </summary>
        bool IAggregatorPresenter.CloseAggregatorAndESpace()
        {
            ActiveESpace = null;
            return Close();
        }

        /// <summary>
        /// These two throw InvalidOperationException, not NotImplementedException.
        /// </summary>
        void IAggregatorPresenter.ClearPendingState() => throw new InvalidOperationException();

        void IAggregatorPresenter.SetStatusMessage(string message) => throw new InvalidOperationException();

        /// <summary>
        /// A verify pane that reports no messages and no interaction items. Its highlight, select
        /// and toggle calls do nothing. Only MessageBeingHiddenOrDisplayed keeps a value, which it
        /// stores and returns.
        /// </summary>
        private sealed class MockVerifyMessagesPanePresenter : MockPresenter, IVerifyMessagesPanePresenter
        {
            private VerifyMessage? verifyMessageBeingHiddenOrDisplayed;

            public MockVerifyMessagesPanePresenter(IAggregatorPresenter aggregator) : base(aggregator)
            {
            }

            /// <summary>
            /// The null-forgiving operator only silences the nullable warning; callers get null.
            /// </summary>
            public IView View => null!;
            public IEnumerable<InteractionItem> GetInteractionItems(ServiceStudio.View.Message message) => Enumerable.Empty<InteractionItem>();

            public IEnumerable<Message<VerifyMessage>> Messages => Enumerable.Empty<Message<VerifyMessage>>();
            /// <summary>
            /// Stored and returned as is, with no effect on the empty message list.
            /// </summary>
            public VerifyMessage? MessageBeingHiddenOrDisplayed { get => verifyMessageBeingHiddenOrDisplayed; set => verifyMessageBeingHiddenOrDisplayed = value; }
            public void TryToHighlightFirstError() { }
            public void TryToHighlightFirstWarning() { }
            public void HighlightLastMessage() { }
            public bool OnKeyPressed(ShortcutKey key) => false;
            /// <summary>
            /// Hidden warnings are reported as not shown for any ESpace, and toggling changes
            /// nothing.
            /// </summary>
            public bool ShowHiddenWarnings(Guid eSpaceInstanceId) => false;
            public void ToggleShowHiddenWarnings(Guid eSpaceInstanceId) { }
            public void UpdatePaneStatus() { }

            public void SelectMessage(Message<VerifyMessage> message)
            {
            }
        }

        /// <summary>
        /// A bottom pane whose working parts are the verify and debugger panes built at
        /// construction. Its other members either do nothing, return fixed values or throw
        /// NotImplementedException.
        /// </summary>
        private class MockBottomPanePresenter : IBottomPanePresenter
        {
            private readonly IVerifyMessagesPanePresenter verifyMessagesPanePresenter;
            private readonly IDebuggerPanePresenter debuggerPanePresenter = new MockDebuggerPanePresenter();

            public MockBottomPanePresenter(IAggregatorPresenter aggregator)
            {
                // The aggregator passed in is handed to the verify pane's base constructor.
                this.verifyMessagesPanePresenter = new MockVerifyMessagesPanePresenter(aggregator);
            }

            public IView View => throw new NotImplementedException();
            public bool IsOpen { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

            public AbstractPresenter SelectedPane => throw new NotImplementedException();
            /// <summary>
            /// All three events accept and drop handlers, so subscribers never hear from this pane.
            /// </summary>
            public event Action BottomPaneVisibilityChanged { add { } remove { } }
            public event Action<BottomPaneType> SelectedPaneChanged { add { } remove { } }
            public event Action<bool>? Activated { add { } remove { } }

            public IFindResultsPanePresenter GetActiveFindResultsPane() => throw new NotImplementedException();

            public void Activate() { }
            public bool CanDisplayKind(AbstractObjectKind kind) => throw new NotImplementedException();
            public void CloseServerMessagesPanePresenters() => throw new NotImplementedException();
            public IFindConsumersResultsPanePresenter GetFindConsumersResultsPanePresenter(AbstractObject target, ESpace eSpace, Action cancel, string title, IEnumerable<Pair<ObjectKey, string>> modules) => throw new NotImplementedException();
            public IFindResultsPanePresenter GetFindResultsPanePresenter(ESpace eSpace, string title, Func<IEnumerable<FindResultsPaneEntry>, Pair<int, int>> replacer, bool forFindUsages) => throw new NotImplementedException();
            public IServerMessagesPanePresenter GetServerMessagesPanePresenter(ESpace eSpace, int serverOperationId, string title, int numOfSteps) => throw new NotImplementedException();
            public ServiceStudio.View.PaneInfo GetPaneStatus(BottomPaneType pane) => throw new NotImplementedException();
            public ServiceStudio.View.PaneInfo GetPaneStatus(string paneId) => throw new NotImplementedException();
            public IEnumerable<InteractionItem> GetSpecialInteractionItems(InteractionType interactionType) => throw new NotImplementedException();
            public bool IsRoot(AbstractObject obj) => throw new NotImplementedException();
            public void OnAfterNewObjectChild(CommandResult cmdResult) => throw new NotImplementedException();
            public void RefreshDebuggerPaneIconAndToolTip() => throw new NotImplementedException();
            public void SelectPane(IView pane) => throw new NotImplementedException();
            public void SetPaneStatus(IView pane, Icon icon, string toolTip, string? title = null) => throw new NotImplementedException();
            public void TogglePaneVisibility() => throw new NotImplementedException();
            public PresenterContext GetPresenterContext() => throw new NotImplementedException();
            public void Dispose()
            {
            }

            public IDebuggerPanePresenter DebuggerPanePresenter => debuggerPanePresenter;
            public IVerifyMessagesPanePresenter VerifyMessagesPanePresenter => verifyMessagesPanePresenter;

            /// <summary>
            /// Returns null; the null-forgiving operator only silences the nullable warning.
            /// </summary>
            public IActivityPaneCommandTarget ActivityPanePresenter => null!;
            public string Id => throw new NotImplementedException();
            public bool CanDisplayProperties => throw new NotImplementedException();
            public bool ReadOnlyMode => throw new NotImplementedException();
            public MergeContext MergeContext => throw new NotImplementedException();
            public IBaseAggregatorPresenter Aggregator => throw new NotImplementedException();
            public IBaseTopLevelPresenter TopLevelPresenter => throw new NotImplementedException();
            /// <summary>
            /// Both refresh calls report success without redrawing anything.
            /// </summary>
            public bool RefreshView() => true;
            public bool ForceRefreshView() => true;
            public IPresenter ParentPresenter => throw new NotImplementedException();
            /// <summary>
            /// Reports no child presenters, even though it holds the two pane presenters above.
            /// </summary>
            public IEnumerable<IPresenter> ChildPresenters => Enumerable.Empty<IPresenter>();
            public ICommandTarget? CommandTarget => throw new NotImplementedException();
            public IDropTarget DefaultDropTarget => throw new NotImplementedException();
            public string LocationNameForTelemetry => "hbh";
        }



        private readonly ILoginService loginService;
        private ESpace? activeESpace;
        private readonly PTAEntryPointsList ptaEntryPointsList;
        private readonly TestTenantsManager testTenantsManager;
        private readonly IBottomPanePresenter bottomPanePresenter;
        private readonly IStatusBarPresenter statusBarPresenter;
        private bool hasMergeUndo;
        private bool hasOpenedActiveESpace;
        private bool mergeShouldNotOverrideOnNext1CP;
        private readonly bool registerAsStaticInstance;
        private readonly IAggregatorWindow? aggregatorWindow;
        private readonly ITopLevelPresenter? topLevelPresenter;
        private readonly bool isFixed;
        private readonly IGuidedAssistanceProvider? guidedAssistanceProvider;
        /// <summary>
        /// Starts at 0, meaning no pane has been created, and is raised by NewServerMessagesPane
        /// before each pane is stored. GetLastServerOperationMessages reads the pane under this id.
        /// </summary>
        private int lastServerOperationId = 0;
        private Model.IApplicationInformationService? applicationInformationService = null;
        /// <summary>
        /// Both fields are written together by SetCurrentPublishArea, and PersonalArea and
        /// SelectedPublishArea read them back. Both stay null until the first call.
        /// </summary>
        private string? suspendedStereotype;
        private string? currentPublishArea;
        private string? ownerApplicationName;

        /// <summary>
        /// Trace: after a call with "Dev", PersonalArea and SelectedPublishArea both return "Dev".
        /// </summary>
        void IPublishInfoProvider.SetCurrentPublishArea(string area)
        {
            this.suspendedStereotype = area;
            this.currentPublishArea = area;
        }
        /// <summary>
        /// This presenter serves as its own publish info provider.
        /// </summary>
        IPublishInfoProvider IBaseTopLevelPresenterWithPublishSupport.PublishInfoProvider => this;
        string? IPublishInfoProvider.SelectedArea { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string? IPublishInfoProvider.SelectedBranch { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        bool IPublishInfoProvider.IsUsingPTA { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        bool IPublishInfoProvider.AutomaticSelectOverrideInMerge { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string? IPublishInfoProvider.PersonalArea => this.suspendedStereotype;
        string? IPublishInfoProvider.SelectedPublishArea => this.currentPublishArea;
        ESpace? IBaseAggregatorPresenter.ActiveESpace => ActiveESpace;
        ServiceStudio.ServerCommunications.ServerCommunicationsProvider? ITopLevelPresenter.ServerCommunicationsProvider => ServerCommunicationsProvider;
        IEnumerable<IView> ITopLevelPresenter.GetAllOwnedViews(bool includeAllDescendants) => Enumerable.Empty<IView>();

        /// <summary>
        /// Waits on the async version with .Result, blocking the caller. Any exception from that
        /// version, including the missing top-level presenter case, arrives wrapped in an
        /// AggregateException.
        /// </summary>
        public (IDialogPresenter dialogPresenter, IDialogView dialogView, ViewInterfaceType viewInterface) CreateDialog<ViewInterfaceType>(string presenterId, string? windowTitle) where ViewInterfaceType : IWebView
            => CreateDialogAsync<ViewInterfaceType>(presenterId, windowTitle).Result;

        /// <summary>
        /// Forwards to the top-level presenter given to the constructor. Without one, the ?? throw
        /// runs inside the async method, so the InvalidOperationException is stored in the returned
        /// task, not thrown at the call.
        /// </summary>
        public async Task<(IDialogPresenter dialogPresenter, IDialogView dialogView, ViewInterfaceType viewInterface)> CreateDialogAsync<ViewInterfaceType>(string presenterId, string? windowTitle) where ViewInterfaceType : IWebView
            => await (topLevelPresenter?.CreateDialogAsync<ViewInterfaceType>(presenterId, windowTitle)
                ?? throw new InvalidOperationException());

        (IGuidedTourDialogPresenter dialogPresenter, IDialogView dialogView, IGuidedTourView guidedTourView) ITopLevelPresenter.CreateGuidedTourDialog2(string presenterId, string windowTitle, bool allowHandleEvents)
            => topLevelPresenter?.CreateGuidedTourDialog2(presenterId, windowTitle, allowHandleEvents)
            ?? throw new InvalidOperationException();

        /// <summary>
        /// Standalone editor display and view-based dialogs throw InvalidOperationException,
        /// because this presenter has no window to show them in.
        /// </summary>
        public void DisplayStandaloneEditor(AbstractStandaloneEditorPresenter standaloneEditor)
            => throw new InvalidOperationException();

        public bool DisplayModalStandaloneEditor(AbstractStandaloneEditorPresenter standaloneEditor, bool isTrueModal, ServiceStudio.Common.ExecutionBehavior? behavior = null)
            => throw new InvalidOperationException();

        public IDialogPresenter CreateDialog(ServiceStudio.PluginAPI.View.ViewHost view, string id, string windowTitle)
            => throw new InvalidOperationException();

        void IAggregatorPresenter.DisplayMessageBanner(string message, MessageBannerType messageBannerType, string? linkText, Action? linkClicked, string? messageSuffix, string? buttonText, Action? buttonClicked)
            => throw new InvalidOperationException();

        /// <summary>
        /// Both overloads do nothing, in line with the OpenEditorRequested event above dropping its
        /// handlers.
        /// </summary>
        void IAggregatorPresenter.CallOpenEditorRequested(AbstractObject? obj, PropertyDescriptor? prop)
        {

        }

        void IAggregatorPresenter.CallOpenEditorRequested(object? customData)
        {

        }

        /// <summary>
        /// The given parent is ignored.
        /// </summary>
        public void SetParent(AggregatorWindowPresenter presenter)
        { }

        /// <summary>
        /// Uses the top-level presenter from the constructor when one was given, and otherwise
        /// falls back to this aggregator.
        /// </summary>
        IBaseTopLevelPresenter IPresenter.TopLevelPresenter => this.topLevelPresenter ?? this;

        /// <summary>
        /// Reads the model services from the global Runtime instance on every access, so nothing is
        /// held by this presenter.
        /// </summary>
        IModelServices ServiceStudio.PluginAPI.Model.IContext.ModelServices => Runtime.Instance.ModelServices;
        public bool ShouldLogRestoreStateCrashes => false;
        public ICrudWrappersService? CrudWrappersService => throw new NotImplementedException();

        public bool IsReservedForESpace => false;

        /// <summary>
        /// Returns null despite the non-nullable type.
        /// </summary>
        public ISerializedRunner SerializedRunner => null!;

        /// <summary>
        /// Returns a new, empty set of telemetry parameters on every call.
        /// </summary>
        public TelemetryParameters GetCustomTelemetry()
        {
            return new TelemetryParameters();
        }
        /// <summary>
        /// Reports failure for every key without trying to open anything.
        /// </summary>
        public bool TryOpenElement(ObjectKey elementKey) => false;
    }
}
