using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BridaNia.Model.Concurrency
{
    /// <summary>
    /// Reader-writer lock whose permissions are tracked per asynchronous flow, so they can be
    /// transferred to other threads and tasks.
    /// A flow that already holds a lock may recursively acquire the read lock even while a writer is waiting;
    /// other readers wait while writers are waiting.
    /// </summary>
    public class TransferableReaderWriterLock : ITransferableReaderWriterLock
    {
        /// <summary>
        /// Each flow that acquires a lock has its own ThreadState.
        /// Thread storage is not used because the thread could be managed by a thread pool,
        /// that changes the thread while executing a task.
        /// </summary>
        protected readonly AsyncLocal<ThreadState> threadState;

        /// <summary>
        /// Totals over all thread states.
        /// The thread state that acquires or releases the read/write lock updates the totals.
        /// </summary>
        int totalReadCount;
        int totalUpgradeableReadCount;
        int totalWriteCount;

        /// <summary>
        /// Writers that are waiting should prevent other readers from starting.
        /// </summary>
        int waitingWriters;

        /// <summary>
        /// Ids of the threads that first acquired each lock; only kept for debugging.
        /// </summary>
        int? threadHoldingReadLock, threadHoldingUpgradeableReadLock, threadHoldingWriteLock;


        /// <summary>
        /// Keeps the debug list of thread ids in step with which thread currently sees each state;
        /// runs whenever the flow value changes on a thread.
        /// </summary>
        void ValueChanged(AsyncLocalValueChangedArgs<ThreadState> info)
        {
            lock (this)
            {
                var currentThreadId = Thread.CurrentThread.ManagedThreadId;
                if (info.PreviousValue != null)
                    info.PreviousValue.Threads.Remove(currentThreadId);

                if (info.CurrentValue != null)
                    info.CurrentValue.Threads.Add(currentThreadId);
            }
        }

        public TransferableReaderWriterLock(bool enabled = true)
        {
            Enabled = enabled;
            // Registered so snapshots can capture and restore this lock's state; Dispose
            // unregisters it.
            Instances.Add(this);
            threadState = new AsyncLocal<ThreadState>(ValueChanged);
        }

        /// <summary>
        /// Optional function to be executed before waiting.
        /// It can be used to print some log statement.
        /// </summary>
        public static Action ActiveWait;

        /// <summary>
        /// Must be called while holding the monitor on this lock. With ActiveWait set, wakes every
        /// 10 ms to run it again, so a waiting thread keeps logging.
        /// </summary>
        void Wait()
        {
            if (ActiveWait != null)
            {
                ActiveWait();
                const int WaitTimeoutForActiveWait = 10; // miliseconds
                Monitor.Wait(this, WaitTimeoutForActiveWait);
            }
            else
                Monitor.Wait(this);
        }


        static ConcurrentSet<TransferableReaderWriterLock> Instances = new ConcurrentSet<TransferableReaderWriterLock>();

        /// <summary>
        /// Per-flow recursion counts. An instance is shared by a flow and the flows copied from it,
        /// so a change made in one is seen in the others.
        /// </summary>
        protected class ThreadState
        {
            public int ReadCount, UpgradeableReadCount, WriteCount;
            public bool IsEmpty => ReadCount == 0 && UpgradeableReadCount == 0 && WriteCount == 0;
            public override string ToString() => $"R={ReadCount} UR={UpgradeableReadCount} W={WriteCount} T={String.Join(",", Threads)}";
            /// <summary>
            /// Ids of the threads currently using this state; only for debugging.
            /// </summary>
            public List<int> Threads = new List<int>();
        }

        /// <summary>
        /// Stores the state of all locks for the current flow.
        /// The snapshot can be restored in the original thread or in other threads.
        /// While the restored function runs, the current flow holds the stored permissions;
        /// afterwards its previous permissions are restored.
        /// </summary>
        public class Snapshot
        {
            /// <summary>
            /// State of each lock at the time the snapshot was taken.
            /// </summary>
            readonly Dictionary<TransferableReaderWriterLock, ThreadState> storedStates;

            internal Snapshot()
            {
                storedStates = GetCurrentStates();
            }

            /// <summary>
            /// Takes each lock's monitor so a state is not read while that lock changes it; a null
            /// value means the flow holds nothing on that lock.
            /// </summary>
            static Dictionary<TransferableReaderWriterLock, ThreadState> GetCurrentStates()
            {
                var states = new Dictionary<TransferableReaderWriterLock, ThreadState>();
                foreach (TransferableReaderWriterLock threadLock in Instances.Values)
                    lock (threadLock)
                        states.Add(threadLock, threadLock.threadState.Value);
                return states;
            }

            /// <summary>
            /// Sets the current state of each lock; empty states are cleared.
            /// </summary>
            static void SetStates(Dictionary<TransferableReaderWriterLock, ThreadState> states)
            {
                foreach (TransferableReaderWriterLock threadLock in Instances.Values)
                    lock (threadLock)
                    {
                        states.TryGetValue(threadLock, out var state);
                        // Locks created after the snapshot have no entry and are cleared; empty
                        // states become null, so lock code never sees an empty state object.
                        threadLock.threadState.Value = state == null || state.IsEmpty ? null : state;
                    }
            }

            public void ExecuteWithStoredPermissions(Action action)
            {
                //Wrap in a function that returns a constant
                ExecuteWithStoredPermissions(() => { action.Invoke(); return 0; });
            }

            /// <summary>
            /// Executes the function with the permissions stored in this snapshot,
            /// then restores the permissions the current flow held before.
            /// </summary>
            public T ExecuteWithStoredPermissions<T>(Func<T> func)
            {
                // Captured first so the finally block can put back the caller's own permissions
                // even if the function throws.
                var currentStates = GetCurrentStates();
                try
                {
                    SetStates(storedStates);
                    return func();
                }
                finally
                {
                    SetStates(currentStates);
                }
            }

        }

        /// <summary>
        /// Captures the state of all locks for the current flow.
        /// </summary>
        /// <returns>Returns a snapshot of all the locks that belong to this thread</returns>
        public static Snapshot GetSnapshot() => new Snapshot();

        public void Dispose()
        {
            Instances.Remove(this);
        }

        /// <summary>
        /// Must be called inside lock (this). A state is created lazily and removed again when all
        /// its counts return to zero.
        /// </summary>
        ThreadState GetOrCreateState()
        {
            if (threadState.Value == null)
                threadState.Value = new ThreadState();
            return threadState.Value;
        }

        void RemoveStateIfEmpty()
        {
            if (threadState.Value.IsEmpty)
                threadState.Value = null;
        }

        public virtual void EnterReadLock() => InnerEnterReadLock(true);

        public virtual bool TryEnterReadLock() => InnerEnterReadLock(false);

        bool InnerEnterReadLock(bool canWait)
        {
            if (!Enabled) return true;
            lock (this)
            {
                var state = GetOrCreateState();

                // A flow that already holds any mode may re-enter read at once, even past a
                // waiting writer; otherwise it waits until no writer holds or waits, so writers
                // are not starved.
                while (!(state.ReadCount > 0 || state.UpgradeableReadCount > 0 || state.WriteCount > 0 || (totalWriteCount == 0 && waitingWriters == 0)))
                {
                    // The try path returns false here and leaves the lock untouched, apart from
                    // possibly creating an empty state.
                    if (!canWait) return false;
                    Wait();
                }

                if (totalReadCount == 0)
                    threadHoldingReadLock = Thread.CurrentThread.ManagedThreadId;

                state.ReadCount++;
                totalReadCount++;

                return true;
            }
        }

        public virtual void ExitReadLock()
        {
            if (!Enabled) return;
            lock (this)
            {
                var state = threadState.Value;
                // Checks the current flow's own count, not the total, so one flow cannot release
                // another flow's read lock.
                if (state == null || state.ReadCount <= 0) throw new SynchronizationLockException("The current thread has not entered the lock in read mode");

                state.ReadCount--;
                totalReadCount--;

                if (totalReadCount == 0)
                    threadHoldingReadLock = null;

                RemoveStateIfEmpty();

                // Waiters of every mode check different conditions, so all are woken and each
                // re-checks its own.
                Monitor.PulseAll(this);
            }
        }

        public virtual void EnterUpgradeableReadLock() => InnerEnterUpgradeableReadLock(true);

        public virtual bool TryEnterUpgradeableReadLock() => InnerEnterUpgradeableReadLock(false);

        bool InnerEnterUpgradeableReadLock(bool canWait)
        {
            if (!Enabled) return true;
            lock (this)
            {
                var state = GetOrCreateState();

                // Read to upgradeable is refused: two readers doing so could each wait forever for
                // the other to leave.
                if (state.ReadCount > 0 && state.UpgradeableReadCount == 0 && state.WriteCount == 0)
                {
                    if (canWait) throw new LockRecursionException("The current thread has entered read mode and doesn't already own " +
                                "a write lock or an upgradeable read lock");
                    else return false;
                }

                // Only one upgradeable holder exists at a time; a reader may take it only if no
                // other flow holds it, and a new flow also waits behind writers.
                while (!(state.UpgradeableReadCount > 0 || state.WriteCount > 0 ||
                    (state.ReadCount > 0 && totalUpgradeableReadCount == 0) || 
                    (totalWriteCount == 0 && waitingWriters == 0 && totalUpgradeableReadCount == 0)))
                {
                    if (!canWait) return false;
                    Wait();
                }

                if (totalUpgradeableReadCount == 0)
                    threadHoldingUpgradeableReadLock = Thread.CurrentThread.ManagedThreadId;

                state.UpgradeableReadCount++;
                totalUpgradeableReadCount++;

                return true;
            }
        }

        public virtual void ExitUpgradeableReadLock()
        {
            if (!Enabled) return;
            lock (this)
            {
                var state = threadState.Value;

                if (state == null || state.UpgradeableReadCount <= 0) throw new SynchronizationLockException("The current thread has not entered the lock in upgradeable read mode");

                state.UpgradeableReadCount--;
                totalUpgradeableReadCount--;

                if (totalUpgradeableReadCount == 0)
                    threadHoldingUpgradeableReadLock = null;

                RemoveStateIfEmpty();

                Monitor.PulseAll(this);
            }
        }

        public virtual void EnterWriteLock() => InnerEnterWriteLock(true);

        public virtual bool TryEnterWriteLock() => InnerEnterWriteLock(false);

        /// <summary>
        /// A writer may enter if it already writes, if it holds the upgradeable lock and all
        /// remaining readers are its own, or if the lock is completely free.
        /// </summary>
        bool InnerEnterWriteLock(bool canWait)
        {
            if (!Enabled) return true;
            lock (this)
            {
                var state = GetOrCreateState();

                //Same check as in InnerEnterUpgradeableReadLock
                if (state.ReadCount > 0 && state.UpgradeableReadCount == 0 && state.WriteCount == 0)
                {
                    if (canWait) throw new LockRecursionException("The current thread has entered read mode and doesn't already own " +
                                "a write lock or an upgradeable read lock");
                    else return false;
                }

                bool isWaitingWriter = false;

                while (!(state.WriteCount > 0 ||
                    (state.UpgradeableReadCount > 0 && totalReadCount == state.ReadCount) ||
                    (totalWriteCount == 0 && totalReadCount == 0 && totalUpgradeableReadCount == 0)))
                {
                    if (!canWait) return false;
                    if (!isWaitingWriter)
                    {
                        // Counted once per waiting call, no matter how often Wait wakes, so
                        // waitingWriters is decremented exactly once.
                        isWaitingWriter = true;
                        waitingWriters++;
                    }
                    Wait();
                }

                if (totalWriteCount == 0)
                    threadHoldingWriteLock = Thread.CurrentThread.ManagedThreadId;

                state.WriteCount++;
                totalWriteCount++;

                // Decremented only after the write lock is taken; the try path returns before ever
                // counting itself.
                if (isWaitingWriter)
                    waitingWriters--;

                return true;
            }
        }

        public virtual void ExitWriteLock()
        {
            if (!Enabled) return;
            lock (this)
            {
                var state = threadState.Value;

                if (state == null || state.WriteCount <= 0) throw new SynchronizationLockException("The current thread has not entered the lock in write mode");

                state.WriteCount--;
                totalWriteCount--;

                if (totalWriteCount == 0)
                    threadHoldingWriteLock = null;

                RemoveStateIfEmpty();

                Monitor.PulseAll(this);
            }
        }

        /// <summary>
        /// Gives the new task one count of each mode the caller holds. The caller's counts stay, so
        /// both hold the mode while the task runs.
        /// </summary>
        T Fork<T>(Action action, Func<Action, T> launcher)
        {
            if (!Enabled)
                return launcher(action);

            var state = threadState.Value;
            // The modes are read once here, so a change in the caller after this does not affect
            // what the task gets.
            var newTaskNeedsWriteLock = state != null && state.WriteCount != 0;
            var newTaskNeedsReadLock = state != null && state.ReadCount != 0;
            var newTaskNeedsUpgradeableReadLock = state != null && state.UpgradeableReadCount != 0;
            //so the caller does not go on before the new task has taken its permissions
            var newTaskStarted = new AutoResetEvent(false);

            var thread = launcher(() =>
            {
                lock (this)
                {
                    // The task runs with the caller's state object copied through the flow, so
                    // incrementing it also raises the counts seen by the caller; a null state is
                    // only dereferenced when a mode is held.
                    var newState = threadState.Value;
                    if (newTaskNeedsWriteLock)
                    {
                        newState.WriteCount++;
                        totalWriteCount++;
                    }

                    if (newTaskNeedsReadLock)
                    {
                        newState.ReadCount++;
                        totalReadCount++;
                    }

                    if (newTaskNeedsUpgradeableReadLock)
                    {
                        newState.UpgradeableReadCount++;
                        totalUpgradeableReadCount++;
                    }
                }
                newTaskStarted.Set();

                try
                {
                    action();
                }
                finally
                {
                    // Exits run inside lock (this); the monitor can be re-entered by the same
                    // thread, so the nested locks in the Exit methods do not block.
                    lock (this)
                    {
                        if (newTaskNeedsWriteLock)
                            ExitWriteLock();

                        if (newTaskNeedsReadLock)
                            ExitReadLock();

                        if (newTaskNeedsUpgradeableReadLock)
                            ExitUpgradeableReadLock();
                    }
                }
            });
            // Blocks the caller until the task has recorded its counts, so the caller cannot
            // release its modes first and leave the task without them.
            newTaskStarted.WaitOne();
            return thread;
        }

        public virtual void ExecuteInTaskWithSamePermissions(Action subTaskAction, Action<Task> waitAction)
        {
            var task = Fork(subTaskAction, a => Task.Run(a));
            // waitAction decides how and whether to wait for the task; the caller's modes stay
            // held meanwhile.
            waitAction(task);
        }

        /// <summary>
        /// This setting was added for debugging purposes,
        /// but it might be useful to disable it for some tests that are for business logic,
        /// or to disable it in UI automation testing.
        /// </summary>
        public bool Enabled { get; set; }

        public bool HoldsReadLock => threadState.Value?.ReadCount > 0;

        public bool HoldsUpgradeableReadLock => threadState.Value?.UpgradeableReadCount > 0;

        public bool HoldsWriteLock => threadState.Value?.WriteCount > 0;

        /// <summary>
        /// Temporarily stores the acquired locks and executes the action with a clean ThreadState.
        /// </summary>
        /// <param name="action">Operation that has to be executed with a clean ThreadState</param>
        public void ExecuteWithCleanPermissions(Action action)
        {
            // Only this lock's state is cleared; other locks keep their permissions, unlike a
            // snapshot.
            var storedthreadState = threadState.Value;
            try
            {
                // With no state, this flow must queue like any other flow; calls that wait on a
                // lock its own outer flow holds can block forever.
                threadState.Value = null;
                action();
            }
            finally
            {
                threadState.Value = storedthreadState;
            }
        }

    }
}
