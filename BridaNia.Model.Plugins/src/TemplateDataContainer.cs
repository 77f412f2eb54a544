/*
 * String-keyed store for template data that falls back to ValueResolver for keys it does not hold.
 * Lookups through TryGetValue, ContainsKey or the indexer call the resolver on a miss and keep any
 * non-null result, so later lookups and enumeration see it. The key and value listings, Contains
 * and CopyTo throw InvalidOperationException. Count and enumeration cover only entries that were
 * added or already resolved.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BridaNia.Model.Plugins
{
    public sealed class TemplateDataContainer : IDictionary<string, object>
    {
        private readonly Dictionary<string, object> dataContainer = new Dictionary<string, object>();

        public Func<string, object> ValueResolver { get; set; }

        public void Add(string key, object value)
        {
            // Throws when the key is already present, including a key cached earlier by a resolver
            // lookup.
            dataContainer.Add(key, value);
        }

        public bool ContainsKey(string key)
        {
            // May call the resolver and cache its result as a side effect.
            object dummy;
            return TryGetValue(key, out dummy);
        }

        public ICollection<string> Keys
        {
            get { throw new InvalidOperationException(); }
        }

        public bool Remove(string key)
        {
            return dataContainer.Remove(key);
        }

        public bool TryGetValue(string key, out object value)
        {
            if (dataContainer.TryGetValue(key, out value))
            {
                return true;
            }

            value = null;

            if (ValueResolver != null)
            {
                value = ValueResolver(key);
                // A null result is not cached, so the resolver runs again for that key next time.
                // A stored null value, by contrast, is found above and reported as present.
                if (value != null)
                {
                    dataContainer.Add(key, value);
                }
            }

            return value != null;
        }

        public ICollection<object> Values
        {
            get { throw new InvalidOperationException(); }
        }

        public object this[string key]
        {
            // Returns null for a missing key instead of throwing KeyNotFoundException, and the
            // setter overwrites any existing entry.
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set { dataContainer[key] = value; }
        }

        public void Add(KeyValuePair<string, object> item)
        {
            dataContainer.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            dataContainer.Clear();
        }

        public bool Contains(KeyValuePair<string, object> item)
        {
            throw new InvalidOperationException();
        }

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            throw new InvalidOperationException();
        }

        public int Count
        {
            get { return dataContainer.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(KeyValuePair<string, object> item)
        {
            return dataContainer.Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return dataContainer.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return dataContainer.GetEnumerator();
        }
    }
}
