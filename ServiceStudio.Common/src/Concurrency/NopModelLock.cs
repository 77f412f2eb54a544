/*
 * Stands in for an IModelLock that guards nothing. Enter and exit calls return immediately,
 * TryEnter for read, upgradeable and write locks always succeeds, and the Holds properties always
 * report false. One shared Instance is exposed, and ReaderWriterLockManager hands it out when
 * locking is disabled.
 */
using System;
using System.Threading.Tasks;
using BridaNia.Model.Concurrency;

namespace ServiceStudio.Common.Concurrency {
    internal class NopModelLock : IModelLock {
        public static readonly NopModelLock Instance = new NopModelLock();

        public void Dispose() {
        }

        public void EnterReadLock() {
        }

        public bool TryEnterReadLock() {
            return true;
        }

        public void ExitReadLock() {
        }

        public void EnterUpgradeableReadLock() {
        }

        public bool TryEnterUpgradeableReadLock() {
            return true;
        }

        public void ExitUpgradeableReadLock() {
        }

        public void EnterWriteLock() {
        }

        public bool TryEnterWriteLock() {
            return true;
        }

        public void ExitWriteLock() {
        }


        public void EnterExclusiveOperation() {
        }

        public void ExitExclusiveOperation() {
        }

        /// <summary>
        /// Unlike the other TryEnter methods, this one throws InvalidOperationException instead of
        /// reporting success, as do the task and permission helpers and the Enabled setter.
        /// </summary>
        public bool TryEnterExclusiveOperation() {
            throw new InvalidOperationException();
        }

        public void ExecuteInTaskWithSamePermissions(Action subTaskAction, Action<Task> waitAction) {
            throw new InvalidOperationException();
        }

        public bool Enabled {
            get => true;
            set => throw new InvalidOperationException();
        }
        public bool HoldsReadLock => false;
        public bool HoldsUpgradeableReadLock => false;
        public bool HoldsWriteLock => false;
        public void ExecuteWithCleanPermissions(Action action) {
            throw new InvalidOperationException();
        }
    }
}
