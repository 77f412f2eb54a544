/*
 * Turns IModelLock enter and exit pairs into calls that run a delegate under a read,
 * upgradeable-read, write or exclusive lock and release it in a finally block, so the lock is
 * released even when the delegate throws. Each Action overload routes through its Func overload by
 * returning a throwaway 0. WithTracking optionally wraps a lock for LockTracker.
 */
using System;
using ServiceStudio.Common.Concurrency.Tracking;

namespace ServiceStudio.Common.Concurrency {
    public static class ModelLockExtensions {
        public static void DoUpgradeableReadOperation(this IModelLock modelLock, Action action) {
            modelLock.DoUpgradeableReadOperation(() => {
                action();
                return 0;
            });
        }

        public static T DoUpgradeableReadOperation<T>(this IModelLock modelLock, Func<T> func) {
            // Entered outside the try: if entering throws, the finally does not run, so no exit is
            // attempted for a lock that was never taken.
            modelLock.EnterUpgradeableReadLock();
            try {
                return func();
            }
            finally {
                modelLock.ExitUpgradeableReadLock();
            }
        }

        public static void DoReadOperation(this IModelLock modelLock, Action action) {
            modelLock.DoReadOperation(() => {
                action();
                return 0;
            });
        }

        public static T DoReadOperation<T>(this IModelLock modelLock, Func<T> func) {
            modelLock.EnterReadLock();
            try {
                return func();
            }
            finally {
                modelLock.ExitReadLock();
            }
        }

        public static void DoWriteOperation(this IModelLock modelLock, Action action) {
            modelLock.DoWriteOperation(() => {
                action();
                return 0;
            });
        }

        public static T DoWriteOperation<T>(this IModelLock modelLock, Func<T> func) {
            modelLock.EnterWriteLock();
            try {
                return func();
            }
            finally {
                modelLock.ExitWriteLock();
            }
        }
        
        public static void DoExclusiveOperation(this IModelLock modelLock, Action action) {
            modelLock.DoExclusiveOperation(() => {
                action();
                return 0;
            });
        }

        public static T DoExclusiveOperation<T>(this IModelLock modelLock, Func<T> func) {
            modelLock.EnterExclusiveOperation();
            try {
                return func();
            }
            finally {
                modelLock.ExitExclusiveOperation();
            }
        }
        
        /// <summary>
        /// Returns a TrackedModelLock over modelLock, named lockId, only while LockTracker.Enabled
        /// is set; otherwise the same instance comes back unchanged.
        /// </summary>
        public static IModelLock WithTracking(this IModelLock modelLock, string lockId) {
            if (LockTracker.Enabled)
                return new TrackedModelLock(modelLock, lockId);
            return modelLock;
        }
    }
}
