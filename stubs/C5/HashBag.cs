// Stand-in for the C5 collections (the code's own variant), written from the project's callers:
// a multiset that counts how many copies of each item it holds.
using System;
using System.Linq;
using SCG = System.Collections.Generic;

namespace C5
{
    public class HashBag<T> : CollectionBase<T>, ICollection<T>
    {
        /// <summary>One distinct item (the first copy added) and its number of copies.</summary>
        private sealed class Counted
        {
            public T Item;
            public int Copies;
        }

        private readonly SCG.IEqualityComparer<T> itemEquality;
        private SCG.Dictionary<int, SCG.List<Counted>> buckets = new SCG.Dictionary<int, SCG.List<Counted>>();
        private int count;

        public HashBag() : this(null) { }

        public HashBag(SCG.IEqualityComparer<T> itemequalityComparer)
        {
            itemEquality = itemequalityComparer ?? SCG.EqualityComparer<T>.Default;
        }

        private int HashOf(T item) => item == null ? 0 : itemEquality.GetHashCode(item);

        private Counted Locate(T item)
        {
            if (buckets.TryGetValue(HashOf(item), out var bucket))
                foreach (var counted in bucket)
                    if (itemEquality.Equals(counted.Item, item))
                        return counted;
            return null;
        }

        protected override SCG.IEnumerable<T> Items()
        {
            foreach (var bucket in buckets.Values)
                foreach (var counted in bucket)
                    for (int i = 0; i < counted.Copies; i++)
                        yield return counted.Item;
        }

        public override int Count => count;

        public bool IsEmpty => count == 0;

        public virtual bool IsReadOnly => false;

        /// <summary>Adds one more copy of the item; always true.</summary>
        public bool Add(T item)
        {
            var counted = Locate(item);
            if (counted == null)
            {
                int hash = HashOf(item);
                if (!buckets.TryGetValue(hash, out var bucket))
                    buckets[hash] = bucket = new SCG.List<Counted>(1);
                bucket.Add(new Counted { Item = item, Copies = 1 });
            }
            else
            {
                counted.Copies++;
            }
            count++;
            stamp++;
            RaiseItemsAdded(item, 1);
            RaiseCollectionChanged();
            return true;
        }

        void SCG.ICollection<T>.Add(T item) => Add(item);

        public void AddAll<U>(SCG.IEnumerable<U> items) where U : T
        {
            // Calls Add once per item, so adding n items raises n ItemsAdded events and also n
            // CollectionChanged events, unlike C5's HashBag.AddAll, which raises one
            // CollectionChanged after the whole batch.
            foreach (var item in items.ToList())
                Add(item);
        }

        public bool Contains(T item) => Locate(item) != null;

        /// <summary>Removes one copy of the item; false when there is none.</summary>
        public bool Remove(T item)
        {
            var counted = Locate(item);
            if (counted == null)
                return false;
            T stored = counted.Item;
            if (--counted.Copies == 0)
            {
                int hash = HashOf(item);
                var bucket = buckets[hash];
                bucket.Remove(counted);
                if (bucket.Count == 0)
                    buckets.Remove(hash);
            }
            count--;
            stamp++;
            RaiseItemsRemoved(stored, 1);
            RaiseCollectionChanged();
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

        /// <summary>Each distinct item with its number of copies.</summary>
        public ICollectionValue<KeyValuePair<T, int>> ItemMultiplicities()
        {
            var result = new ArrayList<KeyValuePair<T, int>>();
            foreach (var bucket in buckets.Values)
                foreach (var counted in bucket)
                    result.Add(new KeyValuePair<T, int>(counted.Item, counted.Copies));
            return result;
        }

        public object Clone()
        {
            var clone = new HashBag<T>(itemEquality);
            foreach (var item in Items())
                clone.Add(item);
            return clone;
        }
    }
}
