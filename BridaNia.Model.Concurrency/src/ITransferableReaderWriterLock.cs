using System;
using System.Threading.Tasks;

namespace BridaNia.Model.Concurrency
{
    /// <summary>
    /// Reader-writer lock whose permissions can be transferred to other threads.
    /// This is useful when forwarding calls to other tasks.
    /// </summary>
    public interface ITransferableReaderWriterLock : IDisposable
    {
        /// <summary>
        /// Same as ReaderWriterLock
        /// </summary>
        void EnterReadLock();

        /// <summary>
        /// Same as ReaderWriterLock
        /// </summary>
        void EnterUpgradeableReadLock();

        /// <summary>
        /// Same as ReaderWriterLock
        /// </summary>
        void EnterWriteLock();

        /// <summary>
        /// Same as ReaderWriterLock
        /// </summary>
        bool TryEnterReadLock();

        /// <summary>
        /// Same as ReaderWriterLock
        /// </summary>
        bool TryEnterUpgradeableReadLock();

        /// <summary>
        /// Same as ReaderWriterLock
        /// </summary>
        bool TryEnterWriteLock();

        /// <summary>
        /// Same as ReaderWriterLock
        /// </summary>
        void ExitReadLock();

        /// <summary>
        /// Same as ReaderWriterLock
        /// </summary>
        void ExitUpgradeableReadLock();

        /// <summary>
        /// Same as ReaderWriterLock
        /// </summary>
        void ExitWriteLock();

        /// <summary>
        /// Starts a task, that executes the @subTaskAction function that shares the same permissions.
        /// </summary>
        /// <param name="subTaskAction">Action that is going to be in the new task.</param>
        /// <param name="waitAction">Function that waits for the new task to finish.</param>
        void ExecuteInTaskWithSamePermissions(Action subTaskAction, Action<Task> waitAction);

        /// <summary>
        /// Whether locking is enabled; when disabled, all lock operations succeed immediately.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Indicates whether the current thread holds a read lock.
        /// </summary>
        bool HoldsReadLock { get; }

        /// <summary>
        /// Indicates whether the current thread holds an upgradeable read lock.
        /// </summary>
        bool HoldsUpgradeableReadLock { get; }

        /// <summary>
        /// Indicates whether the current thread holds a write lock.
        /// </summary>
        bool HoldsWriteLock { get; }

        /// <summary>
        /// Temporarily stores the acquired locks and executes the action with a clean ThreadState.
        /// </summary>
        /// <param name="action">Operation that has to be executed with a clean ThreadState</param>
        void ExecuteWithCleanPermissions(Action action);
    }

}
