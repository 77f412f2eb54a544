/*
 * Runs every subscribed probe on a fixed interval and reports a hang when any probe does not
 * finish within the report timeout. Subscriptions are kept in two places: an element list,
 * searched by task id, and a dictionary from element id to probe factory. Run loops until
 * cancelled and copies the dictionary each round. For each hang it raises Hanged once, then at
 * most one follow-up snapshot after the snapshot wait has passed, and Resurrected when a later
 * round finishes every probe. SkipHangDetection takes an element's probe out while a function runs
 * and puts it back afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.RuntimeCommon;
using ServiceStudio.ProcessWatcher.Types;

namespace ServiceStudio.ProcessWatcher.HangsDetection {
    public class HangsDetectionService : IHangsDetectionService {
        /// <summary>
        /// The bool is false for the first report of a hang and true for the single follow-up
        /// snapshot of the same hang id.
        /// </summary>
        public event Action<Guid, IEnumerable<string>, bool> Hanged;
        public event Action<Guid> Resurrected;

        /// <summary>
        /// Keyed by element Id, so TryAdd keeps the first factory when a second element with the
        /// same Id subscribes, although both elements still go into the list.
        /// </summary>
        private readonly ConcurrentDictionary<string, Func<Task>> probeSources = new ConcurrentDictionary<string, Func<Task>> ();
        // synchronized manually below
        private readonly List<ISynchronizableElement> synchronizableElements = new List<ISynchronizableElement>();
        /// <summary>
        /// Static, so every service instance shares this one lock even though each has its own
        /// list.
        /// </summary>
        private static readonly object SynchronizableElementsLocker = new object();
        private readonly int probingIntervalInMs;
        private readonly int hangReportTimeoutInMs;
        /// <summary>
        /// Despite the suffix this holds a TimeSpan, built from the millisecond argument.
        /// </summary>
        private readonly TimeSpan timeToWaitToTakeNewSnapshotInMs;
        private readonly string mainThreadId;

        public HangsDetectionService(int probingIntervalInMs, int hangReportTimeoutInMs, int timeToWaitToTakeNewSnapshotInMs, string mainThreadId) {
            this.probingIntervalInMs = probingIntervalInMs;
            this.hangReportTimeoutInMs = hangReportTimeoutInMs;
            this.timeToWaitToTakeNewSnapshotInMs = TimeSpan.FromMilliseconds(timeToWaitToTakeNewSnapshotInMs);
            this.mainThreadId = mainThreadId;
        }

        public void SubscribeHangProbe(ISynchronizableElement element, Func<Task> createProbeTask) {
            lock (SynchronizableElementsLocker) {
                synchronizableElements.Add(element);
            }

            _ = probeSources.TryAdd(element.Id, createProbeTask);
        }

        public void UnsubscribeHangProbe(ISynchronizableElement element) {
            _ = TryUnsubscribe(element, out _);
        }

        /// <summary>
        /// TaskId is an int, so a null taskId never matches, and func then runs with no probe
        /// removed.
        /// </summary>
        public T SkipHangDetection<T>(int? taskId, Func<T> func) {
            ISynchronizableElement element;
            lock (SynchronizableElementsLocker) {
                element = synchronizableElements.FirstOrDefault(x => x.TaskId == taskId);
            }

            if (element == null) {
                return func();
            }

            // If the probe was already gone, this still removes the element from the list, and the
            // element is not subscribed again afterwards.
            var synchronizableElementFound = TryUnsubscribe(element, out var createProbeTask);

            try {
                return func();
            } finally {
                // Resubscribing in finally restores the probe even when func throws.
                if (synchronizableElementFound) {
                    SubscribeHangProbe(element, createProbeTask);
                }
            }
        }

        /// <summary>
        /// These locals carry the state of the current hang across loop rounds and are reset only
        /// when a round finishes every probe.
        /// </summary>
        public async Task Run(CancellationToken token) {
            bool hangDetected = false;
            bool snapshotTaken = false;
            Guid hangId = Guid.Empty;
            DateTime hangDetectionTime = DateTime.MaxValue;
            string[] nonCompletedTasksKeysOnHang = null;

            while (!token.IsCancellationRequested) {
                try {
                    // A cancelled delay is swallowed, so one last round runs after cancellation;
                    // that round skips waiting and only checks whether an open hang ended.
                    await Task.Delay(probingIntervalInMs, token);
                } catch (TaskCanceledException) {
                    // Not required to log expected exception
                }

                var probesSnapshot = probeSources.ToArray();
                // Invoking each factory starts a fresh probe task for this round.
                var tasks = probesSnapshot.Select(p => p.Value()).ToArray();

                // If the token is cancelled during the wait, WaitAll throws
                // OperationCanceledException out of Run.
                if (!token.IsCancellationRequested && Task.WaitAll(tasks, hangReportTimeoutInMs, token)) {
                    if (hangDetected) {
                        Resurrected?.Invoke(hangId);
                    }

                    nonCompletedTasksKeysOnHang = null;
                    snapshotTaken = false;
                    hangDetected = false;
                    continue;
                }

                // new snapshot of hanged probes that still exist
                // note: probes unsubscribing before hangReportTimeoutInMs are transient problems
                var nonCompletedTasksKeys =
                    tasks.Select((t, i) => new { Task = t, Index = i })
                    .Where(o => !o.Task.IsCompleted)
                    .Select(o => probesSnapshot[o.Index].Key)
                    .Where(key => probeSources.ContainsKey(key))
                    .ToArray();

                if (hangDetected) {
                    // On the shutdown round, recovery is decided by comparing the pending keys
                    // with those recorded when the hang was first reported.
                    if (token.IsCancellationRequested && DidItResurrectOnShutdown(nonCompletedTasksKeys, nonCompletedTasksKeysOnHang)) {
                        Resurrected?.Invoke(hangId);
                    }
                    // With the 120 s wait that WatchDog passes, the first timed-out round more
                    // than two minutes after detection sends the one snapshot.
                    if (!token.IsCancellationRequested && !snapshotTaken && (DateTime.Now - hangDetectionTime) > timeToWaitToTakeNewSnapshotInMs) {
                        snapshotTaken = true;
                        Hanged?.Invoke(hangId, nonCompletedTasksKeys, true);
                    }
                }
                else if (!token.IsCancellationRequested && !nonCompletedTasksKeys.IsEmpty()) {
                    // While a main-thread skip is active, a hang whose keys include the main
                    // thread id is not reported at all, even if other keys also hang. For example,
                    // keys {"uithread","x"} with a skip count of 1 produce no report.
                    if (WatchDog.MainThreadSkipCount <= 0 || !nonCompletedTasksKeys.Contains(mainThreadId)) {
                        hangDetected = true;
                        // Copied so the shutdown check compares against the keys as they were at
                        // detection.
                        nonCompletedTasksKeysOnHang = nonCompletedTasksKeys.ToArray();
                        hangId = Guid.NewGuid();
                        hangDetectionTime = DateTime.Now;
                        Hanged?.Invoke(hangId, nonCompletedTasksKeys, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when nothing is pending, and false when the pending keys equal the keys
        /// recorded at the hang in the same order. Otherwise it returns true only if the single
        /// remaining key is the main thread id. For example, hang ["a","b"] with current
        /// ["uithread"] gives true, and current ["a"] gives false.
        /// </summary>
        bool DidItResurrectOnShutdown(string[] currentNonCompletedTasksKeys, string[] nonCompletedTaskKeysOnHang) {
            if (currentNonCompletedTasksKeys.IsNullOrEmpty()) {
                return true;
            }
            if (currentNonCompletedTasksKeys.SequenceEqual(nonCompletedTaskKeysOnHang)) {
                return false;
            }
            var singleKey = currentNonCompletedTasksKeys.FirstIfSingleOrDefault();
            return singleKey != null && singleKey == mainThreadId;
        }

        /// <summary>
        /// The list removal runs under the lock and the dictionary removal does not, so the two can
        /// briefly disagree.
        /// </summary>
        private bool TryUnsubscribe(ISynchronizableElement element, out Func<Task> createProbeTask) {
            lock (SynchronizableElementsLocker) {
                _ = synchronizableElements.Remove(element);
            }
            return probeSources.TryRemove(element.Id, out createProbeTask);
        }
    }
}
