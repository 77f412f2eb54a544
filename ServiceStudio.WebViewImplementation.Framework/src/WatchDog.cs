/*
 * Watches for unresponsive dispatchers and for eSpaces that outlive their unload, and reports both
 * through static events. Detection is off while unit tests run or a debugger is attached.
 * HangsWatcher repeatedly runs a probe for every registered id and reports the ids whose probe
 * does not finish in time. MemoryWatcher records weak references to loaded eSpaces and, on Stop,
 * forces a GC and reports the ones still alive but no longer loaded. The dispatchers list lets
 * SkipHangDetection find the dispatcher of a given task so its probe can be paused while that task
 * is expected to block.
 */
#region

using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CollectionsExtensions = BridaNia.RuntimeCommon.CollectionsExtensions;
using WatchDogAPI = ServiceStudio.Telemetry.WatchDog;

#endregion

namespace ServiceStudio.WebViewImplementation.Framework
{
    /// <summary>
    /// Detects and handles hangs/freezes and memory leaks.
    /// </summary>
    internal static class WatchDog
    {
        /// <summary>
        /// Guarded by lock(typeof(WatchDog)) in Start, so repeated calls start the watchers only
        /// once.
        /// </summary>
        private static bool isRunning;
        public static event Action<string, WatchDogAPI.HangInfo>? Hanged;
        public static event Action? Resurrected;
        public static event MemoryLeakDelegate? MemoryLeaked;
        public static event Action<Exception>? ExceptionTriggered;
        /// <summary>
        /// Searched by TaskId in SkipHangDetection. Entries are added on subscription and removed
        /// on unsubscription.
        /// </summary>
        private static readonly SynchronizedCollection<ContextualDispatcher> dispatchers = new();

        /// <summary>
        /// Evaluated on every call, so attaching a debugger later turns off subsequent subscribe,
        /// unsubscribe and skip calls.
        /// </summary>
        private static bool IsEnabled => !Runtime.Instance.RunningUnitTests && !Debugger.IsAttached;
        
        /// <summary>
        /// Start hang and memory leak detection
        /// 
        /// This method can be called multiple times, but only the first one starts the watch dog.
        /// </summary>
        public static void Start() {
            if (!IsEnabled) return;

            lock (typeof(WatchDog))
            {
                if (isRunning) return;
                isRunning = true;
            }

            HangsWatcher.Start();
            MemoryWatcher.Start();
        }

        /// <summary>
        /// The probe is stored under id, but UnsubscribeHangProbe and SkipHangDetection look it up
        /// by cd.Id, so they only reach probes subscribed with that id. A duplicate id keeps the
        /// earlier probe.
        /// </summary>
        public static void SubscribeHangProbe(string id, ContextualDispatcher? cd, Func<Task> postWork) {
            if (!IsEnabled) return;

            if (cd is not null)
                dispatchers.Add(cd);

            HangsWatcher.SubscribeHangProbe(id, new ProbeSource(cd, postWork));
        }

        public static void UnsubscribeHangProbe(ContextualDispatcher cd) {
            if (!IsEnabled) return;
            HangsWatcher.UnsubscribeHangProbe(cd.Id);
            dispatchers.Remove(cd);
        }

        /// <summary>
        /// Stop hang and memory leak detection
        /// </summary>
        public static void Stop() {
            if (!IsEnabled) return;

            HangsWatcher.Stop();
            MemoryWatcher.Stop();
        }

        private static void FireHangDetection(string key)
        {
            Hanged?.Invoke(key, ProcessAnalyser.ProcessAnalyser.GetHangInfo());
        }

        /// <summary>
        /// Pairs a probe's work with the dispatcher frame that was current when the probe started.
        /// </summary>
        private class ProbeSource
        {
            private readonly IContextualDispatcher? contextualDispatcher;
            private readonly Func<Task> postWork;
            private Guid currentFrameId;

            public ProbeSource(IContextualDispatcher? dispatcher, Func<Task> postWork)
            {
                contextualDispatcher = dispatcher;
                this.postWork = postWork;
            }

            /// <summary>
            /// With the feature flag off or no dispatcher, no frame is recorded and
            /// StillOnTheSameFrame always returns true.
            /// </summary>
            public Task Run()
            {
                if (contextualDispatcher is not null && FeaturesProvider.Values.RemoveFreezeFalsePositives)
                {
                    currentFrameId = contextualDispatcher.CurrentFrameId;
                }

                return postWork();
            }

            /// <summary>
            /// Returns false once the dispatcher's current frame has changed since Run, so a late
            /// probe is not reported as a hang when a different frame has become current meanwhile.
            /// </summary>
            public bool StillOnTheSameFrame
            {
                get
                {
                    if (contextualDispatcher is null || !FeaturesProvider.Values.RemoveFreezeFalsePositives)
                        return true;

                    return currentFrameId == contextualDispatcher.CurrentFrameId;
                }
            }
        }

        /// <summary>
        /// Task.CurrentId is null outside a task, so then no dispatcher matches and the action runs
        /// with probing unchanged.
        /// </summary>
        public static void SkipHangDetection(int? taskId, Action action) {
            var cd = dispatchers.FirstOrDefault(x => x.TaskId == taskId);

            if (!IsEnabled || cd is null) {
                action();
                return;
            }

            // Removes the probe during the action and puts the same instance back afterwards, even
            // if the action throws. If no probe was registered, null is returned and the
            // resubscribe does nothing.
            var temp = HangsWatcher.UnsubscribeHangProbe(cd.Id);

            try {
                action();
            } finally {
                HangsWatcher.SubscribeHangProbe(cd.Id, temp);
            }
        }

        /// <summary>
        /// Same as the Action overload, returning the action's result.
        /// </summary>
        public static T SkipHangDetection<T>(int? taskId, Func<T> action) {
            var cd = dispatchers.FirstOrDefault(x => x.TaskId == taskId);

            if (!IsEnabled || cd is null) {
                return action();
            }

            var temp = HangsWatcher.UnsubscribeHangProbe(cd.Id);

            try {
                return action();
            } finally {
                HangsWatcher.SubscribeHangProbe(cd.Id, temp);
            }
        }

        private static class HangsWatcher
        {
            /// <summary>
            /// A probe counts as hung if it has not completed 30 seconds after the round started.
            /// Rounds begin 5 seconds after the previous one ends, so a probe started 5 s after
            /// Start is reported at about 35 s.
            /// </summary>
            private const int HangReportTimeoutInMs = 30 * 1000;
            private const int ProbingIntervalInMs = 5 * 1000;

            public static void Start()
            {
                // Runs only when the hang-detection feature is enabled, on a long-running task
                // bound to the shared cancellation token.
                if (FeaturesProvider.Values.EnableHangsDetection)
                    Task.Factory.StartNew(WatchHangs, cancellationTokenSource.Token, TaskCreationOptions.LongRunning,
                                          TaskScheduler.Default);
            }

            public static void Stop()
            {
                // Skips a second cancel; the ObjectDisposedException catch covers a token source
                // that WatchHangs has already disposed.
                if (FeaturesProvider.Values.EnableHangsDetection && !cancellationTokenSource.IsCancellationRequested)
                {
                    try
                    {
                        cancellationTokenSource.Cancel();
                    }
                    catch (ObjectDisposedException)
                    {
                        /* Ignore */
                    }
                }
            }

            /// <summary>
            /// Cancellation from Task.Delay or Task.WaitAll ends watching quietly, and other
            /// exceptions go to ExceptionTriggered. The token source is disposed on any exit.
            /// </summary>
            private static async void WatchHangs()
            {
                try
                {
                    await InnerWatchHangs();
                }
                catch (TaskCanceledException)
                {
                    /* Ignore */
                }
                catch (OperationCanceledException)
                {
                    /* Ignore */
                }
                catch (Exception exception)
                {
                    ExceptionTriggered?.Invoke(exception);
                }
                finally
                {
                    cancellationTokenSource.Dispose();
                }
            }

            /// <summary>
            /// consecutiveHang makes Hanged fire once per hang episode; Resurrected fires when a
            /// later round completes all probes.
            /// </summary>
            private static async Task InnerWatchHangs()
            {
                var consecutiveHang = false;

                while (!cancellationTokenSource.IsCancellationRequested)
                {
                    await Task.Delay(ProbingIntervalInMs, cancellationTokenSource.Token);

                    // Works on a snapshot so probes added or removed during the round do not
                    // affect it.
                    var probesSnapshot = probeSources.ToArray();
                    var probeTasks = probesSnapshot.Select(p => p.Value.Run()).ToArray();

                    if (Task.WaitAll(probeTasks, HangReportTimeoutInMs, cancellationTokenSource.Token))
                    {
                        if (consecutiveHang)
                            Resurrected?.Invoke();
                        consecutiveHang = false;
                    }
                    else
                    {
                        // A probe is reported only if it is incomplete, its frame has not changed,
                        // and it is still subscribed, so a probe removed by SkipHangDetection
                        // during the wait is ignored.
                        var hangedProbes = probeTasks
                            .Select((t, i) => new { Index = i, t.IsCompleted })
                            .Where(o => !o.IsCompleted && probesSnapshot[o.Index].Value.StillOnTheSameFrame)
                            .Select(o => probesSnapshot[o.Index].Key)
                            .Where(key => probeSources.ContainsKey(key));

                        // Example: probes "a" and "b" both time out on a first hang, so Hanged
                        // receives "a | b"; later rounds stay silent until a round completes all
                        // probes.
                        if (!consecutiveHang && !CollectionsExtensions.IsEmpty(hangedProbes))
                        {
                            consecutiveHang = true;
                            FireHangDetection(CollectionsExtensions.StrCat(hangedProbes, " | "));
                        }
                    }
                }
            }

            /// <summary>
            /// A null probe, such as the one returned when nothing was registered, is ignored.
            /// </summary>
            public static void SubscribeHangProbe(string name, ProbeSource? probeSource) {
                if (probeSource is null) return;
                probeSources.TryAdd(name, probeSource);
            }

            /// <summary>
            /// Returns null when no probe is registered under the name.
            /// </summary>
            public static ProbeSource? UnsubscribeHangProbe(string name) {
                probeSources.TryRemove(name, out var lastProbeSource);
                return lastProbeSource;
            }

            private static readonly CancellationTokenSource cancellationTokenSource = new();
            private static readonly ConcurrentDictionary<string, ProbeSource> probeSources = new();
        }
        private static class MemoryWatcher
        {
            /// <summary>
            /// Weak references let the eSpaces be collected. Entries are never removed, so every
            /// eSpace loaded since Start is checked.
            /// </summary>
            private static readonly ConcurrentBag<WeakReference<ESpace>> loadedESpaces = new ();
            private static readonly TraceSwitch MemoryWatcherTrace = new OSTraceSwitch("MemoryWatcher");

            public static void Start()
            {
                if (FeaturesProvider.Values.EnableMemoryLeaksDetection)
                {
                    ESpaceInstances.ESpaceLoad += OnESpaceLoad;
                    ESpaceInstances.ESpaceUnload += OnESpaceUnload;
                }
            }

            /// <summary>
            /// Blocks the caller for at least the 10 second pause plus up to 10 seconds of GC wait
            /// before the load and unload handlers are detached.
            /// </summary>
            public static void Stop()
            {
                if (FeaturesProvider.Values.EnableMemoryLeaksDetection)
                {
                    CheckMemoryLeaks();
                    ESpaceInstances.ESpaceLoad -= OnESpaceLoad;
                    ESpaceInstances.ESpaceUnload -= OnESpaceUnload;
                }
            }

            private static void CheckMemoryLeaks()
            {
                var stopwatch = Stopwatch.StartNew();

                // Giving some time to the WebView cleanup process in case Studio was closed right before this method ran
                Thread.Sleep(TimeSpan.FromSeconds(10));

                try
                {
                    var taskRunner = TaskRunnerProvider.Instance;
                    var task = taskRunner.Run(() => {
                        MemoryWatcherTrace.StartOperation("Running GC");
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        MemoryWatcherTrace.EndOperation("Running GC");
                    });
                    // If the GC task does not finish within 10 seconds, the timeout is reported as
                    // a failure with count 0 and the leak check is skipped.
                    var success = task.Wait(TimeSpan.FromSeconds(10));

                    if (!success)
                    {
                        MemoryLeaked?.Invoke(0, null, "GC Timeout");
                        MemoryWatcherTrace.WriteLine("Timeout waiting for GC");

                        return;
                    }

                    MemoryWatcherTrace.WriteLine("Checking memory leaks");

                    var leakedObjects = new List<string>();
                    foreach(var eSpaceReference in loadedESpaces)
                    {
                        // An eSpace still reachable after a full GC but with IsLoaded false is
                        // counted as leaked; collected or still-loaded ones are not.
                        if (eSpaceReference.TryGetTarget(out var eSpace) && !eSpace.IsLoaded)
                        {
                            leakedObjects.Add(eSpace.Key.ToString());
                        }
                    }

                    stopwatch.Stop();
                    var leakedObjectsAsString = string.Join(", ", leakedObjects);
                    // Reported even when nothing leaked, with count 0 and an empty string.
                    MemoryLeaked?.Invoke(leakedObjects.Count, leakedObjectsAsString);
                    MemoryWatcherTrace.WriteLine($"Finished checking memory leaks in {stopwatch.Elapsed.TotalSeconds} seconds with a total of {leakedObjects.Count} zombie eSpace(s){(leakedObjects.Count > 0 ? ": " + leakedObjectsAsString : "")}.");
                } catch (Exception ex) {
                    MemoryLeaked?.Invoke(0, null, ex.ToString());
                    MemoryWatcherTrace.WriteLine("Error occurred: " + ex.ToString());
                }
            }

            private static void OnESpaceLoad(ESpace eSpace)
            {
                loadedESpaces.Add(new WeakReference<ESpace>(eSpace));
            }

            private static void OnESpaceUnload(ESpace eSpace)
            {
                // Only traced; the reference from OnESpaceLoad stays so that CheckMemoryLeaks can
                // test it later.
                MemoryWatcherTrace.WriteLine("Espace unloaded");
            }
        }

        /// <summary>
        /// leakedObjects is null and failureMessage is set when the check could not complete.
        /// </summary>
        public delegate void MemoryLeakDelegate(int leakedObjectsCount, string leakedObjects, string? failureMessage = null);
    }
}
