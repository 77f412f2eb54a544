using ServiceStudio.Common.Concurrency.Tracking;
using System;
using System.Threading;

namespace ServiceStudio.Model.Concurrency
{
    /// <summary>
    /// Entry points for locking model objects; lock tracking is switched off, so these behave like
    /// plain lock and Monitor.
    /// </summary>
    public static class ModelObjectLockUtils
    {
        /// <summary>
        /// True if <param name="lockObj"/> should be tracked.
        /// </summary>
        private static bool ShouldTrackLock(AbstractObject lockObj)
        {
            // Performance: Do not track. This will reduce the overhead by an order of magnitude.
            return false;
        }

        /// <summary>
        /// Gets lock id based on the owner object. 
        /// ModelObjectLockUtils should be used for ownership-protected locks, which must share the same object key.
        /// Example: Using ModelObjectLockUtils to stand for both ESpace.locks.IDs and ESpace.Key.ToString locks
        /// </summary>
        private static string GetLockId(AbstractObject ownerObject, string lockIdPrefix)
        {
            // Example: prefix "IDs" and owner key K give "IDs:K". Locks that share a prefix and an
            // owner share an id.
            return $"{lockIdPrefix}:{ownerObject.Key}";
        }

        #region General lock methods (based on C#'s lock keyword)
        /// <summary>
        /// lockObj is what gets locked; ownerObject is used only to decide on tracking and to build
        /// the id.
        /// </summary>
        public static void Lock(object lockObj, string lockIdPrefix, AbstractObject ownerObject, Action body)
        {
            if (ShouldTrackLock(ownerObject))
            {
                LockTrackingUtils.Lock(GetLockId(ownerObject, lockIdPrefix), lockObj, body);
            }
            else
            {
                lock (lockObj)
                {
                    body();
                }
            }
        }

        public static void Lock(AbstractObject lockObj, string lockIdPrefix, Action body)
        {
            Lock(lockObj, lockIdPrefix, lockObj, body);
        }

        public static T Lock<T>(object lockObj, string lockIdPrefix, AbstractObject ownerObject, Func<T> body)
        {
            if (ShouldTrackLock(ownerObject))
            {
                return LockTrackingUtils.Lock(GetLockId(ownerObject, lockIdPrefix), lockObj, body);
            }
            lock (lockObj)
            {
                return body();
            }
        }
        #endregion

        #region General Enter/Exit  methods (based on Monitor.Enter/Exit)

        /// <summary>
        /// <code> Monitor.Enter(obj) </code> shortcut that considers the lock id of <param name="lockObj"/>.
        /// </summary>
        public static void Enter(AbstractObject lockObj, string lockIdPrefix)
        {
            if (ShouldTrackLock(lockObj))
            {
                LockTrackingUtils.Enter(lockObj, GetLockId(lockObj, lockIdPrefix));
            }
            else
            {
                // Every Enter must be paired with an Exit on the same thread, the same as with
                // Monitor.
                Monitor.Enter(lockObj);
            }
        }

        /// <summary>
        /// <code> Monitor.Exit(obj) </code> shortcut that considers the lock id of <param name="lockObj"/>.
        /// </summary>
        public static void Exit(AbstractObject lockObj, string lockIdPrefix)
        {
            if (ShouldTrackLock(lockObj))
            {
                LockTrackingUtils.Exit(lockObj, GetLockId(lockObj, lockIdPrefix));
            }
            else
            {
                Monitor.Exit(lockObj);
            }
        }
        #endregion

    }
}
