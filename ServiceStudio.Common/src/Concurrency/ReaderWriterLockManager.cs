/*
 * Hands out IModelLock views over one recursive ReaderWriterLockSlim owned by the manager. Every
 * enabled wrapper shares that lock, so a read taken through one wrapper blocks a write through
 * another; disabled requests get the shared NopModelLock instead. Wrappers forward reader,
 * upgradeable and writer calls to the slim lock and reject exclusive operations and the task and
 * permission helpers with InvalidOperationException. Disposing the manager disposes the shared
 * lock for every wrapper it produced.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Model.Concurrency;

namespace ServiceStudio.Common.Concurrency {
    public class ReaderWriterLockManager : IDisposable {
        private readonly ReaderWriterLockSlim readerWriterLock;
        private readonly ReaderWriterLockWrapper defaultReaderWriterLockWrapper;

        public ReaderWriterLockManager() {
            // SupportsRecursion lets a thread re-enter a lock it already holds, for example taking
            // a read lock inside a write lock, as long as each enter is matched by an exit.
            readerWriterLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            defaultReaderWriterLockWrapper = new ReaderWriterLockWrapper(readerWriterLock, null);
        }

        public IModelLock GetLock(bool enabled, string featureToggleName) {
            if (enabled) {
                // A new wrapper is built on every call, but all of them share readerWriterLock;
                // featureToggleName is kept on the wrapper.
                return new ReaderWriterLockWrapper(readerWriterLock, featureToggleName);
            }

            return NopModelLock.Instance;
        }

        public IModelLock GetLock() {
            return defaultReaderWriterLockWrapper;
        }

        public static IModelLock NoLock => NopModelLock.Instance;

        public void Dispose() {
            readerWriterLock.Dispose();
        }
    }

    class ReaderWriterLockWrapper : IModelLock {
        private readonly ReaderWriterLockSlim readerWriterLock;
        private readonly string featureToggleName;

        internal ReaderWriterLockWrapper(ReaderWriterLockSlim readerWriterLock, string featureToggleName) {
            this.readerWriterLock = readerWriterLock;
            this.featureToggleName = featureToggleName;
        }

        /// <summary>
        /// Does nothing because the wrapper does not own the slim lock; the manager's Dispose
        /// releases it.
        /// </summary>
        public void Dispose() {
        }

        public void EnterReadLock() {
            readerWriterLock.EnterReadLock();
        }

        public bool TryEnterReadLock() {
            // A zero timeout makes each Try method return false at once instead of waiting when
            // the lock is unavailable.
            return readerWriterLock.TryEnterReadLock(0);
        }

        public void ExitReadLock() {
            readerWriterLock.ExitReadLock();
        }

        public void EnterWriteLock() {
            readerWriterLock.EnterWriteLock();
        }

        public bool TryEnterWriteLock() {
            return readerWriterLock.TryEnterWriteLock(0);
        }

        public void ExitWriteLock() {
            readerWriterLock.ExitWriteLock();
        }

        public bool IsReadLockHeld => readerWriterLock.IsReadLockHeld;

        public void EnterUpgradeableReadLock() {
            readerWriterLock.EnterUpgradeableReadLock();
        }

        public bool TryEnterUpgradeableReadLock() {
            return readerWriterLock.TryEnterUpgradeableReadLock(0);
        }

        public void ExitUpgradeableReadLock() {
            readerWriterLock.ExitUpgradeableReadLock();
        }

        public void EnterExclusiveOperation() {
            throw new InvalidOperationException();
        }

        public bool TryEnterExclusiveOperation() {
            throw new InvalidOperationException();
        }

        public void ExitExclusiveOperation() {
            throw new InvalidOperationException();
        }

        public void ExecuteInTaskWithSamePermissions(Action subTaskAction, Action<Task> waitAction) {
            throw new InvalidOperationException();
        }

        public bool Enabled {
            get => true;
            set => throw new InvalidOperationException();
        }

        /// <summary>
        /// ReaderWriterLockSlim reports these per thread, so they tell whether the calling thread
        /// holds the mode, not whether any thread does.
        /// </summary>
        public bool HoldsReadLock => readerWriterLock.IsReadLockHeld;
        public bool HoldsUpgradeableReadLock => readerWriterLock.IsUpgradeableReadLockHeld;
        public bool HoldsWriteLock => readerWriterLock.IsWriteLockHeld;
        public void ExecuteWithCleanPermissions(Action action) {
            throw new InvalidOperationException();
        }
    }
}
