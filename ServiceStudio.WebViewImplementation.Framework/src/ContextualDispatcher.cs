/*
 * Runs work items on a dedicated long-running task per dispatcher, organised as a stack of frames
 * where each frame owns a blocking queue of FrameAction entries. Callers on any thread queue work
 * with Post, which chooses a frame by id; the loop task always serves the top frame. Pushing a
 * frame from inside a running action starts a nested loop on the same task, which blocks that
 * action until the frame is stopped and popped. Spawn can hand the current loop task to a new
 * dispatcher and move the parent onto a fresh task. Static events report creation, disposal,
 * spawning and frame push and pop.
 */
#region

using BridaNia.RuntimeCommon;
using ServiceStudio.WebViewImplementation.Framework;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace ServiceStudio.WebViewImplementation.Framework
{
    public sealed class ContextualDispatcher : IContextualDispatcher {
        /// <summary>
        /// Holds Task.CurrentId of the task running this dispatcher's loop; CheckAccess compares
        /// against it. It stays 0 until StartLoop returns, and Spawn reassigns it.
        /// </summary>
        internal int TaskId { get; private set; }
        public static event Action<Exception> UnhandledException;
        public static event Action<ContextualDispatcher> ContextualDispatcherCreated;
        public static event Action<ContextualDispatcher> ContextualDispatcherDisposed;
        public static event Action<ContextualDispatcher, ContextualDispatcher> ContextualDispatcherSpawned;
        public static event Action<ContextualDispatcher> ContextualDispatcherFramePush;
        public static event Action<ContextualDispatcher> ContextualDispatcherFramePop;
        /// <summary>
        /// Set on each loop task by Run and replaced by Spawn. RunEventLoop is static and reads
        /// this on every iteration, so whatever dispatcher it names is the one the current loop
        /// serves.
        /// </summary>
        [ThreadStatic]
        private static ContextualDispatcher currentDispatcher;
        /// <summary>
        /// The bottom entry is the root frame pushed by the constructor, and the top entry is the
        /// frame being served. Every access goes through lock(frames) because Post runs on other
        /// threads.
        /// </summary>
        private readonly Stack<Frame> frames = new Stack<Frame>();

        /// <summary>
        /// Creates a dispatcher with its own loop task. TaskId is 0 until StartLoop returns the new
        /// task's id.
        /// </summary>
        public ContextualDispatcher(string prefixId)
            : this(prefixId, 0)
        {
            TaskId = StartLoop(this);
        }

        /// <summary>
        /// Also used by Spawn to bind a dispatcher to an already running task instead of starting a
        /// new one.
        /// </summary>
        private ContextualDispatcher(string prefixId, int taskId)
        {
            TaskId = taskId;
            // The counter is static and shared by all instances, so the prefix "ui" gives "ui_1"
            // for the first dispatcher created in the process and "ui_2" for the next, whatever
            // their prefixes.
            Id = prefixId + "_" + Interlocked.Increment(ref counter);
            frames.Push(new Frame(this, Guid.Empty));

            ContextualDispatcherCreated?.Invoke(this);
        }

        public string Id { get; }
        /// <summary>
        /// Stack enumeration goes from top to bottom, so LastOrDefault returns the bottom (root)
        /// frame. Handlers therefore attach only to the root frame, and actions run in frames
        /// pushed later do not raise them.
        /// </summary>
        public event Action OperationStarted
        {
            add
            {
                lock (frames)
                {
                    var frame = frames.LastOrDefault();
                    if (frame != null)
                    {
                        frame.OperationStarted += value;
                    }
                }
            }
            remove
            {
                lock (frames)
                {
                    var frame = frames.LastOrDefault();
                    if (frame != null)
                    {
                        frame.OperationStarted -= value;
                    }
                }
            }
        }
        /// <summary>
        /// Like OperationStarted, this attaches to the root frame at the bottom of the stack, not
        /// to the current one.
        /// </summary>
        public event Action OperationCompleted
        {
            add
            {
                lock (frames)
                {
                    var frame = frames.LastOrDefault();
                    if (frame != null)
                    {
                        frame.OperationCompleted += value;
                    }
                }
            }
            remove
            {
                lock (frames)
                {
                    var frame = frames.LastOrDefault();
                    if (frame != null)
                    {
                        frame.OperationCompleted -= value;
                    }
                }
            }
        }
        /// <summary>
        /// Raised on the loop task each time a nested loop starts, that is whenever more than one
        /// frame is on the stack.
        /// </summary>
        public event Action FramePushed;

        /// <summary>
        /// The frame only takes effect when its Push is called. A pausing frame gets owner
        /// Guid.Empty. A non-pausing frame is owned by the current frame, so posts aimed at the
        /// current frame id can also land in it, and pushing it drains the frame below.
        /// </summary>
        public IContextualDispatcherFrame CreateFrame(bool pausesPreviousFrameExecution)
        {
            return new Frame(this, pausesPreviousFrameExecution ? Guid.Empty : CurrentFrameId);
        }

        /// <summary>
        /// Returns Guid.Empty when the stack is empty, for example after the root frame has been
        /// popped.
        /// </summary>
        public Guid CurrentFrameId => GetCurrentFrame()?.Id ?? Guid.Empty;

        public bool CheckAccess()
        {
            return TaskId == Task.CurrentId;
        }

        /// <summary>
        /// On the loop task this call does not return until the pushed frame stops and is popped,
        /// so the action that pushed it is suspended meanwhile.
        /// </summary>
        private void PushFrame(Frame frame)
        {
            if (CheckAccess())
            {
                // Evaluated before the push, so it compares the new frame's owner with the frame
                // that will end up just below it.
                bool flushOnlyFlushableActions = frame.OwnerFrameId == CurrentFrameId;
                lock (frames)
                {
                    frames.Push(frame);
                }
                // When the new frame is owned by the frame below, every queued action of that
                // frame runs now; otherwise only its flushable ones do.
                FlushPendingOperations(flushOnlyFlushableActions);
                ContextualDispatcherFramePush?.Invoke(this);

                // Runs the nested loop on this same task; when it returns, the new frame has been
                // popped and disposed.
                RunEventLoop();
            }
            else
            {
                // Called from another thread: the push is marshalled onto the loop task through
                // the current frame. If no frame exists, it is silently dropped.
                var currentFrame = GetCurrentFrame();
                if (currentFrame == null) return;

                // Pauses hang probing for the dispatcher whose loop is the calling task, if one is
                // registered, while it blocks on Wait.
                WatchDog.SkipHangDetection(Task.CurrentId, () =>
                {
                    Post(() => PushFrame(frame), currentFrame.Id).Wait();
                });
            }
        }

        /// <summary>
        /// Returns the id of the new task, which becomes the dispatcher's TaskId.
        /// </summary>
        private static int StartLoop(ContextualDispatcher dispatcher)
        {
            return Task.Factory.StartNew(() => Run(dispatcher), TaskCreationOptions.LongRunning).Id;
        }

        private static void Run(ContextualDispatcher dispatcher)
        {
            currentDispatcher = dispatcher;
            RunEventLoop();
        }

        /// <summary>
        /// Serves the top frame until it stops, then pops and disposes it. Nested calls from
        /// PushFrame return to the outer loop, which then serves the frame below.
        /// </summary>
        private static void RunEventLoop()
        {
            try
            {
                if (currentDispatcher.frames.Count > 1)
                {
                    currentDispatcher.FramePushed?.Invoke();
                }

                for (;;)
                {
                    var frame = currentDispatcher.GetCurrentFrame();
                    if (frame == null) return;

                    // IsStopped becomes true only once adding has completed and the queue is
                    // empty, or once the frame is disposed, so actions queued before Stop still
                    // run first.
                    if (frame.IsStopped)
                    {
                        break;
                    }

                    // With an infinite timeout this blocks until an item arrives, and returns
                    // false once adding is completed and the queue is empty.
                    if (frame.TryTakeOperation(out var frameAction, Timeout.Infinite))
                    {
                        Execute(frame, frameAction);
                    }
                }

                // Popping the root frame leaves the stack empty and lets Run return, which ends
                // the loop task.
                lock (currentDispatcher.frames)
                {
                    if (currentDispatcher.frames.Any())
                    {
                        currentDispatcher.frames.Pop().Dispose();
                        ContextualDispatcherFramePop?.Invoke(currentDispatcher);
                    }
                }
            }
            catch (Exception e)
            {
                UnhandledException!(e);
            }
        }

        /// <summary>
        /// Runs one action under the frame's started and completed events. An action already marked
        /// completed is skipped, yet the finally block still raises OperationCompleted without a
        /// matching OperationStarted.
        /// </summary>
        private static void Execute(Frame frame, FrameAction frameAction)
        {
            try
            {
                if (frameAction.IsCompleted) return;

                frame.TriggerOperationStarted();

                // Marked before it runs, so a flushed action that stays in the queue, or one that
                // throws, is never run a second time.
                frameAction.IsCompleted = true;
                frameAction.Action();
            }
            catch (Exception exception)
            {
                UnhandledException!(exception);
            }
            finally
            {
                frame.TriggerOperationCompleted();
            }
        }

        public Task Post(Action action, Guid frameId, bool isFlushable = false)
        {
            return Post<object>(() =>
            {
                action();
                return null;
            }, frameId, isFlushable);
        }

        /// <summary>
        /// Searches the stack from the top. It first tries frames whose Id or owner equals frameId,
        /// then any frame that accepts work. The returned task completes when the action runs on
        /// the loop.
        /// </summary>
        public Task<T> Post<T>(Func<T> action, Guid frameId, bool isFlushable = false)
        {
            var taskCompletionSource = new TaskCompletionSource<T>();

            lock (frames)
            {
                var frame = frames.FirstOrDefault(f => IsFrameRelevantForGivenId(f, frameId) && TryQueueAction(f))
                            ?? frames.FirstOrDefault(TryQueueAction);

                // No frame accepts work once all are stopped, for example after Dispose. The task
                // then completes with default and the action never runs.
                if (frame == null)
                {
                    taskCompletionSource.SetResult(default!);
                    return taskCompletionSource.Task;
                }
            }

            return taskCompletionSource.Task;

            bool TryQueueAction(Frame frame)
            {
                return frame.TryQueueOperation(() =>
                {
                    try
                    {
                        taskCompletionSource.SetResult(action());
                    }
                    catch (Exception e)
                    {
                        taskCompletionSource.SetException(e);
                        // The exception is stored on the returned task and rethrown, so Execute
                        // also reports it through UnhandledException.
                        throw;
                    }
                }, isFlushable);
            }
        }

        /// <summary>
        /// With frameId Guid.Empty this matches the root frame and every pausing frame, because
        /// their owner is Guid.Empty.
        /// </summary>
        private static bool IsFrameRelevantForGivenId(Frame frame, Guid frameId)
        {
            return frame.Id == frameId || frame.OwnerFrameId == frameId;
        }

        public int FrameCount => frames.Count;

        /// <summary>
        /// Completes adding on every frame; each loop drains what is already queued, then exits and
        /// pops. The event fires before those loops finish.
        /// </summary>
        public void Dispose()
        {
            lock (frames)
            {
                foreach (var item in frames.ToArray())
                {
                    item.Stop();
                }
            }

            ContextualDispatcherDisposed?.Invoke(this);
        }

        /// <summary>
        /// Off any loop task, this creates an independent dispatcher with its own task. On a loop
        /// task, the new dispatcher takes over the running task and the parent moves to a fresh
        /// one.
        /// </summary>
        public static IContextualDispatcher Spawn(string id)
        {
            if (currentDispatcher == null)
            {
                var dispatcher = new ContextualDispatcher(id);
                ContextualDispatcherSpawned?.Invoke(null!, dispatcher);
                return dispatcher;
            }
            else
            {
                var currentParentDispatcher = currentDispatcher;
                // After this, the loop running on this task reads the new dispatcher through
                // currentDispatcher, so its frames are served here from now on.
                currentDispatcher = new ContextualDispatcher(id, currentParentDispatcher.TaskId);
                // The parent's frames, still queued, are now served by the new task, and
                // CheckAccess on the parent now matches that task.
                currentParentDispatcher.TaskId = StartLoop(currentParentDispatcher);
                ContextualDispatcherSpawned?.Invoke(currentParentDispatcher, currentDispatcher);
                return currentDispatcher;
            }
        }

        /// <summary>
        /// Runs pending work of the frame just below the top, right after a push. When the argument
        /// is true the queue is drained without blocking; otherwise the flushable actions are
        /// copied and run but left queued, and Execute later skips them because they are marked
        /// completed.
        /// </summary>
        private void FlushPendingOperations(bool forceFlushPendingOperations)
        {
            // Stack enumeration is top-first, so the second element is the frame that was current
            // before the push.
            var parentFrame = this.frames.Second();
            var queuedActions = new List<FrameAction>();
            if (forceFlushPendingOperations)
            {
                while (parentFrame.TryTakeOperation(out var queuedAction))
                {
                    queuedActions.Add(queuedAction);
                }
            }
            else
            {
                queuedActions.AddRange(parentFrame.GetFlushableActions());
            }

            foreach (var queuedAction in queuedActions)
            {
                Execute(parentFrame, queuedAction);
            }
        }

        /// <summary>
        /// Returns null only when the stack is empty.
        /// </summary>
        private Frame GetCurrentFrame()
        {
            lock (frames)
            {
                return frames.Any() ? frames.Peek() : null;
            }
        }

        private static long counter;
        /// <summary>
        /// A Guid-identified frame that holds a blocking queue of actions. OwnerFrameId links a
        /// non-pausing frame to the frame that was current when it was created.
        /// </summary>
        private sealed class Frame : IContextualDispatcherFrame
        {
            private readonly ContextualDispatcher dispatcher;
            private bool isDisposed;
            private readonly BlockingCollection<FrameAction> queue = new();
            public Frame(ContextualDispatcher dispatcher, Guid ownerFrameId)
            {
                this.dispatcher = dispatcher;
                OwnerFrameId = ownerFrameId;
                Id = Guid.NewGuid();
            }
            public Guid Id { get; }
            public Guid OwnerFrameId { get; }
            public event Action OperationStarted;
            public event Action OperationCompleted;

            public void TriggerOperationStarted()
            {
                OperationStarted?.Invoke();
            }

            public void TriggerOperationCompleted()
            {
                OperationCompleted?.Invoke();
            }

            /// <summary>
            /// True after Dispose, or once CompleteAdding has been called and the queue is empty.
            /// </summary>
            public bool IsStopped => isDisposed || queue.IsCompleted;

            private bool IsAddingCompletedOrStopped => IsStopped || queue.IsAddingCompleted;

            public void Push()
            {
                dispatcher.PushFrame(this);
            }

            public bool TryQueueOperation(Action action, bool isFlushable)
            {
                // Shares the lock with Stop, so an Add can never follow CompleteAdding;
                // BlockingCollection.Add would throw in that case.
                lock (this)
                {
                    if (!IsAddingCompletedOrStopped)
                    {
                        queue.Add(new FrameAction { Action = action, IsFlushable = isFlushable, IsCompleted = false });
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            public IEnumerable<FrameAction> GetFlushableActions()
            {
                // Enumerating a BlockingCollection returns a snapshot without removing items.
                return queue.Where(e => e.IsFlushable).ToArray();
            }

            public bool TryTakeOperation(out FrameAction action) => queue.TryTake(out action);

            public bool TryTakeOperation(out FrameAction action, int millisecondsTimeout) =>
                queue.TryTake(out action, millisecondsTimeout);

            public void Stop()
            {
                lock (this)
                {
                    if (!IsAddingCompletedOrStopped)
                    {
                        queue.CompleteAdding();
                    }
                }
            }

            /// <summary>
            /// Disposes the queue once; IsStopped then reports true even when items were left in
            /// it.
            /// </summary>
            public void Dispose()
            {
                lock (this)
                {
                    if (!isDisposed)
                    {
                        queue.Dispose();
                        isDisposed = true;
                    }
                }
            }
        }
    }

    internal static class ContextualDispatcherExtensions
    {
        /// <summary>
        /// When on the dispatcher's task with a synchronous request, the action runs inline.
        /// Otherwise it is posted to the current frame; a synchronous request from another thread
        /// then blocks until it has run. A synchronous request from the loop task itself never
        /// reaches the posting branch.
        /// </summary>
        [DebuggerNonUserCode]
        internal static void ExecuteInContext(this IContextualDispatcher contextualDispatcher, Action action,
            bool executeSynchronously)
        {
            if (contextualDispatcher.CheckAccess() && executeSynchronously)
            {
                action();
                return;
            }

            var task = contextualDispatcher.Post(action, contextualDispatcher.CurrentFrameId);

            if (executeSynchronously)
                task.Wait();
        }
    }
}
