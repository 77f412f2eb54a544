using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ServiceStudio.Common.WeakReferences {
    /// <summary>
    /// A dictionary whose keys are held through weak references and compared by identity: an entry does not keep its
    /// key alive, and once the key is collected the entry can no longer be found. ClearDeadReferences drops those
    /// entries (and their values). Not thread-safe: callers lock around it.
    /// </summary>
    public class WeakReferenceDictionary<TKey, TValue> where TKey : class {
        private readonly Dictionary<int, List<KeyValuePair<WeakReference<TKey>, TValue>>> buckets = new();

        public bool TryGetValue(TKey key, out TValue value) {
            if (key == null) {
                throw new ArgumentNullException(nameof(key));
            }
            if (buckets.TryGetValue(RuntimeHelpers.GetHashCode(key), out var bucket)) {
                foreach (var entry in bucket) {
                    if (entry.Key.TryGetTarget(out var target) && ReferenceEquals(target, key)) {
                        value = entry.Value;
                        return true;
                    }
                }
            }
            value = default;
            return false;
        }

        /// <summary>
        /// Adds an entry; like Dictionary.Add, a key that is already present throws ArgumentException.
        /// </summary>
        public void Add(TKey key, TValue value) {
            if (TryGetValue(key, out _)) {
                throw new ArgumentException("An entry with the same key already exists.", nameof(key));
            }
            var hash = RuntimeHelpers.GetHashCode(key);
            if (!buckets.TryGetValue(hash, out var bucket)) {
                bucket = new List<KeyValuePair<WeakReference<TKey>, TValue>>();
                buckets.Add(hash, bucket);
            }
            bucket.Add(new KeyValuePair<WeakReference<TKey>, TValue>(new WeakReference<TKey>(key), value));
        }

        /// <summary>
        /// Removes the entries whose key has been collected.
        /// </summary>
        public void ClearDeadReferences() {
            var emptyBuckets = new List<int>();
            foreach (var pair in buckets) {
                pair.Value.RemoveAll(entry => !entry.Key.TryGetTarget(out _));
                if (pair.Value.Count == 0) {
                    emptyBuckets.Add(pair.Key);
                }
            }
            foreach (var hash in emptyBuckets) {
                buckets.Remove(hash);
            }
        }
    }
}
