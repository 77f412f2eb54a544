/*
 * Entries live in a Dictionary for lookups and, in parallel, in a List of keys that sets the
 * enumeration order. Every add, set, remove and clear updates both, so they hold the same keys.
 * Enumeration, Keys, Values and CopyTo walk the list and look each value up in the dictionary.
 * Removing a key costs a linear search of the list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// A dictionary that enumerates its entries (Members, Keys, Values) in the order they were
    /// added, so that work driven by it runs in a stable order.
    /// </summary>
    public class OrderRespectingDictionary<TKey, TValue> : IDictionary<TKey, TValue> {

        private readonly Dictionary<TKey, TValue> dictionary;
        /// <summary>
        /// Holds each key once, where it was first added; it must match the dictionary's keys, or
        /// Members throws KeyNotFoundException on a key that is no longer there.
        /// </summary>
        private readonly List<TKey> order = new List<TKey>();

        public OrderRespectingDictionary() : this(null) {
        }

        /// <summary>
        /// A null comparer makes the Dictionary use the default equality comparer for TKey.
        /// </summary>
        public OrderRespectingDictionary(IEqualityComparer<TKey> comparer) {
            dictionary = new Dictionary<TKey, TValue>(comparer);
        }

        /// <summary>
        /// The entries in insertion order.
        /// </summary>
        public IEnumerable<KeyValuePair<TKey, TValue>> Members {
            get { return order.Select(key => new KeyValuePair<TKey, TValue>(key, dictionary[key])); }
        }

        public ICollection<TKey> Keys {
            // A read-only wrapper over the live list, so it shows later additions and removals.
            get { return order.AsReadOnly(); }
        }

        public ICollection<TValue> Values {
            // A copy made at the time of the call, unlike Keys.
            get { return order.Select(key => dictionary[key]).ToList().AsReadOnly(); }
        }

        public int Count {
            get { return dictionary.Count; }
        }

        public bool IsReadOnly {
            get { return false; }
        }

        /// <summary>
        /// Setting an existing key replaces its value and keeps its place.
        /// </summary>
        public TValue this[TKey key] {
            get { return dictionary[key]; }
            set {
                if (!dictionary.ContainsKey(key)) {
                    order.Add(key);
                }
                dictionary[key] = value;
            }
        }

        public void Add(TKey key, TValue value) {
            // Dictionary.Add runs first, so a duplicate key throws before the key is appended and
            // the two collections stay in step.
            dictionary.Add(key, value);
            order.Add(key);
        }

        public bool ContainsKey(TKey key) {
            return dictionary.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out TValue value) {
            return dictionary.TryGetValue(key, out value);
        }

        public bool Remove(TKey key) {
            if (!dictionary.Remove(key)) {
                return false;
            }
            var comparer = dictionary.Comparer;
            // Searches with the dictionary's own comparer, so a key that is equal but not the same
            // instance is found; the index can't be -1 because the key was just removed from the
            // dictionary.
            order.RemoveAt(order.FindIndex(k => comparer.Equals(k, key)));
            return true;
        }

        public void Clear() {
            dictionary.Clear();
            order.Clear();
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) {
            return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
            foreach (var member in Members) {
                array[arrayIndex++] = member;
            }
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) {
            // The Contains check means a key stored with a different value is left in place.
            return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item) && Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
            return Members.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
