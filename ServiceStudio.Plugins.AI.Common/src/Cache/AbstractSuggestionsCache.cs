/*
 * Caches suggestion requests as tasks keyed by GetKey of their context, so repeated requests with
 * the same key share one pending or finished task. AddIfMissing starts a request through the
 * supplied getter when nothing usable is cached, stamps the entry's access time, then runs
 * Cleanup, which drops failed or obsolete entries and evicts by access time. TryGet only reads.
 * Both hand back the task wrapped by HandleResult, so a failing request sends an error event with
 * its context, and an exception inside either method yields a task with a null result.
 */
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Utils;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Concurrency;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI.Telemetry;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;

namespace ServiceStudio.Plugins.AI.Common.Cache {
    public abstract class AbstractSuggestionsCache<TApplicableType, TKeyType, TSuggestionType> : ISuggestionsCache<TApplicableType, TSuggestionType> {
        private const string ErrorEventName = "Error";

        /// <summary>
        /// Entry pairing a request's task with the context it was made for, so Cleanup's
        /// obsolescence predicate can judge it; LastAccessTime starts at creation and drives size
        /// eviction.
        /// </summary>
        private class CacheValue {
            public readonly TApplicableType Context;
            public readonly Task<Results<TSuggestionType>> ResultsTask;
            public DateTime LastAccessTime { get; set; } = DateTime.Now;

            public CacheValue(TApplicableType context, Task<Results<TSuggestionType>> resultsTask) {
                Context = context;
                ResultsTask = resultsTask;
            }
        }

        /// <summary>
        /// When the count exceeds this value, Cleanup evicts only one entry per call, the least
        /// recently accessed.
        /// </summary>
        protected abstract int CacheSize { get; }

        protected abstract TKeyType GetKey(TApplicableType applicableType);
        protected abstract TelemetryParameters GetContextForTroubleshooting(TApplicableType context);

        private readonly ServiceStudio.PluginAPI.Telemetry.Telemetry telemetry;
        private readonly string eventEmitterNameForTelemetry;
        private readonly TelemetryParameters engineSpecificTelemetryParameters;

        /// <summary>
        /// Keyed by GetKey, so contexts with equal keys share one entry, and the context stored
        /// first stays until the entry is replaced.
        /// </summary>
        private readonly ConcurrentDictionary<TKeyType, CacheValue> storage = new();

        public AbstractSuggestionsCache(ServiceStudio.PluginAPI.Telemetry.Telemetry telemetry, string eventEmitterNameForTelemetry, TelemetryParameters engineSpecificTelemetryParameters = null) {
            this.telemetry = telemetry;
            this.eventEmitterNameForTelemetry = eventEmitterNameForTelemetry;
            this.engineSpecificTelemetryParameters = engineSpecificTelemetryParameters;
        }

        private void Cleanup() => Cleanup(null);

        /// <summary>
        /// Collects keys with ToList before removing, then removes every entry whose task
        /// ShouldDiscardTask rejects or whose context the optional predicate marks obsolete. Only
        /// after that is size checked: with CacheSize 2 and three live entries accessed at t1 &lt;
        /// t2 &lt; t3, the t1 entry goes.
        /// </summary>
        protected virtual void Cleanup(Func<TApplicableType, bool> isCachedItemObsolete = null) {
            storage.Where(c => ShouldDiscardTask(c.Value.ResultsTask) || ( isCachedItemObsolete != null && isCachedItemObsolete(c.Value.Context))).Select(c => c.Key).ToList().ForEach(k => storage.TryRemove(k, out _));

            if (storage.Count > CacheSize) {
                var entry = storage.OrderBy(entry => entry.Value.LastAccessTime).First();
                storage.TryRemove(entry.Key, out _);
            }
        }

        /// <summary>
        /// Pending tasks are kept; canceled, faulted, or completed tasks whose results report
        /// Failed() are dropped, so the next AddIfMissing for that key starts a new request.
        /// Reading Result here cannot block because the status is already RanToCompletion.
        /// </summary>
        protected virtual bool ShouldDiscardTask(Task<Results<TSuggestionType>> task) {
            return task.IsCanceled || task.IsFaulted || (task.Status == TaskStatus.RanToCompletion && task.Result.Failed());
        }

        public Task<Results<TSuggestionType>> AddIfMissing(TApplicableType applicableType, Func<Task<Results<TSuggestionType>>> suggestionGetter) => Safe.Function(
            () => {
                // A cached task that ShouldDiscardTask rejects is replaced by a new request. The
                // factories may run more than once under contention, so suggestionGetter can start
                // a request that is then thrown away.
                var value = storage.AddOrUpdate(GetKey(applicableType), _ => new CacheValue(applicableType, suggestionGetter()),
                    (_, cached) => ShouldDiscardTask(cached.ResultsTask) ? new CacheValue(applicableType, suggestionGetter()) : cached);
                // Touching the entry before Cleanup makes it the newest, so with a positive
                // CacheSize the size eviction falls on an older entry.
                value.LastAccessTime = DateTime.Now;
                Cleanup();
                return HandleResult(value.ResultsTask, applicableType);
            }).OnError(_ => Task.FromResult<Results<TSuggestionType>>(null)).ExecuteWithSilentErrorHandling(GetType().Name);

        public Task<Results<TSuggestionType>> TryGet(TApplicableType applicableType) => Safe.Function(
            () => {
                // A miss starts no request and returns a completed task with a null result; no
                // Cleanup runs on this path.
                if (storage.TryGetValue(GetKey(applicableType), out var cached)) {
                    cached.LastAccessTime = DateTime.Now;
                    return HandleResult(cached.ResultsTask, applicableType);
                }
                return Task.FromResult<Results<TSuggestionType>>(null);
            }).OnError(_ => Task.FromResult<Results<TSuggestionType>>(null)).ExecuteWithSilentErrorHandling(GetType().Name);

        /// <summary>
        /// Each caller gets the cached task wrapped separately, so error telemetry carries that
        /// caller's context.
        /// </summary>
        private Task<Results<TSuggestionType>> HandleResult(Task<Results<TSuggestionType>> result, TApplicableType context) {
            return result.WithSilentErrorHandling(eventEmitterNameForTelemetry, exc => SendErrorTelemetry(exc, context));
        }

        private void SendErrorTelemetry(Exception exception, TApplicableType context) {
            var telemetryParams = new TelemetryParameters() {
                { "msg", exception.GetFlattenedErrorMessage() }
            };
            var contextTelemetryParams = GetContextForTroubleshooting(context);
            // Merges the engine-specific parameters, then the message, then the context's
            // troubleshooting parameters into one Error event.
            telemetry.Event(ErrorEventName, eventEmitterNameForTelemetry, engineSpecificTelemetryParameters.Merge(telemetryParams).Merge(contextTelemetryParams));
        }
    }
}
