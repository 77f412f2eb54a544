/*
 * Runs a server operation for an aggregator window on a background task and shows its progress in
 * that window's server messages pane. Two static maps keyed by aggregator hold at most one pending
 * and one started process each. The constructor registers the process as pending, Start moves it
 * to started and launches Execute through InnerStart, and ReleaseProcess frees the slot when
 * Execute ends, fails or Stop is called. Execute calls the subclass's InnerExecute, moves
 * CurrentState from Pending toward Running, Completed or CompletedWithFailure, and ends the pane
 * operation with a retry button on failure.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using ServiceStudio.CrashAPI;
using ServiceStudio.Common;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Commands;
using ServiceStudio.Telemetry;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.Pipeline;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Model;

using BridaNia.RuntimeCommon;
using BridaNia.Communication;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Model.Presenter;
using ServiceStudio.View;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter.Commands {
    public abstract partial class ServerProcess {
        /// <summary>
        /// Set by SetThreadStarted when Execute begins. Stop and SetThreadStopped assert that it is
        /// already true.
        /// </summary>
        internal bool IsExecuting { get; private set; } = false;
        /// <summary>
        /// Makes SetThreadStopped run once. Execute and Stop can both reach it, and the later call
        /// returns early.
        /// </summary>
        bool isStopped = false;

        /// <summary>
        /// Holds constructed processes that have not yet been started, one per aggregator. TryAdd
        /// keeps the first entry, so a second process built for the same aggregator is not
        /// registered here.
        /// </summary>
        protected static readonly Lazy<ConcurrentDictionary<IAggregatorPresenter, ServerProcess>> ProcessesPending = new Lazy<ConcurrentDictionary<IAggregatorPresenter, ServerProcess>>(() => new ConcurrentDictionary<IAggregatorPresenter, ServerProcess>());
        /// <summary>
        /// Holds the process currently started for each aggregator. Start refuses to run a second
        /// one while this slot is taken, and ReleaseProcess empties it.
        /// </summary>
        protected static readonly Lazy<ConcurrentDictionary<IAggregatorPresenter, ServerProcess>> ProcessesStarted = new Lazy<ConcurrentDictionary<IAggregatorPresenter, ServerProcess>>(() => new ConcurrentDictionary<IAggregatorPresenter, ServerProcess>());

        protected readonly ICommand command;
        protected readonly ICommandTarget target;
        protected readonly IPresenter targetPresenter;
        public readonly int ServerOperationId;
        public readonly ServerOperationType ServerOperationType;
        ServerOperationState serverOperationState = ServerOperationState.Pending;
        ServerOperationInnerState serverOperationInnerState;
        public readonly string ServerOperationName;
        public readonly string ServerOperationVerb;
        public readonly ESpace ESpace;
        /// <summary>
        /// Optional serialized eSpace supplied by the longer constructor. The shorter constructor
        /// passes null.
        /// </summary>
        protected byte[]? eSpaceBytes;

        /// <summary>
        /// Created in Start and cancelled and disposed by Stop when execution is aborted. The
        /// default InnerStart reads its token from this field.
        /// </summary>
        CancellationTokenSource? cancellationTokenSource;

        /// <summary>
        /// Describes a pane button with a drop-down of options. The user's last choice is
        /// remembered per eSpace instance and options label, so a recreated pane shows the same
        /// selection.
        /// </summary>
        protected class ButtonWithOptions {
            public readonly Guid ESpaceInstanceId;
            public readonly string Caption;
            public readonly Icon Icon;
            public readonly string OptionsLabel;
            public readonly IEnumerable<Pair<string, object>> Options;
            public readonly object? DefaultOption;
            public readonly Action<Object> OnButtonClick;

            public ButtonWithOptions(ESpace eSpace, string caption, Icon icon, string optionsLabel, IEnumerable<Pair<string, object>> options, object? defaultOption, Action<Object> onButtonClick) {
                this.ESpaceInstanceId = eSpace.InstanceId;
                this.Caption = caption;
                this.Icon = icon;
                this.OptionsLabel = optionsLabel;
                this.Options = options;
                this.DefaultOption = defaultOption;
                this.OnButtonClick = onButtonClick;
            }

            /// <summary>
            /// Shared across all buttons and keyed by eSpace instance id plus options label.
            /// Entries for an eSpace are removed by the static constructor's unload handler.
            /// </summary>
            static IDictionary<Pair<Guid, string>, object> optionsChangedByUser = new Dictionary<Pair<Guid, string>, object>();
            /// <summary>
            /// On eSpace unload, the matching keys are copied to an array before removal, because
            /// the dictionary cannot be changed while its keys are being enumerated.
            /// </summary>
            static ButtonWithOptions() {
                ESpaceInstances.ESpaceUnload += eSpace => {
                    optionsChangedByUser.Keys.Where(key => key.First == eSpace.InstanceId).ToArray().Apply(key => optionsChangedByUser.Remove(key));
                };
            }

            /// <summary>
            /// Returns the selected options if it exists on the list of available options.
            /// Returns the default option otherwise.
            /// </summary>
            public object? GetSelectedOption() {
                object? selectedObj;

                // A stored choice is returned only if one of the current Options has that object
                // as its value. The check uses object ==, which is reference equality, so a choice
                // that is no longer offered falls back to DefaultOption.
                if (optionsChangedByUser.TryGetValue(Pair.Create(ESpaceInstanceId, OptionsLabel), out selectedObj)) {
                    if (Options.Any(keyVal => keyVal.Second == selectedObj)) {
                        return selectedObj;
                    }
                }

                return DefaultOption;
            }

            public Action<Object> GetOptionChangeHandler() {
                return ChangeDropDownSelectedOption;
            }

            /// <summary>
            /// Registers the newly selected option, so that if the server process presenter is recreated afterwards, the button
            /// with the drop down keeps its selected value.
            /// </summary>
            static void ChangeDropDownSelectedOption(Guid eSpaceInstanceId, string optionsLabel, object? selectedObj) {
                // A null selection is ignored, so the previously remembered choice for that eSpace
                // and label stays in place.
                if (selectedObj != null) {
                    optionsChangedByUser[Pair.Create(eSpaceInstanceId, optionsLabel)] = selectedObj;
                }
            }

            /// <summary>
            /// Instance form handed to the pane by GetOptionChangeHandler. It binds this button's
            /// eSpace id and label, so the pane only supplies the selected object.
            /// </summary>
            void ChangeDropDownSelectedOption(Object selectedObj) {
                ChangeDropDownSelectedOption(ESpaceInstanceId, OptionsLabel, selectedObj);
            }
        };

        protected ServerProcess(ICommand command, ICommandTarget target, IPresenter targetPresenter, int serverOperationId, ServerOperationType serverOperationType, string serverOperationName, string serverOperationVerb, ESpace eSpace)
            : this(command, target, targetPresenter, serverOperationId, serverOperationType, serverOperationName, serverOperationVerb, eSpace, null) { }

        /// <summary>
        /// Registers the process as pending for its aggregator before any field is set, using the
        /// targetPresenter argument. Incoming orchestration messages are routed to
        /// HandleOrchestrationMessage.
        /// </summary>
        protected ServerProcess(ICommand command, ICommandTarget target, IPresenter targetPresenter, int serverOperationId, ServerOperationType serverOperationType, string serverOperationName, string serverOperationVerb, ESpace eSpace, byte[]? eSpaceBytes) {
            bool isProcessPending = ProcessesPending.Value.TryAdd(targetPresenter.Aggregator(), this);

            this.command = command;
            this.target = target;
            this.targetPresenter = targetPresenter;
            this.eSpaceBytes = eSpaceBytes;
            this.ESpace = eSpace;
            this.ServerOperationId = serverOperationId;
            this.ServerOperationType = serverOperationType;
            this.ServerOperationName = serverOperationName;
            this.ServerOperationVerb = serverOperationVerb;
            this.MessageHandler = new ProcessOrchestrationMessageHandler(HandleOrchestrationMessage);
        }

        /// <summary>
        /// Every orchestration message is shown in the pane. The ErrorProcessinessServer message
        /// also gets a button that runs the Publish command.
        /// </summary>
        void HandleOrchestrationMessage(MessageDefinition messageDefinition) {
            AddServerMessage(messageDefinition);
            if (messageDefinition.Id == PresenterMessageId.ErrorProcessinessServer.Id) {
                AddPublishButton();
            }
        }

        public ServerOperationState CurrentState {
            get {
                return serverOperationState;
            }
            // Only a real change is stored. The aggregator is then told about it asynchronously
            // once the top level is idle, and in unattended mode ConcreteAggregator is null and no
            // notification is sent.
            private set {
                ServerOperationState oldServerOperationState = serverOperationState;
                ServerOperationState newServerOperationState = value;
                if (oldServerOperationState != newServerOperationState) {
                    serverOperationState = value;

                    ConcreteAggregator?.ExecuteInContext(() => ConcreteAggregator!.OnEnvironmentChanged(EnvironmentChangeType.ServerOperationStateChanged), executeSynchronously: false, executeWhenTopLevelIsIdle: true);
                }
            }
        }
    
        public ServerOperationInnerState InnerState {
            get {
                return serverOperationInnerState;
            }
            // Works like CurrentState but is publicly settable. It raises the same
            // ServerOperationStateChanged notification whenever the inner state changes.
            set {
                ServerOperationInnerState oldInnerState = serverOperationInnerState;
                ServerOperationInnerState newInnerState = value;
                if (oldInnerState != newInnerState)
                {
                    serverOperationInnerState = value;

                    ConcreteAggregator?.ExecuteInContext(() => ConcreteAggregator!.OnEnvironmentChanged(EnvironmentChangeType.ServerOperationStateChanged), executeSynchronously: false, executeWhenTopLevelIsIdle: true);
                }
            }
        }

        /// <summary>
        /// Null in unattended mode. Callers use ?. so that state changes, isolation state and
        /// environment notifications are skipped when no UI is attached.
        /// </summary>
        protected IAggregatorPresenter? ConcreteAggregator => targetPresenter.Aggregator.IsUnattended ? null : targetPresenter.Aggregator();

        /// <summary>
        /// Queues the action on the aggregator's context without waiting for it or for idle time,
        /// so callers on the worker thread return at once.
        /// </summary>
        static void RunInAggregatorPresenter(ITopLevelPresenter aggregatorPresenter, Action action) {
            aggregatorPresenter.ExecuteInContext(() => action(), executeSynchronously: false, executeWhenTopLevelIsIdle: false);
        }

        /// <summary>
        /// Add a single button with no associated server process to the aggregator.
        /// If a messages pane exists for the server operation, the button is added to it.
        /// </summary>
        public static void AddButton(IAggregatorPresenter aggregator, int serverOperationId, string caption, Icon icon, Action action) {
            // The pane is looked up when the queued action runs. If the aggregator is unattended
            // or has no pane for this operation, nothing is added.
            RunInAggregatorPresenter(aggregator, () => FindServerMessagesPanePresenter(aggregator, serverOperationId)?.AddButton(caption, icon, action));
        }

        protected void AddButtonWithOptions(ButtonWithOptions button) {
            // GetSelectedOption is evaluated inside the queued action, so the pane receives the
            // choice remembered at the time the button is actually added.
            RunInAggregatorPresenter(targetPresenter.Aggregator(), () => GetServerMessagesPanePresenter()?.AddButtonWithOptions(
                button.Caption,
                button.Icon,
                button.OptionsLabel,
                button.Options,
                button.GetSelectedOption(),
                button.GetOptionChangeHandler(),
                button.OnButtonClick
            ));
        }

        public void AddPublishButton() {
            // This posts to the aggregator context, and AddButton posts again, so the button
            // appears two queue hops later. Clicking it runs the Publish command against the same
            // aggregator and presenter.
            RunInAggregatorPresenter(targetPresenter.Aggregator(), () => {
                AddButton(targetPresenter.Aggregator(), ServerOperationId, Strings.ActiveWidgetsActionPublishToLifeTime, Icon.Empty, () => AutoRegistryType<Publish>.Instance.Execute(targetPresenter.Aggregator, targetPresenter));
            });
        }

        public void AddRetryButton() {
            RunInAggregatorPresenter(targetPresenter.Aggregator(), () => {
                // The duplicate check looks for a button captioned with the generic retry string.
                // The button added is captioned with RetryButtonMessage and re-runs the original
                // command on the original target.
                var serverMessagesPanePresenter = FindServerMessagesPanePresenter(targetPresenter.Aggregator(), ServerOperationId);
                // Only add a retry button if there isn't one already on the list
                if ((serverMessagesPanePresenter != null) && serverMessagesPanePresenter.ContainsButton(Strings.Generic_Retry)) {
                    return;
                }
                AddButton(targetPresenter.Aggregator(), ServerOperationId, RetryButtonMessage, RetryButtonIcon, () => command.Execute(target, targetPresenter));
            });
        }

        static IServerMessagesPanePresenter? FindServerMessagesPanePresenter(IAggregatorPresenter aggregator, int serverOperationId) {
            // In unattended mode no pane is looked up, so every pane operation in this class
            // becomes a no-op.
            return aggregator.IsUnattended ? null : aggregator.GetServerMessagesPanePresenter(serverOperationId);
        }

        protected IServerMessagesPanePresenter? GetServerMessagesPanePresenter() {
            return FindServerMessagesPanePresenter(targetPresenter.Aggregator(), ServerOperationId);
        }

        protected abstract string RetryButtonMessage { get; }
        protected abstract Icon RetryButtonIcon { get; }
        /// <summary>
        /// Runs the operation on the worker thread. The return value decides the success path in
        /// Execute, and the token is the one cancelled by Stop.
        /// </summary>
        protected abstract bool InnerExecute(CancellationToken token);

        void SetThreadStarted() {
            DebugExtensions.MustBeFalse(IsExecuting);
            IsExecuting = true;
        }

        void SetThreadStopped() {
            if (isStopped) {
                return;
            }
            DebugExtensions.MustBeTrue(IsExecuting);
            isStopped = true;
        }

        /// <summary>
        /// The body of the Thread for the Server Process
        /// </summary>
        protected void Execute(CancellationToken token) {
            // The body runs under AbortableSafeExecute with the presenter's context. Exceptions
            // rethrown by the final catch are handed to that wrapper.
            Runtime.AbortableSafeExecute(ExceptionType.ServerProcessInner, () => {
                Runtime.SetupCurrentThreadCulture();

                // Avoid any possible reentrancy for the current state
                SetThreadStarted();

                try {
                    bool success = InnerExecute(token);
                    if (success) {
                        // Only a process still in Pending becomes Running. It becomes Completed
                        // later, through MarkFinished, when the pane is closed. If there is no
                        // pane, no Closed handler is attached and the state stays Running.
                        if (serverOperationState == ServerOperationState.Pending) {
                            CurrentState = ServerOperationState.Running;

                            var serverMessagesPanePresenter = GetServerMessagesPanePresenter();
                            if (serverMessagesPanePresenter != null) {
                                serverMessagesPanePresenter!.Closed += MarkFinished;
                            }
                        }
                        // Extension method that will have work only if the pane is still opened
                        targetPresenter.Aggregator().GetServerMessagesPanePresenter(ServerOperationId)?.EndServerOperation(success, Array.Empty<Triplet<string, Icon, Action>>());
                    }
                    else {
                        // Not the final state because some user action may alter the server process, like proceeding after an exception or retrying
                        CurrentState = ServerOperationState.CompletedWithFailure;

                        // Extension method that will have work only if the pane is still opened
                        var serverMessagesPanePresenter = targetPresenter.Aggregator().GetServerMessagesPanePresenter(ServerOperationId);
                        if (serverMessagesPanePresenter != null) {
                            // Failure ends the pane operation with a retry button whose action
                            // re-executes the original command on the same target and presenter.
                            serverMessagesPanePresenter.EndServerOperation(success, Triplet.Create(RetryButtonMessage, RetryButtonIcon, new Action(() => command.Execute(target, targetPresenter))));
                        }
                    }
                    // Releasing before marking the thread stopped frees the aggregator's slot, so
                    // a new operation can be registered right away.
                    ReleaseProcess();
                    SetThreadStopped();

                    // Data set editors are refreshed only after success and with a UI. This
                    // includes modeless editors that contain such editors and the selected editor
                    // when it is one.
                    if (success && !targetPresenter.Aggregator.IsUnattended) {
                        // Refresh all the Data Editors
                        foreach (AbstractStandaloneEditorPresenter editor in targetPresenter.Aggregator().ModelessEditorsHavingChildren<IDataSetEditorPresenter>()) {
                            editor.ForceRefreshView();
                        }
                        if (targetPresenter.Aggregator().MultipleEditorsPresenter.SelectedEditor is IDataSetEditorPresenter dataSetEditor) {
                            dataSetEditor.ForceRefreshView();
                        }
                    }
                }
                catch (CommunicationException e) {
                    // Don't report the ThreadAbortException, let the Thread die!
                    if (!e.GetInnerExceptions().Any(x => x is ThreadAbortException || x is ThreadInterruptedException)) {
                        // Thread abort or interruption inside the communication error is not
                        // reported. In every case the process is still released and marked
                        // stopped.
                        var msg = e.ToMessageDefinition(targetPresenter.Aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo);
                        AddServerMessage(msg);
                        CurrentState = ServerOperationState.CompletedWithFailure;
                        // Extension method that will have work only if the pane is still opened
                        var serverMessagesPanePresenter = targetPresenter.Aggregator().GetServerMessagesPanePresenter(ServerOperationId);
                        if (serverMessagesPanePresenter != null) {
                            serverMessagesPanePresenter.EndServerOperation(false, Triplet.Create(RetryButtonMessage, RetryButtonIcon, new Action(() => command.Execute(target, targetPresenter))));
                        }
                    }
                    ReleaseProcess();
                    SetThreadStopped();
                }
                catch (Exception) {
                    // Any other exception marks failure and frees the slot before being rethrown,
                    // so the aggregator is not left with a stuck started process.
                    CurrentState = ServerOperationState.CompletedWithFailure;
                    ReleaseProcess();
                    SetThreadStopped();
                    throw;
                }
            }, targetPresenter.GetPresenterContext());
        }

        /// <summary>
        /// Wired to the pane's Closed event on the success path, and also called by ReleaseProcess
        /// during playback.
        /// </summary>
        internal void MarkFinished() {
            CurrentState = ServerOperationState.Completed;
        }

        protected void AddServerMessage(MessageDefinition message) {
            targetPresenter.Aggregator().GetServerMessagesPanePresenter(ServerOperationId)?.AddMessage(message, false);
        }

        protected void AddServerStepMessage(int stepNum, MessageDefinition message, bool considerForProgress) {
            // The message goes into the pane's step list. The stepNum argument plays no part in
            // how it is added.
            targetPresenter.Aggregator().GetServerMessagesPanePresenter(ServerOperationId)?.AddStepMessage(message, considerForProgress);
        }

        bool GetStartedProcess(out ServerProcess? serverProcess) {
            return ProcessesStarted.Value.TryRemove(targetPresenter.Aggregator(), out serverProcess);
        }

        internal bool TryRemovePending(out ServerProcess? serverProcess) {
            return ProcessesPending.Value.TryRemove(targetPresenter.Aggregator(), out serverProcess);
        }

        bool DefaultGetServerProcess(out ServerProcess? serverProcess) {
            // The started map is tried first, then the pending map. Either way the entry removed
            // is whatever process holds this aggregator's slot, which need not be this instance.
            return GetStartedProcess(out serverProcess) || TryRemovePending(out serverProcess);
        }

        void ReleaseProcess() {
            ServerProcess? startedProcess = null;
            bool? succeeded = null;
            // During playback the started process is captured before removal and marked Completed
            // afterward. This happens after the success flag below has already been computed.
            if (Runtime.Instance.Playbacker.IsRunning) {
                ProcessesStarted.Value.TryGetValue(targetPresenter.Aggregator(), out startedProcess);
            }
            // Removes this window's process from the started map first, otherwise from the pending
            // map, so every call to ReleaseProcess frees the slot for a new operation. A success
            // flag is only computed when the removed process has reached a completed state;
            // otherwise null is passed on.
            if (DefaultGetServerProcess(out var defaultProcess) && defaultProcess!.CurrentState.IsServerOperationCompleted()) {
                // Example: a failed run sets CompletedWithFailure before release, so the removed
                // process is completed and succeeded is false. A successful run is still Running,
                // so succeeded stays null and SetIsolationState receives null.
                succeeded = defaultProcess.CurrentState != ServerOperationState.CompletedWithFailure;
            }
            startedProcess?.MarkFinished();
            ConcreteAggregator?.SetIsolationState(succeeded);
        }

        protected void OnCheckProcessUnknownFinish(MessageId errorMsgId) {
            var msg = MessageDefinition.GetMessage(errorMsgId);
            AddServerMessage(msg);
        }

        /// <summary>
        /// The message parameters are the connection protocol, then the complete host name, then
        /// extraParams. For example, AddStep(id, true, "X") formats id with [protocol, host, "X"].
        /// The step is logged to the general logger before being shown in the pane.
        /// </summary>
        protected void AddStep(MessageId msgId, bool considerForProgress, params string[] extraParams) {
            IAggregatorPresenter aggregator = targetPresenter.Aggregator();
            var hostInfo = aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo;
            string hostName = hostInfo.GetCompleteHostName();
            MessageDefinition msg = MessageDefinition.GetMessage(msgId,
                new string[] {
                    aggregator.ServerCommunicationsProvider.Protocol,
                    hostName
                }.Concat(extraParams).ToArray());
            aggregator.GetGeneralLogger().LogOperation(msg.Message, msg.Detail);
            aggregator.GetServerMessagesPanePresenter(ServerOperationId)?.AddStepMessage(msg, considerForProgress);
        }

        /// <summary>
        /// Both progress helpers do nothing when the aggregator has no pane for this operation.
        /// </summary>
        protected void PauseProgress() => targetPresenter.Aggregator().GetServerMessagesPanePresenter(ServerOperationId)?.PauseProgress();

        protected void ResumeProgress() => targetPresenter.Aggregator().GetServerMessagesPanePresenter(ServerOperationId)?.ResumeProgress();

        protected bool ProcessMessages(ESpace ESpace, IEnumerable<IMessage> messages, params string[] skipMessages) {
            // Delegates to the orchestration handler. Messages whose identifiers appear in
            // skipMessages are passed along for the handler to skip.
            return this.MessageHandler.ProcessMessages(messages, skipMessages);
        }

        public void Start(string? processName = null, string parentActivityId = "") {
            IAggregatorPresenter aggregator = targetPresenter.Aggregator();
            // Clears whatever process is pending for this aggregator. If another process is
            // already started, this one returns without running and ends up in neither map.
            ProcessesPending.Value.TryRemove(aggregator, out _);
            if (!ProcessesStarted.Value.TryAdd(aggregator, this)) {
                return;
            }
            try {
                IServerMessagesPanePresenter? serverMessagesPanePresenter = GetServerMessagesPanePresenter();
                // The pane is prepared and the environment notified before the background work is
                // launched, so the UI reflects the started operation first.
                serverMessagesPanePresenter?.SetServerProcess();
                ConcreteAggregator?.OnEnvironmentChanged(EnvironmentChangeType.ServerOperationStateChanged);
                cancellationTokenSource = new CancellationTokenSource();
                InnerStart(processName, parentActivityId, cancellationTokenSource.Token);
            }
            catch {
                // If setup or launching throws, the started entry just added is removed before
                // rethrowing, so the aggregator does not keep a process that never ran.
                ReleaseProcess();
                throw;
            }
        }

        protected virtual void InnerStart(string? processName, string parentActivityId, CancellationToken token = default) {
            // Run on another Thread
            TaskRunnerProvider.Instance.Run(() => Execute(cancellationTokenSource!.Token), cancellationTokenSource!.Token);
        }

        public void Stop() {
            Stop(fromUser: true, abortExecution: true);
        }

        /// <summary>
        /// Requires the process to be executing. It releases the slot and marks the thread stopped
        /// first, so a later SetThreadStopped in Execute returns early. Cancellation is only
        /// requested once, and the source is disposed right after.
        /// </summary>
        public void Stop(bool fromUser, bool abortExecution) {
            DebugExtensions.MustBeTrue(IsExecuting);
            ReleaseProcess();
            SetThreadStopped();
            if (abortExecution && cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested) {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
            }
            if (fromUser) {
                AddServerMessage(MessageDefinition.GetMessage((MessageId)PresenterMessageId.ServerOperationStopped, ServerOperationName));
            }
            // Stop always leaves the state as CompletedWithFailure and gives the pane a retry
            // button, whether or not the user requested it.
            CurrentState = ServerOperationState.CompletedWithFailure;
            // Extension method that will have work only if the pane is still opened
            targetPresenter.Aggregator().GetServerMessagesPanePresenter(ServerOperationId)?.EndServerOperation(false, Triplet.Create(RetryButtonMessage, RetryButtonIcon, new Action(() => command.Execute(target, targetPresenter))));
        }

        public ProcessOrchestrationMessageHandler MessageHandler { get; private set; }

        /// <summary>
        /// Identifies if there are any currently started processes for a specific aggregator.
        /// </summary>
        public static bool IsServerProcessActive(ITopLevelPresenter aggregator) {
            // Scans the keys with reference comparison, so it accepts any top-level presenter and
            // not only an aggregator.
            return ProcessesStarted.Value.Keys.Any(key => key == aggregator);
        }

        public static ServerProcess? GetStartedESpaceServerProcess(IAggregatorPresenter aggregator) {
            return ProcessesStarted.Value.TryGetValue(aggregator, out ServerProcess? value) ? value : null;
        }

        /// <summary>
        /// A pending process takes precedence over a started one for the same aggregator.
        /// </summary>
        internal static ServerProcess? GetActiveProcess(IAggregatorPresenter aggregator) {
            ServerProcess? serverProcess;
            if (ProcessesPending.Value.TryGetValue(aggregator, out serverProcess)) {
                return serverProcess;
            }
            else if (ProcessesStarted.Value.TryGetValue(aggregator, out serverProcess)) {
                return serverProcess;
            }
            return null;
        }

        internal static bool IsProcessPending(IAggregatorPresenter aggregator) {
            var process = GetActiveProcess(aggregator);
            if (process == null) {
                return false;
            }
            // A started process whose Execute has not yet moved it to Running is still Pending.
            // For example, right after Start, before InnerExecute returns, this reports true.
            return process.CurrentState == ServerOperationState.Pending;
        }
    }
}
