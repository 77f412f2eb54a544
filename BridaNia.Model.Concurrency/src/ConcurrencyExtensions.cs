/*
 * Runs a caller's delegate while holding the read, upgradeable read or write mode of an
 * ITransferableReaderWriterLock, and exits that mode in a finally block so an exception from the
 * delegate still releases it. Each Action overload wraps its action in a function that returns a
 * dummy 0 and forwards to the generic form of the same mode.
 */
using System;

namespace BridaNia.Model.Concurrency
{
    public static class ConcurrencyExtensions
    {
        public static T DoReadOperation<T>(this ITransferableReaderWriterLock locker, Func<T> func)
        {
            // Entering before the try means a throw from EnterReadLock skips the finally, so the
            // lock is never exited without a matching enter.
            locker.EnterReadLock();
            try
            {
                return func();
            }
            finally
            {
                locker.ExitReadLock();
            }
        }

        public static void DoReadOperation(this ITransferableReaderWriterLock locker, Action action) => DoReadOperation(locker, () => { action.Invoke(); return 0; });

        public static T DoUpgradeableReadOperation<T>(this ITransferableReaderWriterLock locker, Func<T> func)
        {
            locker.EnterUpgradeableReadLock();
            try
            {
                return func();
            }
            finally
            {
                locker.ExitUpgradeableReadLock();
            }
        }

        public static void DoUpgradeableReadOperation(this ITransferableReaderWriterLock locker, Action action) => DoUpgradeableReadOperation(locker, () => { action.Invoke(); return 0; });

        public static T DoWriteOperation<T>(this ITransferableReaderWriterLock locker, Func<T> func)
        {
            locker.EnterWriteLock();
            try
            {
                return func();
            }
            finally
            {
                locker.ExitWriteLock();
            }
        }

       public static void DoWriteOperation(this ITransferableReaderWriterLock locker, Action action) => DoWriteOperation(locker, () => { action.Invoke(); return 0; });

    }

}
