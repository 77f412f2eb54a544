/*
 * Handles the closing and teardown of an aggregator presenter, its reaction to environment and
 * login changes, and the static entry points that load eSpaces into it. Environment changes are
 * either handed to the change notifier while it is batching, or merged with the notifier's pending
 * change and passed on to toolbars and a custom handler. Closing runs TryCloseAggregator, which
 * calls CanClose, waits for child progress, calls CanCloseESpaces and then CloseAggregator; that
 * last step calls Dispose and DisposeESpaces and detaches the presenter from the runtime and the
 * window. The closing and hasClosed fields are shared across these methods to block reentry and to
 * stop refreshes during or after a close. The factory methods pack their parameters into a context
 * object and pass a LoadRequest to OpenESpaceInSlowOperation or GetOrCreateAggregator, or call the
 * aggregator's own eSpace loader.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands.VerifyMessages.SimilarVerifyMessages;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.CompoundDataTypes;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.Presenter.Notifications;
using ServiceStudio.Presenter.PropertiesPanel;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Presenter;
using ESpaceModel = ServiceStudio.Model.ESpace;
using ICompoundDataTypeProvider = ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider;

namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter
    {
        /// <summary>
        /// Counts the change against the active eSpace when it carries any of the four batch flags.
        /// While the notifier is batching, it only records the flags. Otherwise it merges them with
        /// the pending change, refreshes the notifier, updates the server toolbar for P4 or
        /// Environment, and forwards the merged flags to the custom handler.
        /// </summary>
        private void OnEnvironmentChanged2(EnvironmentChangeType environmentChangeType)
        {
            // True when any one of these four flags is set in the change.
            bool isPartOfBatch = (environmentChangeType & (EnvironmentChangeType.Security | EnvironmentChangeType.Parameters | EnvironmentChangeType.Connection | EnvironmentChangeType.ESpaces)) != EnvironmentChangeType.None;

            // The ?? false treats a null active eSpace as not loaded, so the change count is only
            // incremented when a loaded eSpace exists.
            if (isPartOfBatch && (this.ActiveESpace?.IsLoaded ?? false))
            {
                this.eSpaceStateManager.IncrementChangeCount(this.ActiveESpace);
            }

            // In batching mode the refresh, toolbar and handler steps below are all skipped for
            // this call; the flags are only recorded in the notifier.
            if (this.changeNotifier.HasLoadOption(ActionMode.Batching))
            {
                // Just to make sure no one fires an empty change event and forget to batch
                environmentChangeType.MustNotBeEqualTo(EnvironmentChangeType.None);
                this.changeNotifier.OnEnvironmentChanged(environmentChangeType);
                return;
            }

            // Folding in CurrentEnvironmentChange makes the handler see flags recorded earlier as
            // well. For example, a recorded Connection plus an incoming P4 becomes Connection |
            // P4, which both counts for the toolbar check and reaches the handler.
            environmentChangeType |= this.changeNotifier.CurrentEnvironmentChange;
            environmentChangeType.MustNotBeEqualTo(EnvironmentChangeType.None);
            this.changeNotifier.Refresh();
            if (environmentChangeType.HasFlag(EnvironmentChangeType.P4) || environmentChangeType.HasFlag(EnvironmentChangeType.Environment))
            {
                this.mainMenuManager.UpdateServerToolbar();
            }

            // Copying the delegate to a local means the null check and the Invoke use the same
            // handler, even if the field is reassigned in between.
            var customEnvironmentChanged = this.environmentChangedHandler;
            if (customEnvironmentChanged != null)
            {
                // If batching is active at this point, the merged flags go back to the notifier
                // and the custom handler is not invoked.
                if (this.changeNotifier.HasLoadOption(ActionMode.Batching))
                {
                    this.changeNotifier.OnEnvironmentChanged(environmentChangeType);
                    return;
                }
                customEnvironmentChanged.Invoke(environmentChangeType);
            }
        }

        /// <summary>
        /// Routes RefreshLoginState through the top-level context with isSync false and no hang
        /// check, so the caller does not wait for the refresh.
        /// </summary>
        private void RequestLoginRefresh()
        {
            this.ExecuteInTopLevelContext(this.RefreshLoginState, isSync: false, doHangCheck: false);
        }

        /// <summary>
        /// Returns early when the aggregator has no window. Otherwise it drops the activation-code
        /// and serial-number caches and, when the login has a host name, updates server messages
        /// and stored settings. It then refreshes views and toolbars and clears application info.
        /// </summary>
        private void RefreshLoginState()
        {
            if (this.GetAggregatorWindow() == null)
                return;

            EnvironmentInfo.InvalidateActivationCodesCache();
            EnvironmentInfo.InvalidateSerialNumbersCache();
            var loginInfo = this.serverCommunications.LoginInfo;

            var serverName = loginInfo.HostInfo.GetCompleteHostName();
            if (!StringUtils.IsEmpty(serverName))
            {
                //close messages from panel that were not yet acocmplished                  
                var startedOperationType = Commands.ServerProcess.GetStartedESpaceServerProcess(this)?.ServerOperationType;
                // Server message panes are closed only when no publish is running: the started
                // server process must not be a Publish, and this aggregator's Id must not be in
                // the runtime's publishing map. This keeps the messages of an ongoing publish
                // visible.
                if (startedOperationType != ServerOperationType.Publish && !Runtime.Instance.AggregatorsExecutingPublish.ContainsKey(Id))
                {
                    this.bottomPanePresenter?.CloseServerMessagesPanePresenters();
                }

                // Settings are saved only when the server name or user name differs from the
                // stored values, so an unchanged login does not trigger a write.
                if (Settings.Instance.LastServer != serverName || Settings.Instance.LastServerUserName != loginInfo.UserName)
                {
                    Settings.Instance.LastServer = serverName;
                    Settings.Instance.LastServerUserName = loginInfo.UserName;
                    Settings.Instance.Save(true);
                }
            }

            // The forced refresh runs only when root spaces exist, while the RefreshView2 call
            // below runs in every case.
            if (!this.RootSpaces.IsEmpty())
            {
                this.ForceRefreshView();
            }

            this.refreshController.RefreshView2(null);
            this.mainMenuManager.UpdateToolbar();
            this.mainMenuManager.UpdateServerToolbar();
            this.ClearApplicationInfo();
        }

        /// <summary>
        /// Builds the caption from the view caption and, when an active eSpace has a non-empty save
        /// status, appends that status between two looked-up strings. With no active eSpace or an
        /// empty status, the caption is returned unchanged.
        /// </summary>
        private string GetWindowTitle()
        {
            var baseCaption = this.View.Caption;
            if (this.ActiveESpace != null)
            {
                var saveStatus = AggregatorPresenterExtensions.GetESpaceSaveStatus(this, this.ActiveESpace, true);
                if (!StringUtils.IsEmpty(saveStatus))
                {
                    baseCaption += StringResources.LookupString(22722) + saveStatus + StringResources.LookupString(22727);
                }
            }
            return baseCaption;
        }

        #region Code Handle

        /// <summary>
        /// Returns false in any of these cases: CanClose refuses, cancellation is requested, child
        /// progress does not end, the eSpace checks deny the close, or a cancel arrives after those
        /// checks. It returns true only when CloseAggregator ran.
        /// </summary>
        private bool TryCloseAggregator(bool forceRefresh = false, CancellationToken cancellationToken = default)
        {
            if (!this.CanClose(forceRefresh))
            {
                // When a non-forced close is refused because another close is already running,
                // this presenter is made the selected one in the window so it is brought forward.
                if (!forceRefresh && this.closing && this.aggregatorWindow.SelectedTopLevelPresenter != this)
                {
                    this.aggregatorWindow.SelectedTopLevelPresenter = this;
                }
                return false;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            // While closing is true, a non-forced CanClose returns false, so a second close
            // attempt started during this one is refused. The finally block resets the flag
            // whether the close succeeds, fails or throws.
            this.closing = true;

            try
            {
                bool closed = false;

                if (this.childPresenterManager.WaitForProgressToEnd(forceRefresh))
                {
                    bool canClose = false;
                    // The current task id is captured once so both SkipHangDetection calls use the
                    // same id. It is null when the code is not running inside a task.
                    int? taskCurrentId = Task.CurrentId;
                    // With the feature on, the eSpace check runs under WatchDog.SkipHangDetection.
                    // Otherwise it runs in the top-level context with hang checking. The lambda
                    // writes the local canClose, which is read right after, so the context call is
                    // made with isSync true.
                    if (FeaturesProvider.Values.SkipHangDetectionOnClose)
                    {
                        WatchDog.SkipHangDetection(taskCurrentId, () => canClose = this.CanCloseESpaces(forceRefresh, cancellationToken), false);
                    }
                    else
                    {
                        this.ExecuteInTopLevelContext(
                            () =>
                            {
                                canClose = this.CanCloseESpaces(forceRefresh, cancellationToken);
                            },
                            isSync: true, doHangCheck: true);
                    }

                    // Cancellation is checked again here so that a cancel arriving while the
                    // eSpace checks ran still stops the close before anything is disposed.
                    if (canClose && !cancellationToken.IsCancellationRequested)
                    {
                        if (FeaturesProvider.Values.SkipHangDetectionOnClose)
                        {
                            WatchDog.SkipHangDetection(taskCurrentId, () => closed = this.CloseAggregator(), false);
                        }
                        else
                        {
                            this.ExecuteInTopLevelContext(() => { closed = this.CloseAggregator(); }, isSync: true, doHangCheck: true);
                        }
                    }
                }

                // After a successful close, if the process working set is at least 1 GiB (1024 *
                // 1024 * 1024 = 1,073,741,824 bytes), a forced generation-2 collection is handed
                // to the task runner instead of running on this thread.
                if (closed && Process.GetCurrentProcess().WorkingSet64 >= 1024L * 1024 * 1024)
                    ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run(() => GC.Collect(2, GCCollectionMode.Forced));

                return closed;
            }
            finally
            {
                this.closing = false;
            }
        }

        /// <summary>
        /// An aggregator that has already closed can never close again, even when forced. Without
        /// force, the close is also refused while a close is in progress, or when the tutorial
        /// feature is on and any active standalone editor matches the CanClose callback.
        /// </summary>
        private bool CanClose(bool force)
        {
            if (this.hasClosed)
                return false;

            if (!force && this.closing)
                return false;

            if (FeaturesProvider.Values.PGE_SAUCE_Tutorial && !force
                && this.childPresenterManager.ActiveStandaloneEditors.Any(CloseCallbacks.Instance.CanClose))
                return false;

            return true;
        }

        /// <summary>
        /// With force, this returns true without checking any eSpace. Otherwise ToArray takes a
        /// snapshot of the root spaces, and All stops at the first space the access check denies.
        /// With no root spaces, the result is true.
        /// </summary>
        private bool CanCloseESpaces(bool force, CancellationToken cancellationToken = default)
        {
            var accessCheck = new AccessCheckScope
            {
                Presenter = this,
                CancellationToken = cancellationToken,
            };

            if (force)
                return true;

            return this.RootSpaces.ToArray().All(accessCheck.CanAccessSpace);
        }

        /// <summary>
        /// Closes the editors tracked by the child presenter manager, passing the force flag
        /// through.
        /// </summary>
        private void UpdateChildPresenters(bool force = false)
        {
            this.childPresenterManager.CloseTrackedEditors(force);
        }

        /// <summary>
        /// Runs in this order: log the close, dispose the presenter and then its eSpaces, send
        /// telemetry, unregister from the runtime and the window, invalidate caches, clear the
        /// active editor and eSpace, and set hasClosed. It always returns true. The telemetry count
        /// is the number of loaded eSpaces left after this aggregator's eSpaces were closed.
        /// </summary>
        private bool CloseAggregator()
        {
            this.GetGeneralLogger().LogOperation(StringResources.LookupString(22725), null, null);
            this.Dispose();
            this.DisposeESpaces();

            var telemetryParameters = new TelemetryParameters
            {
                { StringResources.LookupString(22756), ESpaceInstances.LoadedESpaces.Count().ToString() },
            };
            SSTelemetry.Statistics.Generic(StringResources.LookupString(22763), telemetryParameters, null, null);

            RuntimeImplementation.Instance.RemoveAggregator(this);
            this.GetAggregatorWindow()?.RemoveAggregator(this, true);
            EnvironmentInfo.InvalidateActivationCodesCache();
            EnvironmentInfo.InvalidateSerialNumbersCache();
            this.ActiveEditor = null;
            this.ActiveESpace = null;
            this.hasClosed = true;
            return this.hasClosed;
        }

        /// <summary>
        /// Subscribed to ESpaceInstances.ESpaceUnload. Unloads of eSpaces that are not among this
        /// aggregator's root spaces are ignored. For its own eSpaces, it clears this presenter's
        /// undo history and the editors' state, unregisters the eSpace from the state manager, and
        /// tells the debugger.
        /// </summary>
        private void OnESpaceUnloaded(ESpaceModel eSpace)
        {
            if (this.RootSpaces.Contains(eSpace))
            {
                UndoManager.ClearHistory(this);
                this.multipleEditorsPresenter.ClearState();
                this.eSpaceStateManager.Unregister(eSpace);
                DebuggerManager.OnESpaceUnload(this, eSpace);
            }
        }

        /// <summary>
        /// Only loaded root spaces are closed, from a snapshot taken with ToArray so that closing
        /// can change RootSpaces safely during the loop. A failing close is logged and the loop
        /// goes on, and the cache entry is removed even when the close threw. Afterwards the cloner
        /// is disposed and the unload handler is detached.
        /// </summary>
        private void DisposeESpaces()
        {
            var loadedESpaces = this.RootSpaces.Where(CloseCallbacks.Instance.IsLoaded).ToArray();
            foreach (var eSpace in loadedESpaces)
            {
                try
                {
                    this.eSpaceLoader.CloseESpace(eSpace, true);
                }
                catch (Exception exception)
                {
                    this.GetGeneralLogger().LogException(exception, StringResources.LookupString(22782), null);
                }

                // Clear SimilarVerifyMessages cache
                SimilarVerifyMessagesCacheService.Instance.RemoveESpaceFromCache(eSpace.InstanceId);
            }

            this.eSpaceCloner.Dispose();
            ESpaceInstances.ESpaceUnload -= this.OnESpaceUnloaded;
        }

        /// <summary>
        /// Runs the command line and leaves the aggregator open when the result asks for that. It
        /// also does nothing if a close is already running or done. Otherwise, an aggregator left
        /// with no root spaces is closed.
        /// </summary>
        private void ProcessCommandLine(string[] args)
        {
            var result = PresenterExtensions2.RunCommandLine(this, args, true);
            if (result == CommandLineProcessor.Result.KeepAggregatorOpen)
                return;

            if (this.hasClosed || this.closing)
                return;

            if (this.RootSpaces.IsEmpty())
            {
                this.TryCloseAggregator();
            }
        }
        #endregion

        #region Destructor

        /// <summary>
        /// Marks this presenter's notifications as closed, disposes its subscriptions and services,
        /// and detaches its handlers from settings, the top pane, the active editor, server
        /// communications and the command bar host. Handlers are detached before those objects are
        /// disposed, and base.Dispose runs last.
        /// </summary>
        public override void Dispose()
        {
            NotificationsManager.Instance.MarkOwnerClosed(this.Id);
            this.eSpaceStateManager.Dispose();
            this.editorSubscription.Dispose();
            this.secondDisposable.Dispose();
            this.commandSubscription.Dispose();
            Providers.Instance.GetTracer(this.Id).Dispose();
            this.fourthDisposable.Dispose();
            this.logger2.Dispose();
            Settings.Instance.PropertyChanged -= this.OnViewPropertyChanged;
            this.topPanePresenter.GetMenuItems -= this.GetTopPaneMenuItems;
            // Editor handlers are removed only when an editor is active. CloseAggregator clears
            // ActiveEditor only after calling Dispose, so the editor is still set here during a
            // close.
            if (this.ActiveEditor != null)
            {
                this.ActiveEditor.ObjectInEditionChanged -= this.OnObjectInEditionChanged;
                this.ActiveEditor.CommandTargetChanged -= this.OnCommandTargetChanged2;
            }
            this.serverCommunications.LoginChanged -= this.OnServerCommunicationsChanged;
            this.commandBarHost.EditorActivated -= this.OnTreeEditorSelected;
            this.View.Dispose();
            this.statusBarPresenter?.Dispose();
            this.extensionHost?.Dispose();
            this.serverCommunications.Dispose();
            this.contextState.Dispose();
            this.tenantsManager.Dispose();
            this.commandBarHost.Dispose();
            this.topPanePresenter.Dispose();
            this.undoRedoHandler.Dispose();
            this.SerializedRunner = null;
            base.Dispose();
        }
        #endregion

        /// <summary>
        /// Closing a child presenter by id is delegated to the standalone-editor handling of the
        /// child presenter manager.
        /// </summary>
        protected override void CloseChildPresenter(string childPresenterId)
        {
            this.childPresenterManager.CloseStandaloneEditor(childPresenterId);
        }

        /// <summary>
        /// Unlocked editors are closed first, even while closing. The remaining refresh and toolbar
        /// work is skipped once a close has started or finished, because the presenter is being
        /// torn down.
        /// </summary>
        protected override void InnerRefreshView()
        {
            this.childPresenterManager.CloseUnlockedEditors();
            if (this.closing || this.hasClosed)
                return;
            this.childPresenterManager.RefreshChildPresentersDeferred();
            this.refreshController.RefreshView2(null);
            this.mainMenuManager.UpdateToolbar();
        }

        /// <summary>
        /// The undo and redo keys are always consumed by returning true, even when there is nothing
        /// to undo or redo, so they never reach the debugger pane, the editors or the base class.
        /// Other keys are offered in turn to the debugger pane, the multiple-editors presenter and
        /// the base class, and the first one that returns true wins.
        /// </summary>
        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            if (key == ShortcutKeysMappings.Current.UndoShortcutKey)
            {
                if (UndoManager.CanUndo(this, logCauseWhenCannotUndo: false))
                {
                    // Undo and redo each step by a single operation per key press.
                    this.undoRedoHandler.TryUndo(1, false);
                }
                return true;
            }
            else if (key == ShortcutKeysMappings.Current.RedoShortcutKey)
            {
                if (UndoManager.CanRedo(this))
                {
                    this.undoRedoHandler.TryRedo(1);
                }
                return true;
            }
            else if (this.bottomPanePresenter.DebuggerPanePresenter.InnerOnKeyPressed(key, checkParent: false))
            {
                return true;
            }
            else if (this.multipleEditorsPresenter.AsPresenter().InnerOnKeyPressed(key, checkParent: false))
            {
                return true;
            }
            return base.InnerOnKeyPressed(key, checkParent);
        }


        /// <summary>
        /// Creates the properties presenter with resizing and compound-data-type editing turned on.
        /// It routes its read-only queries and change requests to IsPropertyReadonly2 and
        /// ChangeProperty, which both use the compound data type tree service.
        /// </summary>
        private void CreatePropertiesPresenter(IRightPaneView rightPanel)
        {
            this.propertiesPresenter = PresenterFactory.Current.CreatePropertiesPresenter(StringResources.LookupString(23303), this, this.MergeContext, rightPanel.PropertiesPanel.View,
                new PropertiesConfigurations
                {
                    IsResizeEnabled = true,
                    SupportsCompoundDataTypeEdition = true,
                });

            this.propertiesPresenter.IsPropertyReadonlyRequested += IsPropertyReadonly2;
            this.propertiesPresenter.ChangePropertyRequested += ChangeProperty;
        }

        /// <summary>
        /// Builds the compound data type service and wraps it in the tree service. Until this runs,
        /// the tree service field is null: RegisterTree2 does nothing and IsPropertyReadonly2
        /// returns false. ChangeProperty uses the field without a null check, so it needs this
        /// method to have run first.
        /// </summary>
        private void InitializeCompoundDataTypes(ICompoundDataTypeProvider compoundDataTypeProvider)
        {
            var compoundDataTypeService = ServicesFactory.Instance.CreateCompoundDataTypeService(compoundDataTypeProvider);
            this.compoundDataTypeTreeService = ServicesFactory.Instance.CreateCompoundDataTypeTreeService(compoundDataTypeService);
        }

        private void RegisterTree2(IESpaceTreePresenter treePresenter, IEnumerable<TreeViewNode<AbstractObject>> nodes)
        {
            this.compoundDataTypeTreeService?.RegisterTree(treePresenter, nodes);
        }

        /// <summary>
        /// Succeeds only when the presenter implements IESpaceTreePresenter; otherwise the out
        /// value is null and the result is false.
        /// </summary>
        private bool TryGetESpaceTreePresenter(IEditorPresenter presenter, out IESpaceTreePresenter eSpaceTreePresenter)
        {
            eSpaceTreePresenter = presenter as IESpaceTreePresenter;
            return eSpaceTreePresenter != null;
        }

        private bool IsPropertyReadonly2(AbstractObject abstractObject, PropertyDescriptor propertyDescriptor)
        {
            return this.compoundDataTypeTreeService?.IsPropertyReadonly(abstractObject, propertyDescriptor) ?? false;
        }

        /// <summary>
        /// The properties presenter's current text selection and context are passed along so the
        /// tree service can apply the change in that context.
        /// </summary>
        private bool ChangeProperty(AbstractObject abstractObject, PropertyDescriptor propertyDescriptor, object newValue)
        {
            return this.compoundDataTypeTreeService.TryChangeProperty(abstractObject, propertyDescriptor, newValue, this.propertiesPresenter.TextSelection, this.propertiesPresenter.GetPresenterContext());
        }
                
        /// <summary>
        /// The cast reaches ExecuteInContext through the ITopLevelPresenter interface, which every
        /// top-level-context call in this class uses.
        /// </summary>
        private void ExecuteInTopLevelContext(Action action, bool isSync, bool doHangCheck)
        {
            ((ITopLevelPresenter)this).ExecuteInContext(action, isSync, doHangCheck);
        }

        /// <summary>
        /// Returns without doing anything unless the feature is on and the provider says a meeting
        /// can be booked. A failed validation shows the failure prompt, and a passed one shows the
        /// BeforeDeliveryPackage prompt. Each prompt is shown at most once, because a settings flag
        /// is set right after it is displayed.
        /// </summary>
        private void ShowBookMeetingPrompt(bool hasPassed1CPValidation)
        {            
            if(!FeaturesProvider.Values.ShowBookMeetingAfter1CP)
            {
                return;
            }

            var bookMeetingProvider = ProvidersFactory.Default.CreateBookMeetingProvider(this);
            if (!bookMeetingProvider.CanBookAMeeting())
                return;
            if (!hasPassed1CPValidation)
            {
                if (!Settings.Instance.HasSeenBookAMeetingAfterFailed1CP)
                {
                    bookMeetingProvider.Display(BookMeetingUseCase.AfterReceive1CPValidationFailed);
                    Settings.Instance.HasSeenBookAMeetingAfterFailed1CP = true;
                    return;
                }
            }
            else
            {
                if (!Settings.Instance.HasSeenBookAMeetingAfter1CP)
                {
                    bookMeetingProvider.Display(BookMeetingUseCase.BeforeDeliveryPackage);
                    Settings.Instance.HasSeenBookAMeetingAfter1CP = true;
                }
            }
        }

        #region Properties

        /// <summary>
        /// The server toolbar is updated only when the value actually changes, so setting the same
        /// value again does no work.
        /// </summary>
        public bool HasOpenedActiveESpace
        {
            get => this.isActiveESpaceOpened;
            set
            {
                if (value != this.isActiveESpaceOpened)
                {
                    this.isActiveESpaceOpened = value;
                    this.mainMenuManager.UpdateServerToolbar();
                }
            }
        }
        #endregion

        #region Factory methods
        /// <summary>
        /// Copies the arguments into a CreateSpaceScope exactly as assigned below and opens through
        /// OpenESpaceInSlowOperation. Because the presenter is passed by ref, that call may replace
        /// the caller's presenter.
        /// </summary>
        public static ESpaceModel LoadESpace(
            ref ITopLevelPresenter topLevelPresenter,
            byte[] bytes,
            string initialLastSavePath,
            bool recoverMode,
            Action onErrorFeedback,
            bool silentUpgrade,
            bool forceModified,
            ESpaceModel eSpaceToClose,
            bool readOnlyMode,
            bool? isIsolated,
            bool isMergeContext)
        {
            var loadContext = new CreateSpaceScope
            {
                SpaceName = initialLastSavePath,
                SpaceContent = bytes,
                IsReadOnly = recoverMode,
                IsHidden = silentUpgrade,
                Owner = eSpaceToClose,
                OnChanged = onErrorFeedback,
                IsTemporary = forceModified,
                IsLocked = readOnlyMode,
                IsDirty = isIsolated,
                IsSilent = isMergeContext,
            };
            return OpenESpaceInSlowOperation(ref topLevelPresenter, new LoadRequest(loadContext.CreateSpace));
        }

        /// <summary>
        /// A fixed top-level presenter always takes the new-aggregator path. For example, with
        /// forceNewAggregator false but IsFixed true, the eSpace is opened through
        /// OpenESpaceInSlowOperation with ReplaceSpace. Otherwise it opens in the current
        /// aggregator, and the context built here is not used.
        /// </summary>
        public static ESpaceModel LoadAndOpenESpace(
            ref ITopLevelPresenter topLevelPresenter,
            string path,
            string initialLastSavePath,
            byte[] oml,
            bool recoverMode,
            bool silentUpgrade,
            bool forceNewAggregator, 
            string displayName = "", 
            Action onErrorFeedback = null, 
            bool isMergeContext = false,
            bool forceFullLoad = true,//full load is the default option, only test cases should call with false value
            bool forceModified = false,
            bool? isIsolated = default,
            bool readOnlyMode = false)
        {
            var loadContext = new OpenContext
            {
                SpaceName = path,
                SpaceDescription = initialLastSavePath,
                SpaceContent = oml,
                SpaceOwner = displayName,
                IsReadOnly = recoverMode,
                IsHidden = silentUpgrade,
                OnChanged = onErrorFeedback,
                IsTemporary = isMergeContext,
                IsLocked = forceFullLoad,
                IsExternal = forceModified,
                IsDirty = isIsolated,
                IsSilent = readOnlyMode,
            };

            forceNewAggregator |= topLevelPresenter.IsFixed;
            if (forceNewAggregator)
                return OpenESpaceInSlowOperation(ref topLevelPresenter, new LoadRequest(loadContext.ReplaceSpace));

            return LoadAndOpenESpaceInSameAggregator(topLevelPresenter.As<AggregatorPresenter>(), path, initialLastSavePath, oml, recoverMode, silentUpgrade, displayName, onErrorFeedback, isMergeContext, forceFullLoad, forceModified, isIsolated, readOnlyMode);
        }

        /// <summary>
        /// Forwards to the aggregator's eSpace loader in the loader's own argument order, passing
        /// null for the argument that follows silentUpgrade.
        /// </summary>
        public static ESpaceModel LoadAndOpenESpaceInSameAggregator(AggregatorPresenter aggregatorPresenter, string path, string initialLastSavePath, byte[] oml, bool recoverMode, bool silentUpgrade, string displayName = "", 
            Action onErrorFeedback = null, bool isMergeContext = false, bool forceFullLoad = true, bool forceModified = false, bool? isIsolated = default, bool readOnlyMode = false)
        => aggregatorPresenter.eSpaceLoader.OpenESpace(path, initialLastSavePath, oml, displayName, recoverMode, silentUpgrade, null, onErrorFeedback, forceModified, readOnlyMode, isIsolated, isMergeContext, forceFullLoad);

        /// <summary>
        /// Try to open an eSpace in a top level presenter.
        /// If the top level presenter refuses the open then a new aggregator is created and the eSpace is opened in this new aggregator.
        /// </summary>
        /// <param name="topLevelPresenter">The presenter who will try to open the eSpace</param>
        /// <param name="path">The file path of the eSpace</param>
        /// <param name="oml">Bytes to open</param>
        /// <param name="displayName">The display name for the application on the aggregator</param>
        /// <param name="onErrorFeedback">Action in case the eSpace can't be opened</param>
        /// <returns>The presenter that was used to open the eSpace</returns>
        public static IAggregatorPresenter TryLoadAndOpenESpaceInSameAggregator(ITopLevelPresenter topLevelPresenter, string path, string initialLastSavePath, byte[] oml, bool recoverMode, bool silentUpgrade, string displayName = "", 
            Action onErrorFeedback = null, bool isMergeContext = false, bool forceFullLoad = true, bool forceModified = false, bool? isIsolated = default, bool readOnlyMode = false)
        {
            // A fixed presenter is not loaded into; the eSpace goes through
            // LoadAndOpenESpaceAsync, and the aggregator it returns is the result. Otherwise the
            // eSpace is opened in the given presenter, which is returned.
            if (topLevelPresenter.IsFixed)
                return LoadAndOpenESpaceAsync(topLevelPresenter, path, initialLastSavePath, oml, recoverMode, silentUpgrade, displayName, onErrorFeedback, isMergeContext, forceFullLoad, forceModified, isIsolated, readOnlyMode);

            var aggregatorPresenter = topLevelPresenter.As<AggregatorPresenter>();
            LoadAndOpenESpaceInSameAggregator(aggregatorPresenter, path, initialLastSavePath, oml, recoverMode, silentUpgrade, displayName, onErrorFeedback, isMergeContext, forceFullLoad, forceModified, isIsolated, readOnlyMode);

            return aggregatorPresenter;    
        }


        /// <summary>
        /// Copies the arguments into an AsyncOpenContext and asks GetOrCreateAggregator to run its
        /// UpdateSpace. It returns whatever aggregator that call returns.
        /// </summary>
        public static IAggregatorPresenter LoadAndOpenESpaceAsync(
            ITopLevelPresenter sourceTopLevelPresenter,
            string path,
            string initialLastSavePath,
            byte[] oml,
            bool recoverMode,
            bool silentUpgrade,
            string displayName = "",
            Action onErrorFeedback = null,
            bool isMergeContext = false,
            bool forceFullLoad = true,
            bool forceModified = false,
            bool? isIsolated = default,
            bool readOnlyMode = false)
        {
            var loadContext = new AsyncOpenContext
            {
                SpaceName = path,
                SpaceDescription = initialLastSavePath,
                SpaceContent = oml,
                SpaceOwner = displayName,
                IsReadOnly = recoverMode,
                IsHidden = silentUpgrade,
                OnChanged = onErrorFeedback,
                IsTemporary = isMergeContext,
                IsLocked = forceFullLoad,
                IsExternal = forceModified,
                IsDirty = isIsolated,
                IsSilent = readOnlyMode,
            };
            return GetOrCreateAggregator(sourceTopLevelPresenter, new LoadRequest(loadContext.UpdateSpace));
        }
        #endregion
    }
}
