// Stand-in for the C5 collections (the code's own variant), written from the project's callers:
// the change events that the collections raise, their arguments and the event kinds.
using System;

namespace C5
{
    /// <summary>Kinds of change events a collection can raise.</summary>
    [Flags]
    public enum EventTypeEnum
    {
        None = 0,
        Changed = 1,
        Cleared = 2,
        Added = 4,
        Removed = 8,
        Inserted = 32,
        RemovedAt = 64,
        All = Changed | Cleared | Added | Removed | Inserted | RemovedAt,
    }

    /// <summary>An item and how many copies of it were added or removed.</summary>
    public class ItemCountEventArgs<T> : EventArgs
    {
        public ItemCountEventArgs(T item, int count)
        {
            Item = item;
            Count = count;
        }

        public T Item { get; }
        public int Count { get; }
    }

    /// <summary>An item and the position it was inserted at or removed from.</summary>
    public class ItemAtEventArgs<T> : EventArgs
    {
        public ItemAtEventArgs(T item, int index)
        {
            Item = item;
            Index = index;
        }

        public T Item { get; }
        public int Index { get; }
    }

    /// <summary>How many items a clear removed.</summary>
    public class ClearedEventArgs : EventArgs
    {
        public ClearedEventArgs(int count)
        {
            Count = count;
        }

        public int Count { get; }
    }

    public delegate void CollectionChangedHandler<T>(object sender);
    public delegate void CollectionClearedHandler<T>(object sender, ClearedEventArgs eventArgs);
    public delegate void ItemsAddedHandler<T>(object sender, ItemCountEventArgs<T> eventArgs);
    public delegate void ItemsRemovedHandler<T>(object sender, ItemCountEventArgs<T> eventArgs);
    public delegate void ItemInsertedHandler<T>(object sender, ItemAtEventArgs<T> eventArgs);
    public delegate void ItemRemovedAtHandler<T>(object sender, ItemAtEventArgs<T> eventArgs);
}
