/*
 * Wraps a ConcurrentDictionary behind IDictionary and exposes entries as DictionaryEntry objects,
 * with Add methods taking a key and value or a DictionaryEntry. Each operation is a single call on
 * the concurrent dictionary, so concurrent reads and writes are allowed. Enumeration order is
 * unspecified.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

using BridaNia.RuntimeCommon;

namespace ServiceStudio.UserSettings
{
    /// <summary>
    /// A thread-safe serializable dictionary.
    /// </summary>
    public sealed class SerializableDictionary<TKey, TValue> : IEnumerable<DictionaryEntry<TKey, TValue>>
    {
        /// <summary>
        /// Always a ConcurrentDictionary. The IDictionary methods it exposes throw on a duplicate
        /// Add and on indexing a missing key.
        /// </summary>
        private IDictionary<TKey, TValue> dictionary;
        public SerializableDictionary()
        {
            dictionary = new ConcurrentDictionary<TKey, TValue>();
        }


        /// <summary>
        /// Goes through IDictionary.Add, which throws ArgumentException for a key already present.
        /// The indexer setter overwrites instead.
        /// </summary>
        public void Add(DictionaryEntry<TKey, TValue> entry)
        {
            dictionary.Add(entry.Key, entry.Value);
        }

        public void Add(TKey key, TValue value)
        {
            Add(new DictionaryEntry<TKey, TValue>(key, value));
        }

        public TValue GetValueOrDefault(TKey key)
        {
            return dictionary.GetValueOrDefault(key);
        }

        public bool TryGetValue(TKey key, out TValue result)
        {
            return dictionary.TryGetValue(key, out result);
        }

        #region IEnumerable<DictionaryEntry<TKey,TValue>> Members

        /// <summary>
        /// Creates a new DictionaryEntry for each pair, so changing a yielded entry does not change
        /// the stored value. Entries may reflect writes made during enumeration.
        /// </summary>
        public IEnumerator<DictionaryEntry<TKey, TValue>> GetEnumerator()
        {
            return dictionary.Select(entry => new DictionaryEntry<TKey, TValue>(entry.Key, entry.Value)).GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Get throws KeyNotFoundException for a missing key. Set adds the key or replaces its
        /// value.
        /// </summary>
        public TValue this[TKey key]
        {
            get { return dictionary[key]; }
            set { dictionary[key] = value; }
        }

        public bool Remove(TKey key)
        {
            return dictionary.Remove(key);
        }

        public bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }

        public IEnumerable<TValue> Values
        {
            get { return dictionary.Values; }
        }

        public void Clear()
        {
            dictionary.Clear();
        }
    }
}
