/*
 * Static entry point that, when no debugger is attached, watches the process for hangs and for
 * elements that stay alive after unloading. Start runs HangsWatcher on a long-running task; it
 * gets a hang detection service through ServicesFactoryProvider, forwards the service's events
 * with stack traces from ProcessAnalyser, and runs the service until Stop cancels it. Probe
 * subscriptions and skip calls are sent to that service and do nothing while hangs detection is
 * off. MemoryWatcher holds weak references to loaded elements. On Stop it forces a garbage
 * collection and reports live elements whose IsLoaded returns false.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using ServiceStudio.Common;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.ProcessWatcher.Types;
using ServiceStudio.ProcessWatcher.DTOs;
using ServiceStudio.ProcessWatcher.HangsDetection;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.ProcessWatcher {
    using FeatureManagement = ServiceStudio.Common.FeatureManagement;

    /// <summary>
    /// On GC timeout or an exception, the count is 0, the list is null and failureMessage holds the
    /// reason.
    /// </summary>
    public delegate void MemoryLeakDelegate(int leakedObjectsCount, string leakedObjects, string failureMessage = null);

    public class WatchDog {

        #region Public Interface
      
        /// <summary>
        /// Stop does not clear this, so the hang watcher starts at most once per process.
        /// </summary>
        private static bool isRunning;
        /// <summary>
        /// Counts main-thread skips currently in progress; HangsDetectionService reads it to hold
        /// back hangs that include the UI thread probe.
        /// </summary>
        internal static volatile int MainThreadSkipCount;
        /// <summary>
        /// Passed to the service as its main thread id, so a probe whose element Id is this value
        /// counts as the main thread.
        /// </summary>
        public const string UIThreadId = "uithread";
        public static event Action<Guid, string, IEnumerable<ThreadInfo>, bool> Hanged;
        public static event Action<Guid> Resurrected;
        public static event MemoryLeakDelegate MemoryLeaked;
        public static event Action<Exception> ExceptionTriggered;

        private static bool IsEnabled => !Debugger.IsAttached;
        /// <summary>
        /// Unlike Start, this requires the features provider to be initialized, so probes
        /// subscribed before initialization are dropped.
        /// </summary>
        private static bool IsHangsDetectionEnabled => IsEnabled && FeatureManagement.FeaturesProvider.IsInitialized && FeatureManagement.FeaturesProvider.Values.EnableHangsDetection;

        public static void Start() {
            if (!IsEnabled) {
                return;
            }

            lock (typeof(WatchDog)) {
                if (isRunning) return;
                isRunning = true;
            }

            // Hang watching also starts while features are not yet initialized; in that case the
            // service runs but ignores subscriptions until the flag can be read.
            if (!FeatureManagement.FeaturesProvider.IsInitialized || FeatureManagement.FeaturesProvider.Values.EnableHangsDetection) {
                HangsWatcher.Start();
            }
        }

        public static void Stop() {
            if (!IsEnabled) {
                return;
            }

            // Reads feature values without checking IsInitialized.
            if (FeatureManagement.FeaturesProvider.Values.EnableHangsDetection) {
                HangsWatcher.Stop();
            }

            if (FeatureManagement.FeaturesProvider.Values.EnableMemoryLeaksDetection) {
                // Blocks the caller for at least 10 seconds of sleep, plus up to 10 more waiting
                // for the GC.
                MemoryWatcher.CheckMemoryLeaks();
            }
        }

        public static void SubscribeHangProbe(ISynchronizableElement element, Func<Task> postWork) {
            if (!IsHangsDetectionEnabled) {
                return;
            }

            HangsWatcher.SubscribeHangProbe(element, postWork);
        }

        public static void UnsubscribeHangProbe(ISynchronizableElement element) {
            if (!IsHangsDetectionEnabled) {
                return;
            }

            HangsWatcher.UnsubscribeHangProbe(element);
        }

        public static void  SkipHangDetection(int? taskId, Action action, bool skipMainThread = false) {
            // Wraps the action in a function that returns true so both overloads share one path.
            _ = SkipHangDetection(taskId, () => {
                action();
                return true;
            },
            skipMainThread);
        }

        public static T SkipHangDetection<T>(int? taskId, Func<T> func, bool skipMainThread = false) {
            if (!IsHangsDetectionEnabled) {
                return func();
            }

            // With skipMainThread, MainThreadSkipCount is also raised for the duration of func.
            return HangsWatcher.SkipHangDetection(taskId, func, skipMainThread);
        }

        //MemoryWatcher methods
        public static void LoadElement(LoadableElement eSpace) {
            if (FeatureManagement.FeaturesProvider.Values.EnableMemoryLeaksDetection) {
                MemoryWatcher.LoadElement(eSpace);
            }
        }

        public static void UnloadElement() {
            if (FeatureManagement.FeaturesProvider.Values.EnableMemoryLeaksDetection) {
                MemoryWatcher.UnloadElement();
            }
        }
        #endregion

        #region internal classes
        private static class HangsWatcher {
            private const int HangReportTimeoutInMs = 30000; //Spin a dog on a thread till we get a response or 30 seconds pass (time out)
            private const int ProbingIntervalInMs = 5000; //The probing dog will ask the spinning dog for a response every 5 seconds
            private const int TimeToWaitToTakeNewSnapshotInMs = 120000; //The probing dog will take a new snapshot every 2 minutes (120 seconds)
            private static CancellationTokenSource cancellationTokenSource;
            private static IHangsDetectionService hangsDetectionService;

            public static void Start() {
                cancellationTokenSource = new CancellationTokenSource();
                // Until this runs, hangsDetectionService is null, so subscriptions and skips made
                // earlier have no effect on probing.
                hangsDetectionService = ServicesFactoryProvider.Instance.CreateHangsDetectionService(ProbingIntervalInMs, HangReportTimeoutInMs, TimeToWaitToTakeNewSnapshotInMs, WatchDog.UIThreadId);
                // LongRunning asks for a dedicated thread for the start of WatchHangs.
                _ = Task.Factory.StartNew(WatchHangs, cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            }

            public static void Stop() {
                // Only cancels once; ObjectDisposedException is caught because WatchHangs disposes
                // the source after Run returns.
                if (cancellationTokenSource?.IsCancellationRequested == false) {
                    try {
                        cancellationTokenSource.Cancel();
                    } catch (ObjectDisposedException) { }
                }
            }

            public static void SubscribeHangProbe(ISynchronizableElement element, Func<Task> createProbeTask) {
                hangsDetectionService?.SubscribeHangProbe(element, createProbeTask);
            }
            public static void UnsubscribeHangProbe(ISynchronizableElement element) {
                hangsDetectionService?.UnsubscribeHangProbe(element);
            }

            public static T SkipHangDetection<T>(int? taskId, Func<T> func, bool skipMainThread = false) {
                if (hangsDetectionService == null) {
                    // Without a service only the main-thread skip count can apply.
                    return skipMainThread ? SkipHangDetectionInMainThread(func) : func();
                }

                // With skipMainThread the count increment runs inside the probe removal, so both
                // are in effect while func runs.
                return hangsDetectionService.SkipHangDetection(taskId, skipMainThread ? () => SkipHangDetectionInMainThread(func) : func);
            }

            private static T SkipHangDetectionInMainThread<T>(Func<T> func) {
                // Interlocked keeps the count correct when several threads skip at once; the field
                // is volatile for the reader in Run.
                Interlocked.Increment(ref WatchDog.MainThreadSkipCount);
                try {
                    return func();
                } finally {
                    Interlocked.Decrement(ref WatchDog.MainThreadSkipCount);
                }
            }

            private static async Task WatchHangs() {
                try {
                    // Handlers are attached before Run so the first hang is delivered.
                    hangsDetectionService.Hanged += OnHanged;
                    hangsDetectionService.Resurrected += OnResurrected;

                    await hangsDetectionService.Run(cancellationTokenSource.Token);
                }
                catch (TaskCanceledException){ }
                catch (OperationCanceledException){ }
                catch (Exception e) {
                    WatchDog.ExceptionTriggered?.Invoke(e);
                } finally  {

                    hangsDetectionService.Hanged -= OnHanged;
                    hangsDetectionService.Resurrected -= OnResurrected;

                    // Disposed here when Run ends, so Stop has to tolerate a disposed source.
                    cancellationTokenSource.Dispose();
                }
            }

            private static void OnResurrected(Guid hangId) {
                WatchDog.Resurrected?.Invoke(hangId);
            }

            private static void OnHanged(Guid hangId, IEnumerable<string> hangedProbes, bool isSnapshot) {
                var probes = hangedProbes.StrCat(" | ");
                // Runs synchronously inside Run's loop, so capturing stack traces delays the next
                // probing round.
                WatchDog.Hanged?.Invoke(hangId, probes, ProcessAnalyser.ProcessAnalyser.GetStackTraces(), isSnapshot);
            }
        }

        private static class MemoryWatcher {
            /// <summary>
            /// Weak references keep tracking from holding elements alive; entries are never
            /// removed, so each check walks every element loaded since startup.
            /// </summary>
            private static readonly ConcurrentBag<WeakReference<LoadableElement>> LoadedElements = new();
            private static readonly TraceSwitch MemoryWatcherTrace = new OSTraceSwitch(nameof(MemoryWatcher), string.Empty);

            public static void CheckMemoryLeaks() {
                InnerCheckMemoryLeaks();
            }

            private static void InnerCheckMemoryLeaks() {
                var stopwatch = Stopwatch.StartNew();

                // Wait 10 seconds to ensure that other operations from Dispose have time to perform. Example: On Application Exit, it will unload all eSpaces.
                Thread.Sleep(TimeSpan.FromSeconds(10));

                try {
                    // The GC runs on a separate task so the wait below can time out instead of
                    // blocking indefinitely.
                    var gcTask = TaskRunnerProvider.Instance.Run(() => {
                        MemoryWatcherTrace.StartOperation("Running GC");

                        GC.Collect();
                        GC.WaitForPendingFinalizers();

                        MemoryWatcherTrace.EndOperation("Running GC");
                    });

                    // On timeout the leak check is skipped and only the "GC Timeout" failure is
                    // reported.
                    if (!gcTask.Wait(TimeSpan.FromSeconds(10))) {
                        MemoryLeaked?.Invoke(0, null, "GC Timeout");

                        MemoryWatcherTrace.WriteLine("Timeout waiting for GC");
                        return;
                    }

                    MemoryWatcherTrace.WriteLine("Checking memory leaks");

                    var leakedElements = new List<string>();

                    foreach (var weakReference in LoadedElements) {
                        // Skips targets that were collected and those still loaded. For example,
                        // with three elements loaded, one collected, one still loaded and one
                        // unloaded but alive, one id is reported.
                        if (weakReference.TryGetTarget(out LoadableElement element) && !element.IsLoaded()) {
                            //This happens when the item is a zombie, ie, is still in the bag but no one is using it or can use it.
                            var id = element.Key.ToString();
                            leakedElements.Add(id);
                        }
                    }

                    stopwatch.Stop();

                    var leakedObjectsString = string.Join(", ", leakedElements);

                    // Raised even when no element leaked, with a count of 0 and an empty string.
                    MemoryLeaked?.Invoke(leakedElements.Count, leakedObjectsString);

                    MemoryWatcherTrace.WriteLine($"Finished checking memory leaks in {stopwatch.Elapsed.TotalSeconds} seconds with a total of {leakedElements.Count} zombie element(s){(leakedElements.Count > 0 ? $": {leakedObjectsString}" : "")}.");
                }
                catch (Exception e) {
                    MemoryLeaked?.Invoke(0, null, e.ToString());

                    MemoryWatcherTrace.WriteLine("Error occurred: " + e.ToString());
                }
            }

            public static void LoadElement(LoadableElement element) {
                LoadedElements.Add(new WeakReference<LoadableElement>(element));
            }

            public static void UnloadElement() {
                // Only traces; the leak check relies on each element's IsLoaded callback rather
                // than on this call.
                MemoryWatcherTrace.WriteLine("Element unloaded");
            }
        }
        #endregion


    }
}
