using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Common.Concurrency.Tracking {
    public class LockAnalyser : IDisposable {
        private readonly ConcurrentDictionary<Pair<string, string>, byte> deadlockCandidates;
        private readonly ConcurrentBag<string> errors;

        public LockAnalyser() {
            deadlockCandidates = new ConcurrentDictionary<Pair<string, string>, byte>();
            errors = new ConcurrentBag<string>();
            LockTracker.OnLocksReported += OnLocksReported;
            LockTracker.OnInvalidStateDetected += OnInvalidStateDetected;
        }

        public void Dispose() {
            LockTracker.OnLocksReported -= OnLocksReported;
            LockTracker.OnInvalidStateDetected -= OnInvalidStateDetected;
        }


        /// <summary>
        /// The first entry is the lock just requested and the rest are those already held; each
        /// held-to-requested order is recorded as a graph edge.
        /// </summary>
        private void OnLocksReported(IEnumerable<LockInfo> currentLockStack) {
            // if 0 or 1 locks are currently held, there's no deadlock scenario
            if (!currentLockStack.CountBiggerThan(1))
                return;

            // extract only the Id of the locks being held
            var lockIds = currentLockStack.Select(li => li.LockId);

            // topLockId is the lock being tentatively requested/acquired
            var topLockId = lockIds.First();
            // the locks acquired prior to requesting topLockId. this is an IEnumerable<string>, not just a single string
            var allReqLockIdsPreceding = lockIds.Skip(1);
            // if the tentatively requested lock is also being held, it means it is held with Rentrancy, and this is thus no lock cycle
            if (allReqLockIdsPreceding.Contains(topLockId))
                return;
            
            // for each of the preceding lock ids other lock ids (excluding topLockId because it was already handled above, when testing for contains within preceding Ids)
            allReqLockIdsPreceding
                .Where(lockId => lockId != topLockId)
                .Select(id => Pair.Create(id, topLockId))
                .Apply(lockSeq => deadlockCandidates.TryAdd(lockSeq, 0));
        }

        /// <summary>
        /// Builds an adjacency map from each lock to the locks requested while it was held; for
        /// example, the edges A to B and B to A form the cycle {A, B}.
        /// </summary>
        public IEnumerable<IEnumerable<string>> GetPossibleDeadlocks() {
            var deadlockGraph = deadlockCandidates
                .GroupBy(
                    kvp => kvp.Key.First,
                    kvp => kvp.Key.Second
                )
                .ToDictionary(kvp => kvp.Key, kvp => kvp.ToArray().AsEnumerable());

            var resultSet = new List<IEnumerable<string>>();
            
            foreach (var key in deadlockGraph.Keys) {
                // A new visited set per start lock; each cycle is found once per member lock and
                // deduplicated below.
                resultSet.AddRange(GetLockCycles(key, key, deadlockGraph, new HashSet<string>()));
            }

            // Members are sorted and joined with "|" so that rotations of one cycle collapse into
            // one result.
            return resultSet.Select(r => r.OrderBy(l => l)).Distinct(r => string.Join("|", r));
        }

        private static IEnumerable<IEnumerable<string>> GetLockCycles(string currentLockId, string targetLockId,
            IDictionary<string, IEnumerable<string>> lockGraph, HashSet<string> visited) {
            // Reaching the start lock again closes a cycle; reaching any other visited lock is a
            // dead end, which ends the search.
            if (visited.Contains(currentLockId)) {
                if (currentLockId == targetLockId) {
                    return visited.ToArray().ToEnumerable();
                }
                else
                    return Enumerable.Empty<IEnumerable<string>>();
            }

            // Copied per call so that sibling branches don't see each other's visited locks.
            var newVisited = new HashSet<string>(visited);

            newVisited.Add(currentLockId);

            if (lockGraph.ContainsKey(currentLockId))
                return lockGraph[currentLockId].SelectMany(nextLockId =>
                    GetLockCycles(nextLockId, targetLockId, lockGraph, newVisited));
            else {
                return Enumerable.Empty<IEnumerable<string>>();
            }
        }

        public IEnumerable<string> GetErrors() {
            return errors;
        }

        private void OnInvalidStateDetected(string errorMessage) {
            // The reporting thread id is prefixed, because the events can come from any thread.
            errors.Add($"[{Thread.CurrentThread.ManagedThreadId}] {errorMessage}");
        }
    }
}
