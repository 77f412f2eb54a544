// Stand-in for the C5 collections (the code's own variant), written from the project's callers:
// what every collection here shares: change events, a modification stamp that stops enumerations
// of a changed collection, and the text form of a collection.
using System;
using System.Text;
using SCG = System.Collections.Generic;

namespace C5
{
    public abstract class CollectionBase<T> : ICollectionValue<T>
    {
        /// <summary>Bumped on every change; enumerators compare it to notice changes.</summary>
        protected int stamp;

        public abstract int Count { get; }

        public event CollectionChangedHandler<T> CollectionChanged;
        public event CollectionClearedHandler<T> CollectionCleared;
        public event ItemsAddedHandler<T> ItemsAdded;
        public event ItemsRemovedHandler<T> ItemsRemoved;
        public event ItemInsertedHandler<T> ItemInserted;
        public event ItemRemovedAtHandler<T> ItemRemovedAt;

        protected void RaiseItemInserted(T item, int index) => ItemInserted?.Invoke(this, new ItemAtEventArgs<T>(item, index));
        protected void RaiseItemRemovedAt(T item, int index) => ItemRemovedAt?.Invoke(this, new ItemAtEventArgs<T>(item, index));
        protected void RaiseItemsAdded(T item, int count) => ItemsAdded?.Invoke(this, new ItemCountEventArgs<T>(item, count));
        protected void RaiseItemsRemoved(T item, int count) => ItemsRemoved?.Invoke(this, new ItemCountEventArgs<T>(item, count));
        protected void RaiseCollectionCleared(int count) => CollectionCleared?.Invoke(this, new ClearedEventArgs(count));
        protected void RaiseCollectionChanged() => CollectionChanged?.Invoke(this);

        /// <summary>Drops every handler; used by clones so that they do not share the original's listeners.</summary>
        protected void ClearEventHandlers()
        {
            CollectionChanged = null;
            CollectionCleared = null;
            ItemsAdded = null;
            ItemsRemoved = null;
            ItemInserted = null;
            ItemRemovedAt = null;
        }

        /// <summary>The items in the collection's own order, without the change check.</summary>
        protected abstract SCG.IEnumerable<T> Items();

        public SCG.IEnumerator<T> GetEnumerator()
        {
            int startStamp = stamp;
            using var items = Items().GetEnumerator();
            while (true)
            {
                bool more;
                try
                {
                    more = items.MoveNext();
                }
                catch (InvalidOperationException) when (stamp != startStamp)
                {
                    throw new CollectionModifiedException();
                }
                if (stamp != startStamp)
                    throw new CollectionModifiedException();
                if (!more)
                    yield break;
                yield return items.Current;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public virtual T[] ToArray()
        {
            var result = new T[Count];
            CopyTo(result, 0);
            return result;
        }

        public virtual void CopyTo(T[] array, int index)
        {
            if (array == null)
                throw new ArgumentNullException(nameof(array));
            if (index < 0 || index + Count > array.Length)
                throw new ArgumentOutOfRangeException(nameof(index));
            foreach (var item in Items())
                array[index++] = item;
        }

        public bool Show(StringBuilder stringbuilder, ref int rest, IFormatProvider formatProvider)
        {
            return Showing.Show(this, stringbuilder, ref rest, formatProvider);
        }

        public virtual string ToString(string format, IFormatProvider formatProvider)
        {
            return Showing.Format(this, format, formatProvider);
        }

        public override string ToString()
        {
            return ToString(null, null);
        }
    }

    /// <summary>Writes collections as text: "{ a, b, c }", cut short with "..." when the budget runs out.</summary>
    internal static class Showing
    {
        private const int DefaultBudget = 80;

        public static bool Show<T>(SCG.IEnumerable<T> items, StringBuilder sb, ref int rest, IFormatProvider formatProvider)
        {
            int start = sb.Length;
            sb.Append("{ ");
            bool first = true;
            bool complete = true;
            foreach (var item in items)
            {
                if (rest <= 0)
                {
                    sb.Append("...");
                    complete = false;
                    break;
                }
                if (!first)
                    sb.Append(", ");
                first = false;
                int before = sb.Length;
                if (item is IFormattable formattable)
                    sb.Append(formattable.ToString(null, formatProvider));
                else
                    sb.Append(item == null ? "null" : item.ToString());
                rest -= sb.Length - before + 2;
            }
            sb.Append(" }");
            return complete;
        }

        public static string Format<T>(SCG.IEnumerable<T> items, string format, IFormatProvider formatProvider)
        {
            var sb = new StringBuilder();
            int rest = DefaultBudget;
            if (!string.IsNullOrEmpty(format) && int.TryParse(format.TrimStart('L'), out var budget))
                rest = budget;
            Show(items, sb, ref rest, formatProvider);
            return sb.ToString();
        }
    }
}
