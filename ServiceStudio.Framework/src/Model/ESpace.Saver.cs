/*
 * Serializes an eSpace to a stream while serializing concurrent writers of the same eSpace through
 * a shared, reference-counted lock table. WriteTo registers itself in LockedWriters, waits for the
 * per-eSpace monitor, and then hands off to SaveToStream. SaveToStream builds the Saver and, when
 * its missing-fragment guard is on, defers the eSpace's cache invalidations until the save ends.
 * The finally blocks undo each step in reverse: the feedback recover flag, the lock count, the
 * trace operation and the monitor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    partial class ESpace
    {
        private sealed partial class Saver : BaseXmlSerializer
        {

            #region Public Methods
            /// <summary>
            /// Convenience overload that passes no query provider and no object set, so the
            /// eSpace's OnSave hook runs before serializing.
            /// </summary>
            public static bool WriteTo(ESpace eSpace, Stream stream, Oml.FileFilter fileFilter, bool isForClone = false, TimeSpan? eSpaceLockingTimeout = null, bool skipUpdateSignatures = false) {
                return WriteTo(eSpace, stream, fileFilter, null, null, isForClone, eSpaceLockingTimeout, skipUpdateSignatures);
            }

            /// <summary>
            /// Returns false without saving when the monitor cannot be taken within
            /// eSpaceLockingTimeout; otherwise returns SaveToStream's result.
            /// </summary>
            public static bool WriteTo(ESpace eSpace, Stream stream, Oml.FileFilter fileFilter, IQueryInstanceProvider query, HashSet<AbstractObject> objsToSave, bool isForClone = false, TimeSpan? eSpaceLockingTimeout = null, bool skipUpdateSignatures = false)
            {
                // While feedback is being submitted, the saved model is flagged so its next load
                // uses recover mode; the finally block clears the flag on this eSpace afterwards.
                if (Runtime.Instance.SubmittingFeedback) {
                    eSpace.oml.ForceRecoverModeOnNextLoad();
                }

                Pair<object, int> objLock = null;
                string operationName = "Save eSpace: " + eSpace.Name;
                bool tookLock = false;
                try
                {
                    // Entries are keyed by the eSpace hash code and hold a monitor object plus a
                    // count of writers using it, so the entry outlives every writer still waiting
                    // on it.
                    lock (LockedWriters)
                    {
                        objLock = LockedWriters.GetValueOrDefault(eSpace.GetHashCode());
                        if (objLock == null)
                        {
                            objLock = Pair.Create(new object(), 1);
                            LockedWriters.Add(eSpace.GetHashCode(), objLock);
                        }
                        else
                        {
                            objLock.Second++;
                        }
                    }

                    // With no timeout given, -1 ms makes Monitor.TryEnter wait indefinitely, so
                    // the call only returns false when a caller-supplied timeout elapses.
                    var timeout = eSpaceLockingTimeout != null ? eSpaceLockingTimeout.Value : TimeSpan.FromMilliseconds(-1);

                    tookLock = Monitor.TryEnter(objLock.First, timeout);
                    if (tookLock) {
                        saverTraceSwitch.StartOperation(operationName);
                        // OnSave runs only when no query provider is given.
                        if (query is null) {
                            eSpace.OnSave();
                        }
                        return SaveToStream(eSpace, stream, fileFilter, query, objsToSave, isForClone, skipUpdateSignatures);
                    }

                    return false;
                }
                finally
                {
                    if (Runtime.Instance.SubmittingFeedback) {
                        eSpace.oml.ResetForceRecoverModeOnNextLoad();
                    }

                    lock (LockedWriters)
                    {
                        // The count is decremented even when the monitor was never taken, because
                        // it was incremented before the wait; the entry is dropped once the last
                        // writer leaves, and AndCheckResult asserts it was still present.
                        objLock.Second--;

                        if (objLock.Second == 0)
                        {
                            LockedWriters.Remove(eSpace.GetHashCode()).AndCheckResult("lock not present");
                        }
                    }
                    saverTraceSwitch.EndOperation(operationName);
                    // Exit only when TryEnter succeeded, since exiting an unowned monitor throws
                    // SynchronizationLockException.
                    if (tookLock)
                    {
                        Monitor.Exit(objLock.First);
                    }
                }
            }
            #endregion Public Methods

            #region Private Methods
            private static bool SaveToStream(ESpace eSpace, Stream stream, Oml.FileFilter fileFilter, IQueryInstanceProvider query, HashSet<AbstractObject> objsToSave, bool isForClone, bool skipUpdateSignatures)
            {
                Saver saver = new Saver(eSpace, query, objsToSave, isForClone);

                if (saver.missingFragmentGuardEnabled)
                {
                    // Entering the deferral scope here pairs with the finally block below, so the
                    // deferred invalidations are replayed even when InnerSaveToStream throws.
                    eSpace.EnterSaveCacheInvalidationDeferralScope();
                }

                try
                {
                    return InnerSaveToStream(eSpace, saver, stream, fileFilter, query, skipUpdateSignatures);
                }
                finally
                {
                    if (saver.missingFragmentGuardEnabled)
                    {
                        eSpace.ExitSaveCacheInvalidationDeferralScopeAndReplay();
                    }
                }
            }
            #endregion Private Methods
        }
    }
}
