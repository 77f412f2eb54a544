// Stand-in for the C5 collections (the code's own variant), written from the project's callers:
// the key/value pair that dictionaries, bags and keyed list lookups hand out.
using System;
using SCG = System.Collections.Generic;

namespace C5
{
    public struct KeyValuePair<K, V> : IEquatable<KeyValuePair<K, V>>
    {
        public K Key;
        public V Value;

        public KeyValuePair(K key, V value)
        {
            Key = key;
            Value = value;
        }

        public bool Equals(KeyValuePair<K, V> other)
        {
            return SCG.EqualityComparer<K>.Default.Equals(Key, other.Key)
                && SCG.EqualityComparer<V>.Default.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is KeyValuePair<K, V> other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Key, Value);
        }

        public override string ToString()
        {
            return "(" + Key + ", " + Value + ")";
        }
    }
}
