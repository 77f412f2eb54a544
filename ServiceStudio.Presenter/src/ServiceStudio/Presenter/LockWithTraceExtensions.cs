/*
 * Wraps a lock in three log entries, requested, taken and released, for two logger types. The
 * ILogger pair logs at Debug level. Each Action overload wraps its action in a function that
 * returns true, so each logger type has a single locking path.
 */
using System;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.Common.Observability;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Runs an action under a lock and logs, under the given name, when the lock is taken and released, so a
    /// log shows which lock a stuck operation waits on.
    /// </summary>
    public static class LockWithTraceExtensions
    {
        public static void LockWithTrace(this IGeneralLogger logger, string name, object lockObject, Action action)
        {
            LockWithTrace(logger, name, lockObject, () => { action(); return true; });
        }

        public static T LockWithTrace<T>(this IGeneralLogger logger, string name, object lockObject, Func<T> function)
        {
            // Logged before waiting, so a "requested" entry with no matching "taken" entry marks a
            // wait on this lock. A null logger skips the logging but the lock is still taken.
            logger?.LogOperation("Lock requested: " + name);
            lock (lockObject)
            {
                logger?.LogOperation("Lock taken: " + name);
                try
                {
                    return function();
                }
                finally
                {
                    // Runs also when the function throws, and is written while the lock is still
                    // held.
                    logger?.LogOperation("Lock released: " + name);
                }
            }
        }

        public static void LockWithTrace(this ILogger logger, string name, object lockObject, Action action)
        {
            LockWithTrace(logger, name, lockObject, () => { action(); return true; });
        }

        public static T LockWithTrace<T>(this ILogger logger, string name, object lockObject, Func<T> function)
        {
            logger?.Log(LogLevel.Debug, "Lock requested: " + name);
            lock (lockObject)
            {
                logger?.Log(LogLevel.Debug, "Lock taken: " + name);
                try
                {
                    return function();
                }
                finally
                {
                    logger?.Log(LogLevel.Debug, "Lock released: " + name);
                }
            }
        }
    }
}
