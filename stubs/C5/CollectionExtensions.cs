// Stand-in for the C5 collections (the code's own variant), written from the project's callers:
// the extension methods that the callers use on these collections (Map and Each).
using System;
using SCG = System.Collections.Generic;

namespace C5
{
    public static class CollectionExtensions
    {
        /// <summary>Lazily maps each item, in the collection's order.</summary>
        public static SCG.IEnumerable<V> Map<T, V>(this SCG.IEnumerable<T> items, Func<T, V> mapper)
        {
            foreach (var item in items)
                yield return mapper(item);
        }

        /// <summary>Runs the action on each item, in the collection's order.</summary>
        public static void Each<T>(this SCG.IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }
    }
}
