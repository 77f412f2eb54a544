// Stand-in for the C5 collections (the code's own variant), written from the project's callers:
// read-only wrappers. Reads go through to the wrapped collection, which stays live; every write
// throws ReadOnlyCollectionException.
using System;
using System.Text;
using SCG = System.Collections.Generic;

namespace C5
{
    public class GuardedCollection<T> : ICollection<T>
    {
        private readonly ICollection<T> inner;

        public GuardedCollection(ICollection<T> collection)
        {
            inner = collection ?? throw new ArgumentNullException(nameof(collection));
        }

        public int Count => inner.Count;
        public bool IsReadOnly => true;
        public T[] ToArray() => inner.ToArray();
        public bool Contains(T item) => inner.Contains(item);
        public void CopyTo(T[] array, int index) => inner.CopyTo(array, index);
        public SCG.IEnumerator<T> GetEnumerator() => inner.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public bool Show(StringBuilder stringbuilder, ref int rest, IFormatProvider formatProvider) => inner.Show(stringbuilder, ref rest, formatProvider);
        public string ToString(string format, IFormatProvider formatProvider) => inner.ToString(format, formatProvider);
        public override string ToString() => inner.ToString();

        public bool Add(T item) => throw new ReadOnlyCollectionException();
        void SCG.ICollection<T>.Add(T item) => throw new ReadOnlyCollectionException();
        public void AddAll<U>(SCG.IEnumerable<U> items) where U : T => throw new ReadOnlyCollectionException();
        public bool Remove(T item) => throw new ReadOnlyCollectionException();
        public void Clear() => throw new ReadOnlyCollectionException();

        /// <summary>A guarded copy is the same guard: the wrapped collection is not copied.</summary>
        public object Clone() => new GuardedCollection<T>(inner);
    }

    public class GuardedList<T> : IList<T>
    {
        private readonly IList<T> inner;

        public GuardedList(IList<T> list)
        {
            inner = list ?? throw new ArgumentNullException(nameof(list));
        }

        public int Count => inner.Count;
        public bool IsReadOnly => true;
        public bool IsFixedSize => true;
        public T Last => inner.Last;
        public T[] ToArray() => inner.ToArray();
        public bool Contains(T item) => inner.Contains(item);
        public int IndexOf(T item) => inner.IndexOf(item);
        public int FindIndex(Func<T, bool> predicate) => inner.FindIndex(predicate);
        public int FindLastIndex(Func<T, bool> predicate) => inner.FindLastIndex(predicate);
        public void CopyTo(T[] array, int index) => inner.CopyTo(array, index);
        public SCG.IEnumerator<T> GetEnumerator() => inner.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public IDirectedCollectionValue<T> Backwards() => inner.Backwards();
        IDirectedEnumerable<T> IDirectedEnumerable<T>.Backwards() => Backwards();
        public bool Show(StringBuilder stringbuilder, ref int rest, IFormatProvider formatProvider) => inner.Show(stringbuilder, ref rest, formatProvider);
        public string ToString(string format, IFormatProvider formatProvider) => inner.ToString(format, formatProvider);
        public override string ToString() => inner.ToString();

        public T this[int index]
        {
            get => inner[index];
            set => throw new ReadOnlyCollectionException();
        }

        public bool Add(T item) => throw new ReadOnlyCollectionException();
        void SCG.ICollection<T>.Add(T item) => throw new ReadOnlyCollectionException();
        public void AddAll<U>(SCG.IEnumerable<U> items) where U : T => throw new ReadOnlyCollectionException();
        public void Insert(int index, T item) => throw new ReadOnlyCollectionException();
        public bool Remove(T item) => throw new ReadOnlyCollectionException();
        public T RemoveAt(int index) => throw new ReadOnlyCollectionException();
        void SCG.IList<T>.RemoveAt(int index) => throw new ReadOnlyCollectionException();
        public T RemoveLast() => throw new ReadOnlyCollectionException();
        public void Clear() => throw new ReadOnlyCollectionException();
        public void Dispose() { }

        /// <summary>A guarded copy is the same guard: the wrapped list is not copied.</summary>
        public object Clone() => new GuardedList<T>(inner);

        object System.Collections.IList.this[int index]
        {
            get => inner[index];
            set => throw new ReadOnlyCollectionException();
        }

        int System.Collections.IList.Add(object value) => throw new ReadOnlyCollectionException();
        bool System.Collections.IList.Contains(object value) => ((System.Collections.IList)inner).Contains(value);
        int System.Collections.IList.IndexOf(object value) => ((System.Collections.IList)inner).IndexOf(value);
        void System.Collections.IList.Insert(int index, object value) => throw new ReadOnlyCollectionException();
        void System.Collections.IList.Remove(object value) => throw new ReadOnlyCollectionException();
        void System.Collections.IList.RemoveAt(int index) => throw new ReadOnlyCollectionException();
        void System.Collections.ICollection.CopyTo(Array array, int index) => ((System.Collections.ICollection)inner).CopyTo(array, index);
        bool System.Collections.ICollection.IsSynchronized => false;
        object System.Collections.ICollection.SyncRoot => this;
    }
}
