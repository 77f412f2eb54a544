/*
 * Runs a slow operation on a background task while the calling thread either shows a modal
 * progress dialog or blocks on that task until the work finishes. The outer service owns the
 * dialog, the cancel flags and the cancellation token. The inner runner keeps a stack of running
 * operations and raises events that the service wires up in CreateWorkerContext: status text,
 * running state, per-operation completion, and a final "next operation ready" signal that closes
 * the dialog. An operation started while another is already on the stack runs inline on the
 * current worker thread instead of getting a new task. A cancellable pre-operation always gets its
 * own task, and its caller waits on an AutoResetEvent that Cancel can set early.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using SSTelemetry = ServiceStudio.Telemetry.SSTelemetry;

using System;
using System.Threading;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.Progress;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;

// Class to handle slow operations, executing them in a different thread and displaying the progress window. The original thread waits for
// the progress window to close.
// Reason to be: several actions can block the main thread by trying to synchronize it. This helps preventing that.
internal class ProgressService : IProgressService {
    // chosen: the tree holds no value for this
    private static class LogGroup {
        public const string Progress = "Progress";
    }

    /// <summary>
    /// Shared by every instance; the telemetry callback passed to it is only built when the runner
    /// finishes.
    /// </summary>
    private static readonly ILogger logger = new Logger(LogGroup.Progress, (ITelemetryLogger)Runtime.Instance);

    /// <summary>
    /// Single runner for this service; every Execute call goes through it, so nested calls share
    /// its operation stack.
    /// </summary>
    private readonly ProgressService.OperationRunner workerContext;
    /// <summary>
    /// Used as the dialog id, for example "Progress" followed by the new Guid.
    /// </summary>
    private readonly string hangProbeId;
    /// <summary>
    /// Identifies this run to the watchdog hang probe and in the closing telemetry.
    /// </summary>
    private readonly string hangProbeTitle;
    private readonly ExecutionBehavior? executionBehavior;
    private string progressMessage;
    /// <summary>
    /// Backs IsCancelVisible; it picks which branch Cancel takes and is what CancelQuery reports to
    /// the runner.
    /// </summary>
    private bool shouldCancel;
    /// <summary>
    /// Set only when the runner signals it is finished, just before the dialog is closed; until
    /// then CloseDialog vetoes closing, and afterwards view refreshes are skipped.
    /// </summary>
    private bool isFullCancelWork;
    private bool isCancelEnabled;
    /// <summary>
    /// Created only when the first operation has a cancellable pre-operation; otherwise
    /// operationToken is CancellationToken.None and Cancel does nothing on its second path.
    /// </summary>
    private CancellationTokenSource? operationTokenSrc;
    private VerySlowOperation? operation;
    private IProgressView? progressView;
    private IDialogPresenter? dialogPresenter;
    /// <summary>
    /// Holds pre-operation tasks only: each is pushed when its caller starts waiting on it and
    /// popped once the wait ends. Cancel peeks the top to see whether one is still running.
    /// </summary>
    private readonly ConcurrentStack<Task> taskStack = new ConcurrentStack<Task>();

    private const string ProgressDialogType = "Progress";
    private const string DIALOG_STYLE_CLASS = "Progress";
    private const string DefaultProgressMessage = "Work in progress, please wait...";

    /// <summary>
    /// Set by cancellation; once true, the cancel and status setters ignore changes and Execute
    /// reports failure.
    /// </summary>
    private bool isDisposed;
    
    public ProgressService(ITopLevelPresenter presenter, VerySlowOperation verySlowOperation, ExecutionBehavior? executionBehavior = null) {
        Guid uniqueId = Guid.NewGuid();

        this.hangProbeId = $"{LogGroup.Progress}{uniqueId}";
        this.hangProbeTitle = $"{LogGroup.Progress}/{verySlowOperation.Id.ToString()}/{uniqueId}";

        this.executionBehavior = executionBehavior; 
        
        // Must run before CreateDialog, which copies the cancel flags just computed here into the
        // view.
        this.SetOperation(verySlowOperation);

        if (this.ShowsDialog) this.CreateDialog(presenter);
        
        this.workerContext = this.CreateWorkerContext(presenter);
        this.progressMessage = ProgressService.DefaultProgressMessage;
    }
    
    /// <summary>
    /// When overridden to false, no dialog is created and ProcessMessages simply blocks on the
    /// task.
    /// </summary>
    protected virtual bool ShowsDialog => true;
    
    /// <summary>
    /// Raised once the outermost operation has finished, after the dialog close is requested.
    /// </summary>
    public event Action? RunnerTerminated;
    
    /// <summary>
    /// Raised after each operation completes, nested ones included, on the worker thread.
    /// </summary>
    public event Action? OperationTerminated;


    /// <summary>
    // The progress bar message.
    /// </summary>
    public string StatusMessage {
        // Usually reached from the worker thread via StatusChanged; the view then pulls the new
        // text through GetProgressInfo.
        set {
            if (this.isDisposed) return;

            this.progressMessage = value;

            if (!this.ShowsDialog) return;
            // Once the dialog is closing, the view is no longer refreshed.
            if (!this.isFullCancelWork)
                this.progressView!.UpdateProgressInfo();
        }
        get {
            return this.progressMessage;
        }
    }

    private bool IsCancelVisible {
        get {
            return this.shouldCancel;
        }
        // Ignored once disposed, so a late running-state change cannot re-show cancel after a
        // cancel.
        set {
            if (!this.isDisposed)
                this.shouldCancel = value;
        }
    }

    private bool IsCancelEnabled {
        get {
            return this.isCancelEnabled;
        }
        set {
            if (this.isDisposed) return;
            // Operations that can cancel nested operations keep the enabled state set in
            // SetOperation (true) regardless of later running-state changes.
            if (this.operation!.CanCancelNestedOperations) return;
            
            this.isCancelEnabled = value;

            if (!this.ShowsDialog) return;
            if (!this.isFullCancelWork)
                this.progressView!.UpdateProgressInfo();
        }
    }

    private bool IsDisposed {
        get {
            return this.isDisposed;
        }
        set {
            this.isDisposed = value;
        }
    }

    /// <summary>
    /// Returns false without running anything when the service is already disposed, or when the
    /// token was already cancelled and the operation has a pre-operation, which also marks the
    /// service disposed. Otherwise it returns the runner's result, forced to false if a cancel
    /// disposed the service meanwhile. The token always comes from the source created for the
    /// constructor's operation.
    /// </summary>
    public bool Execute(VerySlowOperation operation)
    {
        if (this.isDisposed) return false;

        CancellationToken taskToken = this.operationToken;
        if (taskToken.IsCancellationRequested)
        {
            if (operation.CancellablePreOperation != null)
            {
                this.isDisposed = true;
                return false;
            }
        }

        bool syncInteractiveResult = this.workerContext.RunOperation(operation, this.operationToken);
        return syncInteractiveResult && !this.isDisposed;
    }

    /// <summary>
    /// The presenter argument is not used; the runner keeps the one given at construction.
    /// </summary>
    public bool RunWorkerThread(ITopLevelPresenter presenter, VerySlowOperation operation)
    {
        return this.Execute(operation);
    }
    
    /// <summary>
    /// Blocks the caller on the task.
    /// </summary>
    protected virtual void _waitForTask(Task task)
    {
        task.Wait();
    }
    
    private CancellationToken operationToken {
        get {
            return this.operationTokenSrc?.Token ?? CancellationToken.None;
        }
    }
    
    /// <summary>
    /// Worked cases: with a pre-operation, both cancel flags become true; without one but with
    /// CanCancelNestedOperations, cancel is hidden but enabled; with neither, both are false. The
    /// token source is created once and kept.
    /// </summary>
    private void SetOperation(VerySlowOperation verySlowOperation)
    {
        if ((verySlowOperation.CancellablePreOperation != null) && (this.operationTokenSrc == null))
        {
            this.operationTokenSrc = new CancellationTokenSource();
        }

        this.shouldCancel = verySlowOperation.CancellablePreOperation != null;
        this.isCancelEnabled = this.shouldCancel || verySlowOperation.CanCancelNestedOperations;
        this.operation = verySlowOperation;
    }

    // Creates the progress modal dialog and the progress view
    private void CreateDialog(ITopLevelPresenter topLevelPresenter)
    {
        (IDialogPresenter dialog, IDialogView dialogView, IProgressView view) = topLevelPresenter.CreateDialog<IProgressView>(this.hangProbeId, ProgressService.ProgressDialogType);

        // Escape routes to the same Cancel logic as the view's cancel button.
        dialogView.Type = DialogType.Modal;
        dialogView.SetupEscapeKeyboardAction(this.Cancel);

        view.IsCancelVisible = this.shouldCancel;
        view.IsCancelEnabled = this.isCancelEnabled;

        // Every close attempt goes through CloseDialog, so only the runner's completion can close
        // this dialog.
        dialog.Closing += this.CloseDialog;
        view.Load();

        view.Cancel += this.Cancel;
        view.GetProgressInfo += this.GetProgressInfo;

        this.progressView = view;
        this.dialogPresenter = dialog;
    }
    
    /// <summary>
    /// The stopwatches and flags below are captured by the handlers, so they live as long as the
    /// runner. The two stopwatches alternate: flushStopwatch runs while a pre-operation reports
    /// running, progressDialogStopwatch runs the rest of the time, starting now.
    /// </summary>
    private OperationRunner CreateWorkerContext(ITopLevelPresenter topLevelPresenter)
    {
        Stopwatch flushStopwatch = new Stopwatch();
        Stopwatch progressDialogStopwatch = Stopwatch.StartNew();
        // Snapshot of whether cancel was visible when the service was built.
        bool wasCancelVisible = this.shouldCancel;
        bool isPartialCancel = false;

        OperationRunner workerContext = new OperationRunner(topLevelPresenter, this.ProcessMessages);

        workerContext.TaskStarted += task => this.taskStack.Push(task);
        workerContext.TaskFinished += _ => this.taskStack.TryPop(out _);
        workerContext.StatusChanged += info => this.StatusMessage = info;
        workerContext.RunningStateChanged += isRunning =>
        {
            if (isRunning)
            {
                progressDialogStopwatch.Stop();
                flushStopwatch.Start();
            }
            else
            {
                flushStopwatch.Stop();
                progressDialogStopwatch.Start();
            }

            // Latches true the first time, before the flags are overwritten, the current enabled
            // state disagrees with the incoming running state. Example: enabled is true and
            // isRunning arrives false, so true && true gives true and it stays true.
            if (wasCancelVisible && !isPartialCancel)
                isPartialCancel = (this.IsCancelEnabled && !isRunning || !this.IsCancelEnabled && isRunning);

            // Cancel is shown and enabled only while a pre-operation reports running.
            this.IsCancelVisible = isRunning;
            this.IsCancelEnabled = isRunning;
        };
        // Lets the runner tell whether a pre-operation is in progress when a nested operation
        // starts.
        workerContext.CancelQuery += () => this.IsCancelVisible;
        workerContext.OperationCompleted += succeeded =>
        {
            // After a cancel, a still-visible cancel means the cancel arrived outside Cancel's
            // first branch, so the service is marked disposed here. The operation below the top of
            // the stack is released early if it may return as soon as it is cancelled.
            if (this.operationToken.IsCancellationRequested)
            {
                if (this.IsCancelVisible)
                    this.IsDisposed = true;

                if (workerContext.NestedOperation?.CanReturnImmediatelyIfCancelled == true)
                    this.workerContext?.SignalNested();
            }

            this.OperationTerminated?.Invoke();
        };
        // The flag must be set before Close, or CloseDialog would veto the close.
        workerContext.NextOperationReady += result =>
        {
            if (this.ShowsDialog)
            {
                this.isFullCancelWork = true;
                this.dialogPresenter!.Close(result);
            }

            this.RunnerTerminated?.Invoke();
            flushStopwatch.Stop();
            
            progressDialogStopwatch.Stop();
            // ProgressDialogDuration is the sum of both stopwatches; for example 300 ms running
            // plus 1200 ms otherwise gives 1500. "Closed" holds the initial cancel visibility and
            // "IsFullyVisible" holds the latched isPartialCancel.
            logger.Log(LogLevel.Debug, "Apres Closing", () =>
            {
                TelemetryParameters parameters = new TelemetryParameters();
                parameters.Add("ProgressServiceHashCode", this.hangProbeTitle);
                parameters.Add("Closed", wasCancelVisible);
                parameters.Add("IsDisposed", this.IsDisposed);
                parameters.Add("IsFullyVisible", isPartialCancel);
                parameters.Add("ProgressDialogDuration", flushStopwatch.ElapsedMilliseconds + progressDialogStopwatch.ElapsedMilliseconds);
                parameters.Add("FlushDuration", flushStopwatch.ElapsedMilliseconds);
                parameters.Add("ProgressDialogOpenedDuration", progressDialogStopwatch.ElapsedMilliseconds);
                return parameters;
            });
        };

        return workerContext;
    }

    // Shows the progress dialog while the task runs, or waits for the task when no dialog is shown.
    private bool ProcessMessages(Task task)
    {
        // Passed to the runner as its UI callback, so it runs on the calling thread with the task
        // of the outermost operation. Its return value becomes that operation's result.
        bool dialogResult = true;

        if (!this.ShowsDialog)
        {
            this._waitForTask(task);
            return dialogResult;
        }

        // The runner already finished, so there is nothing to show.
        if (this.isFullCancelWork)
            return dialogResult;

        // During playback no modal is shown; the thread polls every 500 ms until the runner
        // signals completion.
        if (Runtime.Instance.Playbacker.IsRunning)
        {
            while (!this.isFullCancelWork)
                Thread.Sleep(500);

            return dialogResult;
        }

        SynchronizableElement synchronizableElement = new SynchronizableElement()
        {
            Id = this.hangProbeTitle,
            TaskId = task.Id
        };
        // Registered only for the duration of the modal so the watchdog can tie a blocked UI
        // thread to this task.
        WatchDog.SubscribeHangProbe(synchronizableElement, () => task);

        dialogResult = this.dialogPresenter!.DisplayModal(false, this.executionBehavior);
        WatchDog.UnsubscribeHangProbe(synchronizableElement);

        return dialogResult;
    }
    
    /// <summary>
    /// Two paths. While a pre-operation is running (cancel visible), it hides and disables cancel,
    /// marks the service disposed, and, if the top pre-operation task is unfinished, cancels the
    /// token. It also releases the waiting caller when the current operation may return
    /// immediately. Otherwise it only cancels the token, once, without disposing. Locking this
    /// serializes both paths.
    /// </summary>
    public void Cancel()
    {
        if (this.IsCancelVisible)
        {
            this.IsCancelVisible = false;
            this.IsCancelEnabled = false;
            this.IsDisposed = true;

            // Only tasks still running are cancelled; a completed pre-operation has nothing left
            // to interrupt.
            if (this.taskStack.TryPeek(out Task? task) && task is { IsCompleted: false })
            {
                lock (this)
                {
                    this.operationTokenSrc?.Cancel();

                    // Some modal operations may ignore the cancel request,
                    // in which case we want to close the dialog immediately
                    // so it do not remain opened waiting for the operation result.
                    if (this.workerContext.CurrentOperation!.CanReturnImmediatelyIfCancelled)
                    {
                        var workerContext = this.workerContext;
                        workerContext?.SignalCurrent();
                    }
                }
            }
            return;
        }

        // Nothing to cancel without a pre-operation token.
        if (this.operationTokenSrc == null) return;

        lock (this)
        {
            if (this.operationTokenSrc.IsCancellationRequested)
                return;

            this.operationTokenSrc.Cancel();
        }
    }

    /// <summary>
    /// Returns the information necessary to the progress view
    /// </summary>
    /// <returns></returns>
    private ProgressInfo GetProgressInfo()
    {
        // Pulled by the view; the title comes from the top of the runner's stack, so a nested
        // operation's title shows while it runs.
        ProgressInfo progressInfo = default(ProgressInfo);
        progressInfo.mainMessage = this.workerContext?.CurrentOperation?.Title;
        progressInfo.statusMessage = this.StatusMessage;
        progressInfo.isCancelEnabled = this.IsCancelEnabled;
        return progressInfo;
    }

    private void CloseDialog(ClosingEventArgs e)
    {
        // Vetoes every close until the runner has finished.
        e.Cancel = !this.isFullCancelWork;
    }


    /// <summary>
    /// Encapsulates the thread that executes the operation so that the ui is not blocked.
    /// </summary>
    private class OperationRunner
    {
        /// <summary>
        /// Guards the compound peek and count reads of the stack so they see a consistent state.
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Top entry is the innermost running operation; a count above one means the current
        /// operation is nested.
        /// </summary>
        private readonly ConcurrentStack<OperationEntry> contexts;
        private readonly Func<Task, bool> processMessages;
        private readonly ITopLevelPresenter presenter;

        public event Action<string>? StatusChanged;
        public event Action<bool>? RunningStateChanged;
        public event Action<bool>? OperationCompleted;
        public event Action<bool>? NextOperationReady;
        public event Action<Task>? TaskStarted;
        public event Action<Task>? TaskFinished;
        public event Func<bool>? CancelQuery;

        public OperationRunner(ITopLevelPresenter presenter, Func<Task, bool> processMessages)
        {
            this.contexts = new ConcurrentStack<OperationEntry>();

            this.processMessages = processMessages;
            this.presenter = presenter;
        }

        /// <summary>
        /// Gets the last operation, which is the one that is currently being executed.
        /// </summary>
        public VerySlowOperation? CurrentOperation
        {
            get
            {
                lock (this.locker)
                    return !this.contexts.IsNullOrEmpty()
                        && this.contexts.TryPeek(out OperationEntry? ctx)
                        ? ctx.Operation
                        : null;
            }
        }
        
        
        /// <summary>
        /// ConcurrentStack enumerates from the top, so index 1 is the entry directly beneath the
        /// current one, the operation that started it.
        /// </summary>
        public VerySlowOperation? NestedOperation
        {
            get
            {
                lock (this.locker)
                    return !this.contexts.IsNullOrEmpty() && this.contexts.Count > 1
                        ? this.contexts.ElementAt(1).Operation
                        : null;
            }
        }

        private bool _isNested
        {
            get {
                lock (this.locker)
                    return this.contexts.Count > 1;
            }
        }

        /// <summary>
        /// The completion event exists only for operations with a pre-operation; their caller waits
        /// on it. The entry is pushed before running and popped in finally, so an exception from
        /// InternalRun still leaves the stack balanced.
        /// </summary>
        public bool RunOperation(VerySlowOperation operation, CancellationToken cancellationToken)
        {
            AutoResetEvent? preOperationLockEvent = null;
            
            if (operation.CancellablePreOperation != null)
                preOperationLockEvent = new AutoResetEvent(false);

            OperationEntry workContext;

            lock (this.locker)
            {
                workContext = new OperationEntry { Operation = operation, CompletionEvent = preOperationLockEvent };
                this.contexts.Push(workContext);
            }
            
            try {
                return this.InternalRun(workContext, cancellationToken, preOperationLockEvent);
            } finally {
                
                lock (this.locker)
                {
                    this.contexts.TryPop(out _);
                }
                
                // After the pop, this raises the ready signal only when exactly one completed
                // entry remains.
                if (IsLastOperationCompleted())
                {
                    bool succeeded;
                    lock (this.locker)
                    {
                        succeeded = this.contexts.TryPeek(out OperationEntry? ctx) && ctx.Succeeded;
                    }

                    this.NextOperationReady?.Invoke(succeeded);
                }
            }
        }

        /// <summary>
        /// Releases the caller waiting on the top operation's pre-operation; it does nothing when
        /// the stack is empty or the top has no event.
        /// </summary>
        public void SignalCurrent()
        {
            lock(this.locker)
            {
                if (this.contexts.IsNullOrEmpty())
                    return;

                if (!this.contexts.TryPeek(out OperationEntry? context))
                    return;
                
                if (context.CompletionEvent == null)
                    return;
                context.CompletionEvent.Set();
            }   
        }
        
        /// <summary>
        /// Same as SignalCurrent, but for the entry beneath the top; a single-entry stack has
        /// nothing to release.
        /// </summary>
        public void SignalNested()
        {
            lock(this.locker) {
                if (this.contexts.IsNullOrEmpty())
                    return;

                if(this.contexts.Count==1)
                    return;

                AutoResetEvent? completionEvent = this.contexts.ElementAt(1).CompletionEvent;
                if (completionEvent == null)
                    return;
                completionEvent.Set();
            }
        }
        
        private bool IsLastOperationCompleted() {
            lock(this.locker)
                return this.contexts.Count == 1 && this.contexts.TryPeek(out OperationEntry? ctx) && ctx.IsCompleted;
        }

        // Runs the operation, preceded by its cancellable pre-operation when it has one.
        private bool InternalRun(OperationEntry workContext, CancellationToken cancellationToken, EventWaitHandle? eventWaitHandle)
        {
            // Computed once: true only for a nested operation started while the outer
            // pre-operation shows cancel. The operation helpers use it to restore the running
            // state afterwards, so the outer cancel button reappears.
            bool hadNestedOperations = this._isNested && (this.CancelQuery?.Invoke() ?? false);
            VerySlowOperation operation = workContext.Operation!;
            Exception? preOperationException = null;
            Action<Task>? taskCallback = null;
            bool result;

            // TaskCanceledException derives from OperationCanceledException, so it is excluded
            // here and handled on its own below.
            static bool IsThreadInterruptExceptionTree(Exception ex) => ex is ThreadAbortException or ThreadInterruptedException || ex is OperationCanceledException and not TaskCanceledException;

            void ForwardStatus(string info)
            {
                this.StatusChanged?.Invoke(info);
            }

            // Runs on the thread that started the pre-operation task. It records the task for
            // Cancel, then blocks until the pre-operation's finally, or Cancel, sets the event.
            void OnTaskCompleted(Task task)
            {
                this.TaskStarted?.Invoke(task);

                eventWaitHandle!.WaitOne();
                
                this.TaskFinished?.Invoke(task);
            }

            // Runs on its own task, so the thread culture is set up first. Reporting running true
            // makes cancel visible while the pre-operation runs.
            void ExecutePreOperation()
            {
                this.presenter.GetGeneralLogger().LogOperation(StringResources.LookupString(199477), null, null);
                Runtime.SetupCurrentThreadCulture();

                try {
                    this.RunningStateChanged?.Invoke(true);
                    operation.CancellablePreOperation(cancellationToken, ForwardStatus);
                }
                catch (ThreadAbortException) {
                }
                catch (OperationCanceledException) {
                }
                catch (ThreadInterruptedException) {
                }
                catch (Exception e) {
                    // Failures whose listed inner exceptions include an interrupt or a non-task
                    // cancellation are swallowed. A task cancellation is recorded as a failure,
                    // with telemetry, only when no cancel was requested. Anything else is logged
                    // and recorded.
                    if (!TraceExtensions.GetInnerExceptions(e).Any(IsThreadInterruptExceptionTree))
                    {
                        if (!TraceExtensions.GetInnerExceptions(e).Any(inner => inner is TaskCanceledException))
                        {
                            this.presenter.GetGeneralLogger().LogException(e, null, null);
                            preOperationException = e;
                        }
                        else if (!cancellationToken.IsCancellationRequested)
                        {
                            TelemetryParameters parameters = new TelemetryParameters();
                            parameters.Add(StringResources.LookupString(199554), operation.Operation?.Method.Name);
                            parameters.Add(StringResources.LookupString(199580), e.GetType().FullName);
                            parameters.Add(StringResources.LookupString(199598), e.Message);
                            parameters.Add(StringResources.LookupString(199613), this._isNested);
                            SSTelemetry.SystemEvent.Generic(StringResources.LookupString(199506), null, null, null, parameters, false);

                            this.presenter.GetGeneralLogger().LogException(e, null, null);
                            preOperationException = e;
                        }
                    }
                }
                finally {
                    // Always runs. Cancel is hidden, the after-cancel hook's own failures are
                    // logged rather than thrown, and the event is set so the waiting caller in
                    // OnTaskCompleted is released.
                    this.RunningStateChanged?.Invoke(false);

                    if (cancellationToken.IsCancellationRequested)
                    {
                        this.presenter.GetGeneralLogger().LogOperation(StringResources.LookupString(199617), null, null);
                        try
                        {
                            operation.AfterPreOperationCancelled?.Invoke();
                        }
                        catch (Exception afterCancelException)
                        {
                            this.presenter.GetGeneralLogger().LogException(afterCancelException, null, null);
                        }
                    }
                    else
                    {
                        this.presenter.GetGeneralLogger().LogOperation(StringResources.LookupString(199650), null, null);
                    }

                    eventWaitHandle!.Set();
                }
            }

            // Runs on the operation's own thread and waits there for the pre-operation task
            // through OnTaskCompleted. The main operation follows on that thread only if the
            // pre-operation was not cancelled and did not fail; otherwise its exception is handed
            // back as the run's failure.
            void RunPreOperation(out Exception? exception)
            {
                if (taskCallback == null)
                    taskCallback = OnTaskCompleted;

                this.RunOnThread(ExecutePreOperation, taskCallback, true);
                exception = preOperationException;

                if (!cancellationToken.IsCancellationRequested && preOperationException == null)
                    ExecuteOperation();
            }

            void ExecuteOperation()
            {
                this.presenter.GetGeneralLogger().LogOperation(StringResources.LookupString(198857), null, null);
                // Hides cancel while the main operation runs; exceptions from Operation propagate
                // to RunEntry's catch.
                this.RunningStateChanged?.Invoke(false);

                try {
                    operation.Operation?.Invoke();
                }
                finally {
                    if (hadNestedOperations)
                        this.RunningStateChanged?.Invoke(true);
                }

                this.presenter.GetGeneralLogger().LogOperation(StringResources.LookupString(198889), null, null);
            }

            // Same flow as ExecuteOperation with different log entries; used when there is no
            // pre-operation.
            void InvokeOperation(out Exception? exception)
            {
                exception = null;

                this.presenter.GetGeneralLogger().LogOperation(StringResources.LookupString(199435), null, null);
                this.RunningStateChanged?.Invoke(false);

                try {
                    operation.Operation?.Invoke();
                }
                finally {
                    if (hadNestedOperations)
                        this.RunningStateChanged?.Invoke(true);
                }

                this.presenter.GetGeneralLogger().LogOperation(StringResources.LookupString(199467), null, null);
            }

            // Receives the task only when the entry runs on a new task; an inline nested run never
            // calls it, so result stays true.
            void EvaluateTask(Task task)
            {
                result = this.processMessages(task);
            }

            OperationDelegate work;
            if (operation.CancellablePreOperation != null)
                work = new OperationDelegate(RunPreOperation);
            else
                work = new OperationDelegate(InvokeOperation);

            result = true;
            // A captured failure is rethrown on the calling thread after the run.
            Exception? runException = this.RunEntry(workContext, work, EvaluateTask, cancellationToken);

            if (runException != null)
                ExceptionHelper.RethrowException(runException);

            return result;
        }

        /// <summary>
        /// The exception variable is filled inside the work; it is read after RunOnThread returns.
        /// On the task path that read only sees the final value because the callback blocked until
        /// the outermost run signalled completion. Only the outermost entry raises
        /// NextOperationReady, and its completion flags are set after the events.
        /// </summary>
        private Exception? RunEntry(OperationEntry entry, OperationDelegate work, Action<Task> taskCallback, CancellationToken cancellationToken)
        {
            Exception? exception = null;

            this.RunOnThread(() =>
            {
                try
                {
                    Runtime.SetupCurrentThreadCulture();
                    work(out exception);
                }
                catch (Exception e)
                {
                    exception = e;
                }

                bool succeeded = exception == null;
                this.OperationCompleted?.Invoke(succeeded);

                if (!this._isNested)
                    this.NextOperationReady?.Invoke(succeeded);

                entry.Succeeded = succeeded;
                entry.IsCompleted = true;
            }, taskCallback, false);

            return exception;
        }
        
        private void RunOnThread(Action method, Action<Task> uiCallback, bool forceTask = false)
        {
            // A nested operation already runs on a worker thread, so it runs inline;
            // pre-operations force a task so their caller can wait on the event.
            if (this._isNested && !forceTask)
            {
                method();
                return;
            }

            RunInTask(this.presenter, method, uiCallback);
        }

        /// <summary>
        /// The task first registers itself with the current command. With an active eSpace, the
        /// eSpace runs it with the same model permissions and receives the callback; otherwise the
        /// task runner starts it and the callback gets the task at once.
        /// </summary>
        private static void RunInTask(ITopLevelPresenter presenter, Action method, Action<Task> uiCallback)
        {
            Action work = () =>
            {
                Command.AllowTaskToExecuteInCurrentCommand(presenter);
                method();
            };

            ESpace? eSpace = (presenter as IBaseAggregatorPresenter)?.ActiveESpace;
            if (eSpace != null)
            {
                eSpace.ExecuteInTaskWithSameModelPermissions(work, uiCallback);
                return;
            }

            Task task = TaskRunnerProvider.Instance.Run(work, default(CancellationToken));
            uiCallback(task);
        }

        /// <summary>
        /// Written by the worker thread when the run ends and read under the runner's lock.
        /// </summary>
        internal class OperationEntry
        {
            public bool IsCompleted;
            public bool Succeeded;
            public VerySlowOperation? Operation;
            public AutoResetEvent? CompletionEvent;
        }

        /// <summary>
        /// The out parameter lets RunPreOperation report a pre-operation failure without throwing.
        /// </summary>
        internal delegate void OperationDelegate(out Exception? exception);
    }
}
