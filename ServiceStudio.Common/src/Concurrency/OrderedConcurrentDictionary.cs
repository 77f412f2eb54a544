/*
 * Wraps a plain Dictionary behind a ReaderWriterLockSlim: lookups and counts share the read lock,
 * while adds, sets, removes and Clear take the write lock. Keys, Values and enumeration copy the
 * contents into lists while the read lock is held and return those copies. Callers then iterate
 * without holding the lock and never see later changes. Locking goes through the
 * ExecuteWithReadLock and ExecuteWithWriteLock helpers, which release the lock in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace ServiceStudio.Common.Concurrency {
    /// <summary>
    /// A thread-safe dictionary implementation using a ReaderWriterLockSlim to protect access to an inner dictionary.
    /// </summary>
    public class OrderedConcurrentDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IReadOnlyDictionary<TKey, TValue> {
        private readonly Dictionary<TKey, TValue> innerDictionary = new Dictionary<TKey, TValue>();
        /// <summary>
        /// Created with the default recursion policy, so a delegate running under one of the
        /// helpers must not call back into this dictionary on the same thread, or
        /// ReaderWriterLockSlim throws LockRecursionException.
        /// </summary>
        private readonly ReaderWriterLockSlim lockObject = new ReaderWriterLockSlim();

        public TValue this[TKey key] {
            // As with Dictionary, reading a missing key throws KeyNotFoundException, while setting
            // one inserts or overwrites.
            get => ExecuteWithReadLock(() => innerDictionary[key]);
            set => ExecuteWithWriteLock(() => innerDictionary[key] = value);
        }

        public int Count => ExecuteWithReadLock(() => innerDictionary.Count);

        public ICollection<TKey> Keys => ExecuteWithReadLock(() => new ReadOnlyCollection<TKey>(innerDictionary.Keys.ToList()));

        public ICollection<TValue> Values => ExecuteWithReadLock(() => new ReadOnlyCollection<TValue>(innerDictionary.Values.ToList()));

        public bool IsReadOnly => false;

        public void Add(TKey key, TValue value) {
            // A duplicate key makes Dictionary.Add throw ArgumentException; the helper's finally
            // still releases the write lock.
            ExecuteWithWriteLock(() => innerDictionary.Add(key, value));
        }

        public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        public void Clear() {
            ExecuteWithWriteLock(() => innerDictionary.Clear());
        }

        public bool Contains(KeyValuePair<TKey, TValue> item) {
            return ExecuteWithReadLock(() => innerDictionary.Contains(item));
        }

        public bool ContainsKey(TKey key) {
            return ExecuteWithReadLock(() => innerDictionary.ContainsKey(key));
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
            ExecuteWithReadLock(() => {
                if (array == null) {
                    throw new ArgumentNullException(nameof(array));
                }

                if (arrayIndex < 0) {
                    throw new ArgumentOutOfRangeException(nameof(arrayIndex), "Array index cannot be negative.");
                }

                // Checks that there is room for every entry. With an array of length 5, arrayIndex
                // 3 and 3 entries, 5 - 3 = 2 is less than 3, so it throws before anything is
                // written.
                if (array.Length - arrayIndex < innerDictionary.Count) {
                    throw new ArgumentException("Destination array is not large enough to copy all elements.");
                }

                int i = arrayIndex;
                foreach (var kvp in innerDictionary) {
                    array[i++] = new KeyValuePair<TKey, TValue>(kvp.Key, kvp.Value);
                }
            });
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
            return ExecuteWithReadLock(() => innerDictionary.ToList()).GetEnumerator();
        }

        public bool Remove(TKey key) {
            return ExecuteWithWriteLock(() => innerDictionary.Remove(key));
        }

        public bool Remove(KeyValuePair<TKey, TValue> item) {
            // Removes only when the key exists and its stored value equals item.Value under the
            // default comparer. The lookup and the removal happen under one write lock, so no
            // other writer can change the value between them.
            return ExecuteWithWriteLock(() =>
                innerDictionary.TryGetValue(item.Key, out var value) &&
                EqualityComparer<TValue>.Default.Equals(value, item.Value) &&
                innerDictionary.Remove(item.Key));
        }

        public bool TryGetValue(TKey key, out TValue value) {
            // Locks directly instead of using ExecuteWithReadLock because a lambda cannot assign
            // the out parameter value.
            lockObject.EnterReadLock();
            try {
                return innerDictionary.TryGetValue(key, out value);
            }
            finally {
                lockObject.ExitReadLock();
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        IEnumerable<TKey> IReadOnlyDictionary<TKey, TValue>.Keys => Keys;

        IEnumerable<TValue> IReadOnlyDictionary<TKey, TValue>.Values => Values;

        private T ExecuteWithReadLock<T>(Func<T> operation) {
            lockObject.EnterReadLock();
            try {
                return operation();
            }
            finally {
                lockObject.ExitReadLock();
            }
        }

        private void ExecuteWithReadLock(Action operation) {
            ExecuteWithReadLock(() => {
                operation();
                return true;
            });
        }

        private T ExecuteWithWriteLock<T>(Func<T> operation) {
            lockObject.EnterWriteLock();
            try {
                return operation();
            }
            finally {
                lockObject.ExitWriteLock();
            }
        }

        private void ExecuteWithWriteLock(Action operation) {
            ExecuteWithWriteLock(() => {
                operation();
                return true;
            });
        }
    }
}
