// Stand-in for the C5 collections (the code's own variant), written from the project's callers:
// a hash dictionary that enumerates its entries as C5 key/value pairs.
using SCG = System.Collections.Generic;

namespace C5
{
    public class HashDictionary<K, V> : SCG.IEnumerable<KeyValuePair<K, V>>
    {
        private readonly SCG.Dictionary<K, V> entries;

        public HashDictionary() : this(null) { }

        public HashDictionary(SCG.IEqualityComparer<K> keyequalityComparer)
        {
            entries = new SCG.Dictionary<K, V>(keyequalityComparer);
        }

        public int Count => entries.Count;

        /// <summary>Reading a missing key throws NoSuchItemException; writing adds or replaces.</summary>
        public V this[K key]
        {
            get => entries.TryGetValue(key, out var value) ? value : throw new NoSuchItemException("Key '" + key + "' not found");
            set => entries[key] = value;
        }

        public bool Contains(K key) => entries.ContainsKey(key);

        public bool Find(K key, out V value) => entries.TryGetValue(key, out value);

        public void Add(K key, V value) => entries.Add(key, value);

        public bool Remove(K key) => entries.Remove(key);

        public void Clear() => entries.Clear();

        public SCG.IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            foreach (var pair in entries)
                yield return new KeyValuePair<K, V>(pair.Key, pair.Value);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
