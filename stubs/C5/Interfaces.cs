// Stand-in for the C5 collections (the code's own variant), written from the project's callers:
// the collection interfaces, holding the members that the callers use through them.
using System;
using System.Text;
using SCG = System.Collections.Generic;

namespace C5
{
    /// <summary>How fast an operation is on a given collection.</summary>
    public enum Speed { PotentiallyInfinite, Linear, Log, Constant }

    /// <summary>Order in which a directed enumerable yields its items.</summary>
    public enum EnumerationDirection { Forwards, Backwards }

    /// <summary>A value that can write itself into a string builder, within a length budget.</summary>
    public interface IShowable : IFormattable
    {
        bool Show(StringBuilder stringbuilder, ref int rest, IFormatProvider formatProvider);
    }

    /// <summary>A finite, enumerable value made of items.</summary>
    public interface ICollectionValue<T> : SCG.IEnumerable<T>, IShowable
    {
        int Count { get; }
        T[] ToArray();
    }

    /// <summary>A collection that items can be added to.</summary>
    public interface IExtensible<T> : ICollectionValue<T>, ICloneable
    {
        bool IsReadOnly { get; }
        bool Add(T item);
        void AddAll<U>(SCG.IEnumerable<U> items) where U : T;
    }

    /// <summary>An editable collection, also usable as a framework collection.</summary>
    public interface ICollection<T> : IExtensible<T>, SCG.ICollection<T>
    {
        new int Count { get; }
        new bool IsReadOnly { get; }
        new bool Add(T item);
        new void Clear();
    }

    /// <summary>An enumerable that can also be walked the other way round.</summary>
    public interface IDirectedEnumerable<T> : SCG.IEnumerable<T>
    {
        IDirectedEnumerable<T> Backwards();
    }

    /// <summary>A collection value with a direction.</summary>
    public interface IDirectedCollectionValue<T> : ICollectionValue<T>, IDirectedEnumerable<T>
    {
        new IDirectedCollectionValue<T> Backwards();
    }

    /// <summary>A collection whose items keep an order.</summary>
    public interface ISequenced<T> : ICollection<T>, IDirectedCollectionValue<T>
    {
    }

    /// <summary>A sequenced collection reachable by index.</summary>
    public interface IIndexed<T> : ISequenced<T>
    {
        T this[int index] { get; }
        int IndexOf(T item);
        int FindIndex(Func<T, bool> predicate);
        int FindLastIndex(Func<T, bool> predicate);
        T RemoveAt(int index);
    }

    /// <summary>An indexed list, also usable as a framework list.</summary>
    public interface IList<T> : IIndexed<T>, IDisposable, SCG.IList<T>, System.Collections.IList
    {
        new int Count { get; }
        new bool IsReadOnly { get; }
        new T this[int index] { get; set; }
        new int IndexOf(T item);
        new T RemoveAt(int index);
        new void Clear();
        T Last { get; }
        T RemoveLast();
    }
}
