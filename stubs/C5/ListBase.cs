// Stand-in for the C5 collections (the code's own variant), written from the project's callers:
// the list that ArrayList, HashedArrayList, LinkedList and HashedLinkedList are made of. Items sit
// in one array in list order; the hashed kinds also keep a hash index (item hash -> entries), which
// gives constant-time Contains and IndexOf and lets keyed subclasses find an item by the hash of
// its key, since the model's items hash as their keys.
using System;
using System.Linq;
using SCG = System.Collections.Generic;

namespace C5
{
    public abstract class ListBase<T> : CollectionBase<T>, IList<T>
    {
        /// <summary>One stored item and its current position in the list.</summary>
        private sealed class Entry
        {
            public T Item;
            public int Index;
        }

        private readonly SCG.IEqualityComparer<T> itemEquality;
        private readonly bool hashed;
        private SCG.List<Entry> entries;
        private SCG.Dictionary<int, SCG.List<Entry>> buckets;

        protected ListBase(bool hashed, int capacity)
        {
            this.hashed = hashed;
            // Items are always compared with the default comparer here, while C5's lists can also
            // be given an equality comparer of their own.
            itemEquality = SCG.EqualityComparer<T>.Default;
            entries = new SCG.List<Entry>(Math.Max(capacity, 0));
            if (hashed)
                buckets = new SCG.Dictionary<int, SCG.List<Entry>>(Math.Max(capacity, 0));
        }

        #region storage

        private int HashOf(T item) => item == null ? 0 : itemEquality.GetHashCode(item);

        private Entry FindEntry(T item)
        {
            if (hashed)
            {
                if (buckets.TryGetValue(HashOf(item), out var bucket))
                    foreach (var entry in bucket)
                        if (itemEquality.Equals(entry.Item, item))
                            return entry;
                return null;
            }
            foreach (var entry in entries)
                if (itemEquality.Equals(entry.Item, item))
                    return entry;
            return null;
        }

        private void Renumber(int from)
        {
            for (int i = from; i < entries.Count; i++)
                entries[i].Index = i;
        }

        private void AddToIndex(Entry entry)
        {
            if (!hashed)
                return;
            int hash = HashOf(entry.Item);
            if (!buckets.TryGetValue(hash, out var bucket))
                buckets[hash] = bucket = new SCG.List<Entry>(1);
            bucket.Add(entry);
        }

        private void RemoveFromIndex(Entry entry)
        {
            if (!hashed)
                return;
            int hash = HashOf(entry.Item);
            var bucket = buckets[hash];
            bucket.Remove(entry);
            if (bucket.Count == 0)
                buckets.Remove(hash);
        }

        private void CheckIndex(int index, int upper)
        {
            if (index < 0 || index >= upper)
                throw new IndexOutOfRangeException("Index " + index + " is out of range 0.." + (upper - 1));
        }

        /// <summary>Puts an item at a position without raising events; false when a hashed list already holds it.</summary>
        private bool InsertSilently(int index, T item)
        {
            CheckIndex(index, entries.Count + 1);
            if (hashed && FindEntry(item) != null)
                return false;
            var entry = new Entry { Item = item, Index = index };
            entries.Insert(index, entry);
            Renumber(index + 1);
            AddToIndex(entry);
            stamp++;
            return true;
        }

        private T RemoveAtSilently(int index)
        {
            CheckIndex(index, entries.Count);
            var entry = entries[index];
            entries.RemoveAt(index);
            Renumber(index);
            RemoveFromIndex(entry);
            stamp++;
            return entry.Item;
        }

        private void InsertAndRaise(int index, T item)
        {
            // A hashed list that already holds the item ends here with an ArgumentException,
            // whereas C5's hashed lists throw their DuplicateNotAllowedException in this case.
            if (!InsertSilently(index, item))
                throw new ArgumentException("Item is already in the list: " + item);
            RaiseItemInserted(item, index);
            RaiseItemsAdded(item, 1);
            RaiseCollectionChanged();
        }

        private T RemoveAtAndRaise(int index)
        {
            T item = RemoveAtSilently(index);
            RaiseItemRemovedAt(item, index);
            RaiseItemsRemoved(item, 1);
            RaiseCollectionChanged();
            return item;
        }

        protected override SCG.IEnumerable<T> Items()
        {
            foreach (var entry in entries)
                yield return entry.Item;
        }

        #endregion

        #region lookups by key (for keyed subclasses)

        /// <summary>
        /// Finds the item whose hash equals the key's hash and that the comparer matches with the key; the
        /// comparer sees each candidate with its index. The list must be hashed and its items must hash
        /// as their keys. On a miss, item is the default and index is -1.
        /// </summary>
        protected bool FindByKey<K>(K key, Func<K, KeyValuePair<T, int>, bool> keyItemEqualityComparer, out T item, out int index)
        {
            var entry = FindEntryByKey(key, keyItemEqualityComparer);
            if (entry == null)
            {
                item = default(T);
                index = -1;
                return false;
            }
            item = entry.Item;
            index = entry.Index;
            return true;
        }

        /// <summary>Removes the item that FindByKey would find, raising the usual removal events.</summary>
        protected bool RemoveByKey<K>(K key, Func<K, KeyValuePair<T, int>, bool> keyItemEqualityComparer, out T item, out int index)
        {
            if (!FindByKey(key, keyItemEqualityComparer, out item, out index))
                return false;
            RemoveAtAndRaise(index);
            return true;
        }

        /// <summary>
        /// Moves the item found by key to newIndex, or by newIndex places when relative, and returns the
        /// index it had. The move raises no insert or remove events: the caller records it as one reorder.
        /// </summary>
        protected int ChangeIndex<K>(K key, Func<K, KeyValuePair<T, int>, bool> keyItemEqualityComparer, int newIndex, bool relative)
        {
            var entry = FindEntryByKey(key, keyItemEqualityComparer);
            if (entry == null)
                throw new NoSuchItemException("Item with key " + key + " not found");
            int oldIndex = entry.Index;
            int target = relative ? oldIndex + newIndex : newIndex;
            CheckIndex(target, entries.Count);
            if (target != oldIndex)
            {
                entries.RemoveAt(oldIndex);
                entries.Insert(target, entry);
                Renumber(Math.Min(oldIndex, target));
                stamp++;
                RaiseCollectionChanged();
            }
            return oldIndex;
        }

        private Entry FindEntryByKey<K>(K key, Func<K, KeyValuePair<T, int>, bool> keyItemEqualityComparer)
        {
            if (hashed)
            {
                if (buckets.TryGetValue(key == null ? 0 : key.GetHashCode(), out var bucket))
                    foreach (var entry in bucket)
                        if (keyItemEqualityComparer(key, new KeyValuePair<T, int>(entry.Item, entry.Index)))
                            return entry;
                return null;
            }
            foreach (var entry in entries)
                if (keyItemEqualityComparer(key, new KeyValuePair<T, int>(entry.Item, entry.Index)))
                    return entry;
            return null;
        }

        #endregion

        #region properties

        public override int Count => entries.Count;

        public virtual bool IsReadOnly => false;

        public bool IsFixedSize => false;

        public T this[int index]
        {
            get
            {
                CheckIndex(index, entries.Count);
                return entries[index].Item;
            }
            set
            {
                CheckIndex(index, entries.Count);
                var found = hashed ? FindEntry(value) : null;
                // Setting an item that a hashed list already holds at another index throws
                // ArgumentException here, where C5 throws DuplicateNotAllowedException.
                if (found != null && found.Index != index)
                    throw new ArgumentException("Item is already in the list: " + value);
                T old = RemoveAtSilently(index);
                InsertSilently(index, value);
                RaiseItemRemovedAt(old, index);
                RaiseItemsRemoved(old, 1);
                RaiseItemInserted(value, index);
                RaiseItemsAdded(value, 1);
                RaiseCollectionChanged();
            }
        }

        /// <summary>
        /// On an empty list, First and Last throw IndexOutOfRangeException from CheckIndex in this
        /// stub, where C5 throws NoSuchItemException.
        /// </summary>
        public T First => this[0];

        public T Last => this[entries.Count - 1];

        #endregion

        #region adding

        /// <summary>Appends the item; a hashed list that already holds it is left as it is and false returned.</summary>
        public virtual bool Add(T item)
        {
            if (hashed && FindEntry(item) != null)
                return false;
            InsertAndRaise(entries.Count, item);
            return true;
        }

        void SCG.ICollection<T>.Add(T item) => Add(item);

        public void AddAll<U>(SCG.IEnumerable<U> items) where U : T
        {
            foreach (var item in items.ToList())
                Add(item);
        }

        public void Insert(int index, T item) => InsertAndRaise(index, item);

        public void InsertFirst(T item) => InsertAndRaise(0, item);

        #endregion

        #region lookups

        public bool Contains(T item) => FindEntry(item) != null;

        public int IndexOf(T item) => FindEntry(item)?.Index ?? -1;

        public int FindIndex(Func<T, bool> predicate)
        {
            for (int i = 0; i < entries.Count; i++)
                if (predicate(entries[i].Item))
                    return i;
            return -1;
        }

        public int FindLastIndex(Func<T, bool> predicate)
        {
            for (int i = entries.Count - 1; i >= 0; i--)
                if (predicate(entries[i].Item))
                    return i;
            return -1;
        }

        #endregion

        #region removing

        public bool Remove(T item)
        {
            var entry = FindEntry(item);
            if (entry == null)
                return false;
            RemoveAtAndRaise(entry.Index);
            return true;
        }

        public T RemoveAt(int index) => RemoveAtAndRaise(index);

        void SCG.IList<T>.RemoveAt(int index) => RemoveAtAndRaise(index);

        /// <summary>
        /// An empty list gives IndexOutOfRangeException here, not the NoSuchItemException that C5
        /// throws for RemoveLast on an empty list.
        /// </summary>
        public T RemoveLast() => RemoveAtAndRaise(entries.Count - 1);

        /// <summary>Keeps only the items that are also among the given ones.</summary>
        public void RetainAll<U>(SCG.IEnumerable<U> items) where U : T
        {
            var keep = new HashBag<T>(itemEquality);
            foreach (var item in items)
                keep.Add(item);
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                if (!keep.Remove(entries[i].Item))
                    RemoveAtAndRaise(i);
            }
        }

        public void Clear()
        {
            int count = entries.Count;
            if (count == 0)
                return;
            entries.Clear();
            if (hashed)
                buckets.Clear();
            stamp++;
            RaiseCollectionCleared(count);
            RaiseCollectionChanged();
        }

        /// <summary>
        /// Does nothing in this stub. In C5, Dispose invalidates the list, and later use of it
        /// throws.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region reordering

        #endregion

        #region directed views and copies

        public IDirectedCollectionValue<T> Backwards() => new DirectedView<T>(this, i => entries[i].Item, () => entries.Count, () => stamp, backwards: true);

        IDirectedEnumerable<T> IDirectedEnumerable<T>.Backwards() => Backwards();

        /// <summary>A copy of the same runtime type holding the same items, with no event handlers.</summary>
        public virtual object Clone()
        {
            var clone = (ListBase<T>)MemberwiseClone();
            clone.ClearEventHandlers();
            clone.entries = new SCG.List<Entry>(entries.Count);
            clone.buckets = hashed ? new SCG.Dictionary<int, SCG.List<Entry>>(entries.Count) : null;
            foreach (var entry in entries)
            {
                var copy = new Entry { Item = entry.Item, Index = entry.Index };
                clone.entries.Add(copy);
                clone.AddToIndex(copy);
            }
            return clone;
        }

        #endregion

        #region framework non-generic list

        object System.Collections.IList.this[int index]
        {
            get => this[index];
            set => this[index] = (T)value;
        }

        int System.Collections.IList.Add(object value) => Add((T)value) ? entries.Count - 1 : -1;

        bool System.Collections.IList.Contains(object value) => value is T item ? Contains(item) : value == null && !typeof(T).IsValueType && Contains(default(T));

        int System.Collections.IList.IndexOf(object value) => value is T item ? IndexOf(item) : -1;

        void System.Collections.IList.Insert(int index, object value) => Insert(index, (T)value);

        void System.Collections.IList.Remove(object value)
        {
            if (value is T item)
                Remove(item);
        }

        void System.Collections.IList.RemoveAt(int index) => RemoveAt(index);

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            foreach (var entry in entries)
                array.SetValue(entry.Item, index++);
        }

        bool System.Collections.ICollection.IsSynchronized => false;

        object System.Collections.ICollection.SyncRoot => this;

        #endregion
    }

    /// <summary>A live, read-only view of an indexed collection, walked in one direction.</summary>
    internal sealed class DirectedView<T> : CollectionBase<T>, IDirectedCollectionValue<T>
    {
        private readonly object source;
        private readonly Func<int, T> itemAt;
        private readonly Func<int> count;
        private readonly Func<int> sourceStamp;
        private readonly bool backwards;

        public DirectedView(object source, Func<int, T> itemAt, Func<int> count, Func<int> sourceStamp, bool backwards)
        {
            this.source = source;
            this.itemAt = itemAt;
            this.count = count;
            this.sourceStamp = sourceStamp;
            this.backwards = backwards;
        }

        public override int Count => count();

        public EnumerationDirection Direction => backwards ? EnumerationDirection.Backwards : EnumerationDirection.Forwards;

        protected override SCG.IEnumerable<T> Items()
        {
            int startStamp = sourceStamp();
            int n = count();
            for (int i = 0; i < n; i++)
            {
                if (sourceStamp() != startStamp)
                    throw new CollectionModifiedException();
                yield return itemAt(backwards ? n - 1 - i : i);
            }
        }

        public IDirectedCollectionValue<T> Backwards() => new DirectedView<T>(source, itemAt, count, sourceStamp, !backwards);

        IDirectedEnumerable<T> IDirectedEnumerable<T>.Backwards() => Backwards();
    }
}
