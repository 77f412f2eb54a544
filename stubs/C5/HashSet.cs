// Stand-in for the C5 collections (the code's own variant), written from the project's callers:
// an unordered set kept in hash buckets (item hash -> items). Keyed subclasses find an item by the
// hash of its key, since the model's items hash as their keys.
using System;
using System.Linq;
using SCG = System.Collections.Generic;

namespace C5
{
    public class HashSet<T> : CollectionBase<T>, ICollection<T>
    {
        private readonly SCG.IEqualityComparer<T> itemEquality;
        private SCG.Dictionary<int, SCG.List<T>> buckets;
        private int count;

        public HashSet() : this(16, null) { }
        public HashSet(int capacity) : this(capacity, null) { }

        public HashSet(int capacity, SCG.IEqualityComparer<T> itemequalityComparer)
        {
            itemEquality = itemequalityComparer ?? SCG.EqualityComparer<T>.Default;
            buckets = new SCG.Dictionary<int, SCG.List<T>>(Math.Max(capacity, 0));
        }

        private int HashOf(T item) => item == null ? 0 : itemEquality.GetHashCode(item);

        /// <summary>The bucket holding the item and its place there, or false.</summary>
        private bool Locate(T item, out SCG.List<T> bucket, out int position)
        {
            if (buckets.TryGetValue(HashOf(item), out bucket))
            {
                for (position = 0; position < bucket.Count; position++)
                    if (itemEquality.Equals(bucket[position], item))
                        return true;
            }
            position = -1;
            return false;
        }

        private void RemoveFromBucket(int hash, SCG.List<T> bucket, int position)
        {
            T item = bucket[position];
            bucket.RemoveAt(position);
            if (bucket.Count == 0)
                buckets.Remove(hash);
            count--;
            stamp++;
            RaiseItemsRemoved(item, 1);
            RaiseCollectionChanged();
        }

        protected override SCG.IEnumerable<T> Items()
        {
            foreach (var bucket in buckets.Values)
                foreach (var item in bucket)
                    yield return item;
        }

        /// <summary>
        /// Finds the item whose hash equals the key's hash and that the comparer matches with the key.
        /// The items must hash as their keys. On a miss, item is the default.
        /// </summary>
        protected bool FindByKey<K>(K key, Func<K, T, bool> keyItemEqualityComparer, out T item)
        {
            if (buckets.TryGetValue(key == null ? 0 : key.GetHashCode(), out var bucket))
            {
                foreach (var candidate in bucket)
                {
                    if (keyItemEqualityComparer(key, candidate))
                    {
                        item = candidate;
                        return true;
                    }
                }
            }
            item = default(T);
            return false;
        }

        /// <summary>Removes the item that FindByKey would find, raising the removal events.</summary>
        protected bool RemoveByKey<K>(K key, Func<K, T, bool> keyItemEqualityComparer, out T item)
        {
            int hash = key == null ? 0 : key.GetHashCode();
            if (buckets.TryGetValue(hash, out var bucket))
            {
                for (int i = 0; i < bucket.Count; i++)
                {
                    if (keyItemEqualityComparer(key, bucket[i]))
                    {
                        item = bucket[i];
                        RemoveFromBucket(hash, bucket, i);
                        return true;
                    }
                }
            }
            item = default(T);
            return false;
        }

        public override int Count => count;

        public virtual bool IsReadOnly => false;

        /// <summary>Adds the item unless an equal one is there already; false in that case.</summary>
        public bool Add(T item)
        {
            int hash = HashOf(item);
            if (Locate(item, out var bucket, out _))
                return false;
            if (bucket == null)
                buckets[hash] = bucket = new SCG.List<T>(1);
            bucket.Add(item);
            count++;
            stamp++;
            RaiseItemsAdded(item, 1);
            RaiseCollectionChanged();
            return true;
        }

        void SCG.ICollection<T>.Add(T item) => Add(item);

        public void AddAll<U>(SCG.IEnumerable<U> items) where U : T
        {
            foreach (var item in items.ToList())
                Add(item);
        }

        public bool Contains(T item) => Locate(item, out _, out _);

        /// <summary>On a match, the argument is replaced by the stored item.</summary>
        public bool Find(ref T item)
        {
            if (!Locate(item, out var bucket, out int position))
                return false;
            item = bucket[position];
            return true;
        }

        /// <summary>Finds the stored equal item (true), or adds the item (false).</summary>
        public bool FindOrAdd(ref T item)
        {
            if (Find(ref item))
                return true;
            Add(item);
            return false;
        }

        public bool Remove(T item)
        {
            if (!Locate(item, out var bucket, out int position))
                return false;
            RemoveFromBucket(HashOf(item), bucket, position);
            return true;
        }

        public void Clear()
        {
            int removed = count;
            if (removed == 0)
                return;
            buckets.Clear();
            count = 0;
            stamp++;
            RaiseCollectionCleared(removed);
            RaiseCollectionChanged();
        }

        /// <summary>A copy of the same runtime type holding the same items, with no event handlers.</summary>
        public virtual object Clone()
        {
            var clone = (HashSet<T>)MemberwiseClone();
            clone.ClearEventHandlers();
            clone.buckets = new SCG.Dictionary<int, SCG.List<T>>(buckets.Count);
            foreach (var pair in buckets)
                clone.buckets.Add(pair.Key, new SCG.List<T>(pair.Value));
            return clone;
        }
    }
}
