/*
 * Wraps another debugger adapter so that most debugger commands run one at a time, in the order
 * they were issued, on a dedicated background thread instead of on the caller's thread. Each
 * queued command is captured as a closure and added to a queue whose own monitor guards it. The
 * worker thread started in the constructor waits on that monitor, takes one command at a time and
 * runs it outside the lock through DebuggerManager.ExecuteSafely. Session start, evaluation,
 * client-side stack lookups, the session token and event subscriptions go straight to the wrapped
 * adapter. StopDebugSession clears the queue, sets the stopping flag and wakes the worker so its
 * loop ends.
 */
using System.Diagnostics;
using System.Threading;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.PluginAPI.Debugger;
using BreakpointId = BridaNia.RuntimeCommon.BreakpointId;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using IDebuggerAdapter = ServiceStudio.PluginAPI.Debugger.IDebuggerAdapter;

namespace ServiceStudio.Presenter.Debugger {
    public class AsynchronousDebuggerCommandsProvider : IDebuggerAdapter {
        private readonly IDebuggerAdapter baseDebuggerCommandsProvider;
        /// <summary>
        /// Holds pending commands in first-in, first-out order; the same object is the monitor
        /// shared by EnqueueCommand, ConsumeCommands and StopDebugSession.
        /// </summary>
        private readonly Queue<Action> commandQueue = new Queue<Action>();
        /// <summary>
        /// Set only inside the queue's lock in StopDebugSession and never reset, so once the worker
        /// loop has ended this instance runs no further queued commands.
        /// </summary>
        private bool stopping;

        public AsynchronousDebuggerCommandsProvider(IAggregatorPresenter aggregator, IDebuggerAdapter provider, bool inPTA, BridaNia.ObjectKeys.ObjectKey eSpaceKey, string entryESpaceName) {
               this.baseDebuggerCommandsProvider = provider;
               // The thread is marked as a background thread so it does not keep the process
               // alive, and its name joins the aggregator id, the PTA flag, the eSpace key and the
               // entry eSpace name.
               var debuggerWorkerThread = new Thread(() => this.ConsumeCommands(aggregator)) {
                   IsBackground = true,
                   Name = "AsyncDebugger."+aggregator.Id+ "."+ "PTA" + "." + inPTA.ToString() + "." + "ESpaceKey" + "." + eSpaceKey + "." + "Entry" + "." + entryESpaceName + "."
               };

               debuggerWorkerThread.Start();
           }

        /// <summary>
        /// Returns as soon as the command is queued; the command runs later on the worker thread,
        /// so anything it throws is handled there and never reaches the caller.
        /// </summary>
        private void EnqueueCommand(Action command) {
            var lockObject = this.commandQueue;
            if (lockObject != null) {
                try {
                    Monitor.Enter(lockObject);
                    this.commandQueue.Enqueue(command);
                    // If it adds the first item to the queue, that means the queue was empty and some thread could be waiting for commands.
                    if (CollectionsExtensions.IsSingle(this.commandQueue))
                        Monitor.PulseAll(this.commandQueue); // This means releasing all the threads waiting for this object.
                } finally {
                    Monitor.Exit(lockObject);
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread for the lifetime of the session; the thread culture is set
        /// before any command runs, and the whole loop runs inside Runtime.SafeExecute with the
        /// Debugger exception type.
        /// </summary>
        private void ConsumeCommands(IAggregatorPresenter aggregator) {
            Runtime.SetupCurrentThreadCulture();
            Runtime.SafeExecute(ExceptionType.Debugger, () => {
                while (!this.stopping) {
                    Action returnValue = null;
                    var lockObject = this.commandQueue;
                    if (lockObject != null) {
                        try {
                            Monitor.Enter(lockObject);
                            // The condition is checked again after every wake-up, because PulseAll
                            // may come from StopDebugSession rather than from a new command;
                            // checking stopping lets the worker leave while the queue is still
                            // empty.
                            while (!this.stopping && CollectionsExtensions.IsEmpty(this.commandQueue))
                                Monitor.Wait(this.commandQueue); // Wait until an item is added to the queue
                            // After a stop the queue has been cleared, so this guard leaves
                            // returnValue null and the outer loop then ends on the stopping flag.
                            if (!CollectionsExtensions.IsEmpty(this.commandQueue))
                                returnValue = this.commandQueue.Dequeue().AndCheckNotNull();
                        } finally {
                            Monitor.Exit(lockObject);
                        }
                    }
                    // The command runs after the lock is released, so other threads can keep
                    // queueing commands while the wrapped adapter is busy.
                    if (returnValue != null) {
                        var command = returnValue;
                        DebuggerManager.ExecuteSafely(aggregator, command);
                    }
                }
            }, aggregator.GetPresenterContext());
        }

        string IDebuggerAdapter.DebugSessionToken {
            get { return this.baseDebuggerCommandsProvider.DebugSessionToken; }
        }

        // Browser and the methods that use it are used in the Service Studio Plugin UI.
        // In order to not use mutexes there, we return null and the methods are just ignored, that's why it's private.
        [CanBeNull]
        IBrowser IDebuggerAdapter.Browser {
            get { return null; }
        }

        /// <summary>
        /// Handlers are attached directly to the wrapped adapter's event and do not pass through
        /// the queue.
        /// </summary>
        public event Action<DebuggerEvent> DebuggerEventReceived {
            add { this.baseDebuggerCommandsProvider.DebuggerEventReceived += value;  } 
            remove { this.baseDebuggerCommandsProvider.DebuggerEventReceived -= value; }
        }

        public event Action<DebugSessionReadyEvent> DebugSessionReadyEventReceived {
            add { this.baseDebuggerCommandsProvider.DebugSessionReadyEventReceived += value; }
            remove { this.baseDebuggerCommandsProvider.DebugSessionReadyEventReceived -= value; }
        }

        System.Threading.Tasks.Task IDebuggerAdapter.StartDebugSession(DebugSessionParameters debugSessionParameters) {
            // It doesn't call the EnqueueCommand method, because it never will be enqueued since
            // it will always wait for the connection to be made and will never get to the Queue.
            return this.baseDebuggerCommandsProvider.StartDebugSession(debugSessionParameters);
        }

        /// <summary>
        /// Runs on the caller's thread while holding the queue lock, so the worker cannot take a
        /// command between the wrapped stop call and the clear; all pending commands are dropped.
        /// </summary>
        void IDebuggerAdapter.StopDebugSession(bool willReconnect) {
            var commandQueue = this.commandQueue;
            if (commandQueue != null) {
                try {
                    Monitor.Enter(commandQueue);
                    this.baseDebuggerCommandsProvider.StopDebugSession(willReconnect);
                    this.commandQueue.Clear();
                    // Since the debug session is stopped, the worker thread can stop.
                    this.stopping = true;
                    Monitor.PulseAll(this.commandQueue); // Releasing all the threads waiting for this object.
                } finally {
                    Monitor.Exit(commandQueue);
                }
            }
        }

        /// <summary>
        /// Like the other queued wrappers, this captures its arguments in a closure, and the
        /// wrapped call runs later in queue order; for example, AddBreakpoint followed by
        /// ContinueThread reaches the wrapped adapter in that same order.
        /// </summary>
        void IDebuggerAdapter.AddBreakpoint(BreakpointId breakpoint) {
            this.EnqueueCommand(() => this.baseDebuggerCommandsProvider.AddBreakpoint(breakpoint));
        }

        void IDebuggerAdapter.AddBreakpoints(IEnumerable<BreakpointId> breakpoints) {
            this.EnqueueCommand(() => this.baseDebuggerCommandsProvider.AddBreakpoints(breakpoints));
        }

        void IDebuggerAdapter.ClearBreakpoints() {
            // Queues the private helper below, which forwards to the wrapped adapter.
            this.EnqueueCommand(this.ClearBreakpoints);
        }

        void IDebuggerAdapter.ContinueThread(string threadId) {
            this.EnqueueCommand(() => this.baseDebuggerCommandsProvider.ContinueThread(threadId));
        }

        void IDebuggerAdapter.ContinueThreadToBreakpoint(string threadId, BreakpointId breakpoint) {
            this.EnqueueCommand(() => this.baseDebuggerCommandsProvider.ContinueThreadToBreakpoint(threadId, breakpoint));
        }

        void IDebuggerAdapter.RemoveBreakpoint(BreakpointId breakpoint) {
            this.EnqueueCommand(() => this.baseDebuggerCommandsProvider.RemoveBreakpoint(breakpoint));
        }

        void IDebuggerAdapter.EnableBreakOnAllErrors(bool breakOnAllErrors) {
            this.EnqueueCommand(() => this.baseDebuggerCommandsProvider.EnableBreakOnAllErrors(breakOnAllErrors));
        }

        void IDebuggerAdapter.StepInto(string threadId) {
            this.EnqueueCommand(() => this.baseDebuggerCommandsProvider.StepInto(threadId));
        }

        void IDebuggerAdapter.StepOut(string threadId) {
            this.EnqueueCommand(() => this.baseDebuggerCommandsProvider.StepOut(threadId));
        }

        void IDebuggerAdapter.StepOver(string threadId) {
            this.EnqueueCommand(() => this.baseDebuggerCommandsProvider.StepOver(threadId));
        }

        void IDebuggerAdapter.StopThread(string threadId) {
            this.EnqueueCommand(() => this.baseDebuggerCommandsProvider.StopThread(threadId));
        }

        void IDebuggerAdapter.SuspendAllThreads() {
            this.EnqueueCommand(this.SuspendAllThreads);
        }

        void IDebuggerAdapter.Evaluate(string threadId, int stackLevel, int detailLevel,
            IEnumerable<IVariableContainer> vars, BridaNia.ObjectKeys.ObjectKey functionObjectKey) {
            // Not queued: this calls the wrapped adapter at once on the caller's thread, so it can
            // run while earlier queued commands are still pending.
            baseDebuggerCommandsProvider.Evaluate(threadId, stackLevel, detailLevel, vars, functionObjectKey);
        }

        IEnumerable<StackElement> IDebuggerAdapter.GetClientSideStack(int callContextId, out string threadName) {
            // Also synchronous; both the stack and threadName come straight from the wrapped
            // adapter.
            return this.baseDebuggerCommandsProvider.GetClientSideStack(callContextId, out threadName);
        }

        private void ClearBreakpoints() {
            this.baseDebuggerCommandsProvider.ClearBreakpoints();
        }

        private void SuspendAllThreads() {
            this.baseDebuggerCommandsProvider.SuspendAllThreads();
        }
    }
}
