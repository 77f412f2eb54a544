using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// Helpers over sequences, lists and dictionaries used throughout the model and the IDE.
    /// Members that would clash with System.Linq extension methods of the same shape (Concat,
    /// DistinctBy, ToDictionary) are plain static methods, called as CollectionsExtensions.X(...).
    /// </summary>
    public static class CollectionsExtensions {

        #region Emptiness

        /// <summary>A null sequence counts as empty (ServiceStudio.Framework AbstractImage.GetImageMetadata: "null or empty content").</summary>
        public static bool IsEmpty<T>(this IEnumerable<T> collection) {
            switch (collection) {
                case null: return true;
                case ICollection<T> c: return c.Count == 0;
                case IReadOnlyCollection<T> rc: return rc.Count == 0;
                default:
                    using (var e = collection.GetEnumerator()) {
                        return !e.MoveNext();
                    }
            }
        }

        public static bool IsEmpty(this IEnumerable collection) {
            if (collection is ICollection c) {
                return c.Count == 0;
            }
            var e = collection.GetEnumerator();
            try {
                return !e.MoveNext();
            } finally {
                (e as IDisposable)?.Dispose();
            }
        }

        public static bool IsNotEmpty<T>(this IEnumerable<T> collection) {
            return !collection.IsEmpty();
        }

        public static bool IsNullOrEmpty(this string str) {
            return string.IsNullOrEmpty(str);
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection) {
            return collection == null || collection.IsEmpty();
        }

        public static bool IsSingle<T>(this IEnumerable<T> collection) {
            if (collection is ICollection<T> c) {
                return c.Count == 1;
            }
            using (var e = collection.GetEnumerator()) {
                return e.MoveNext() && !e.MoveNext();
            }
        }

        public static bool IsEmptyOrSingle<T>(this IEnumerable<T> collection) {
            if (collection is ICollection<T> c) {
                return c.Count <= 1;
            }
            using (var e = collection.GetEnumerator()) {
                return !e.MoveNext() || !e.MoveNext();
            }
        }

        /// <summary>
        /// True when the sequence has exactly <paramref name="count"/> elements; stops enumerating
        /// as soon as the answer is known.
        /// </summary>
        public static bool CountEquals<T>(this IEnumerable<T> collection, int count) {
            if (collection is ICollection<T> c) {
                return c.Count == count;
            }
            int seen = 0;
            foreach (var _ in collection) {
                if (++seen > count) {
                    return false;
                }
            }
            return seen == count;
        }

        /// <summary>
        /// True when the sequence has more than <paramref name="count"/> elements; enumerates at
        /// most count + 1 of them.
        /// </summary>
        public static bool CountBiggerThan<T>(this IEnumerable<T> collection, int count) {
            if (collection is ICollection<T> c) {
                return c.Count > count;
            }
            int seen = 0;
            foreach (var _ in collection) {
                if (++seen > count) {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Joining

        /// <summary>
        /// Joins the string forms of the items (null items give an empty string) with the separator.
        /// </summary>
        public static string StrCat<T>(this IEnumerable<T> items, string separator = "") {
            var sb = new StringBuilder();
            bool first = true;
            foreach (var item in items) {
                if (!first) {
                    sb.Append(separator);
                }
                first = false;
                if (item != null) {
                    sb.Append(item);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Joins the string forms of the items with the separator; with skipEmpty, items whose string form is null or
        /// empty are left out, so no separators stand side by side (e.g. a missing prefix gives "b", not ".b").
        /// </summary>
        public static string StrCat<T>(this IEnumerable<T> items, string separator, bool skipEmpty) {
            if (!skipEmpty) {
                return items.StrCat(separator);
            }
            return items.Select(item => item?.ToString()).Where(str => !string.IsNullOrEmpty(str)).StrCat(separator);
        }

        /// <summary>
        /// Joins the string forms of the items with the separator, except the last two, which are
        /// joined with lastSeparator (e.g. "a, b or c").
        /// </summary>
        public static string StrCat<T>(this IEnumerable<T> items, string separator, string lastSeparator) {
            var list = items.ToList();
            if (list.Count < 2) {
                return list.StrCat(separator);
            }
            return list.Take(list.Count - 1).StrCat(separator) + lastSeparator + list[list.Count - 1];
        }

        /// <summary>
        /// Pairs the elements of both sequences in order, stopping at the end of the shorter one.
        /// </summary>
        public static IEnumerable<Pair<T1, T2>> ZipWith<T1, T2>(this IEnumerable<T1> first, IEnumerable<T2> second) {
            using (var e1 = first.GetEnumerator())
            using (var e2 = second.GetEnumerator()) {
                while (e1.MoveNext() && e2.MoveNext()) {
                    yield return Pair.Create(e1.Current, e2.Current);
                }
            }
        }

        /// <summary>
        /// The sequence followed by the given items.
        /// </summary>
        public static IEnumerable<T> Concat<T>(this IEnumerable<T> first, params T[] rest) {
            return Enumerable.Concat(first, rest);
        }

        public static IEnumerable<T> Concat<T>(IEnumerable<T> first, IEnumerable<T> second) {
            return Enumerable.Concat(first, second);
        }

        public static IEnumerable<T> ToEnumerable<T>(this T item) {
            yield return item;
        }

        #endregion

        #region Iteration and lookup

        /// <summary>
        /// Runs the action on every element with its position.
        /// </summary>
        public static void Apply<T>(this IEnumerable<T> collection, Action<T, int> action) {
            int index = 0;
            foreach (var item in collection) {
                action(item, index++);
            }
        }

        public static HashSet<T> LegacyToHashSet<T>(this IEnumerable<T> collection) {
            return new HashSet<T>(collection);
        }

        /// <summary>
        /// True when the value is the very same object as one of the given ones (no Equals).
        /// </summary>
        public static bool IsOneOfReferentially<T>(this T value, params T[] values) where T : class {
            return values.Any(v => ReferenceEquals(v, value));
        }

        /// <summary>
        /// True when both sequences hold equal elements in the same order (two nulls count as
        /// equal).
        /// </summary>
        public static bool HasSameElements<T>(this IEnumerable<T> collection, IEnumerable<T> other) {
            if (collection == null || other == null) {
                return collection == null && other == null;
            }
            return collection.SequenceEqual(other);
        }

        /// <summary>
        /// True when some element occurs more than once in the sequence.
        /// </summary>
        public static bool HasDuplicates<T>(this IEnumerable<T> collection) {
            var seen = new HashSet<T>();
            return collection.Any(item => !seen.Add(item));
        }

        /// <summary>
        /// True when both sequences hold the same elements the same number of times, in any order
        /// (two nulls count as equal).
        /// </summary>
        public static bool HasSameElementsIgnoreOrder<T>(this IEnumerable<T> collection, IEnumerable<T> other) {
            if (collection == null || other == null) {
                return collection == null && other == null;
            }
            var counts = new Dictionary<T, int>();
            int nulls = 0;
            foreach (var item in collection) {
                if (item == null) {
                    nulls++;
                } else {
                    counts[item] = counts.TryGetValue(item, out int n) ? n + 1 : 1;
                }
            }
            foreach (var item in other) {
                if (item == null) {
                    nulls--;
                } else if (!counts.TryGetValue(item, out int n) || n == 0) {
                    return false;
                } else {
                    counts[item] = n - 1;
                }
            }
            return nulls == 0 && counts.Values.All(n => n == 0);
        }

        /// <summary>
        /// Runs the action on every element. The sequence is enumerated once, eagerly.
        /// </summary>
        public static void Apply<T>(this IEnumerable<T> collection, Action<T> action) {
            foreach (var item in collection) {
                action(item);
            }
        }

        /// <summary>
        /// Removes the first element of the list and returns it; the list must not be empty.
        /// </summary>
        public static T RemoveFirst<T>(this IList<T> list) {
            T item = list[0];
            list.RemoveAt(0);
            return item;
        }

        /// <summary>
        /// Removes the first element that matches the predicate; tells whether one was found.
        /// </summary>
        public static bool RemoveFirst<T>(this IList<T> list, Func<T, bool> predicate) {
            for (int i = 0; i < list.Count; i++) {
                if (predicate(list[i])) {
                    list.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the last element of the list and returns it; the list must not be empty.
        /// </summary>
        public static T RemoveLast<T>(this IList<T> list) {
            T item = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            return item;
        }

        /// <summary>
        /// Adds the items to the set and tells how many were not in it yet.
        /// </summary>
        public static int AddRange<T>(this HashSet<T> set, IEnumerable<T> items) {
            int added = 0;
            foreach (var item in items) {
                if (set.Add(item)) {
                    added++;
                }
            }
            return added;
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items) {
            foreach (var item in items) {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Copies the entries into the dictionary; an entry whose key is already there replaces it.
        /// </summary>
        public static void AddRangeReplacing<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> items) {
            foreach (var item in items) {
                dictionary[item.Key] = item.Value;
            }
        }

        /// <summary>
        /// The items that do not match the predicate (the opposite of Where).
        /// </summary>
        public static IEnumerable<T> Reject<T>(this IEnumerable<T> items, Func<T, bool> predicate) {
            return items.Where(item => !predicate(item));
        }

        public static bool IsOneOf<T>(this T value, params T[] values) {
            return values.Contains(value);
        }

        /// <summary>
        /// The only element of the sequence, or default when it is empty or has more than one.
        /// </summary>
        public static T FirstIfSingleOrDefault<T>(this IEnumerable<T> collection) {
            using (var e = collection.GetEnumerator()) {
                if (!e.MoveNext()) {
                    return default(T);
                }
                T first = e.Current;
                return e.MoveNext() ? default(T) : first;
            }
        }

        /// <summary>
        /// The only element that matches, or default when none or more than one matches.
        /// </summary>
        public static T FirstIfSingleOrDefault<T>(this IEnumerable<T> collection, Predicate<T> predicate) {
            return collection.Where(item => predicate(item)).FirstIfSingleOrDefault();
        }

        public static T Second<T>(this IEnumerable<T> collection) {
            return collection.Skip(1).First();
        }

        public static T Third<T>(this IEnumerable<T> collection) {
            return collection.Skip(2).First();
        }

        public static T Fourth<T>(this IEnumerable<T> collection) {
            return collection.Skip(3).First();
        }

        public static T Fifth<T>(this IEnumerable<T> collection) {
            return collection.Skip(4).First();
        }

        public static int IndexOf<T>(this IEnumerable<T> collection, T item) {
            var comparer = EqualityComparer<T>.Default;
            return collection.IndexOf(x => comparer.Equals(x, item));
        }

        public static int IndexOf<T>(this IEnumerable<T> collection, Predicate<T> predicate) {
            int index = 0;
            foreach (var x in collection) {
                if (predicate(x)) {
                    return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// True when the sequence begins with the elements of prefix, in the same order (an empty prefix always matches).
        /// </summary>
        public static bool StartsWith<T>(this IEnumerable<T> collection, IEnumerable<T> prefix) {
            var comparer = EqualityComparer<T>.Default;
            using (var items = collection.GetEnumerator()) {
                foreach (var expected in prefix) {
                    if (!items.MoveNext() || !comparer.Equals(items.Current, expected)) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The position and the element of the first element that matches, or null when none does.
        /// </summary>
        public static Pair<int, T> GetIndexOfAndObject<T>(this IEnumerable<T> collection, Predicate<T> predicate) {
            int index = 0;
            foreach (var x in collection) {
                if (predicate(x)) {
                    return Pair.Create(index, x);
                }
                index++;
            }
            return null;
        }

        public static bool ArrayEquals<T>(this T[] array, T[] other) {
            if (ReferenceEquals(array, other)) {
                return true;
            }
            if (array == null || other == null || array.Length != other.Length) {
                return false;
            }
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < array.Length; i++) {
                if (!comparer.Equals(array[i], other[i])) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The first element of each key, in order.
        /// </summary>
        public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> collection, Func<T, TKey> keySelector) {
            return DistinctBy(collection, keySelector);
        }

        public static IEnumerable<T> DistinctBy<T, TKey>(IEnumerable<T> collection, Func<T, TKey> keySelector) {
            var seen = new HashSet<TKey>();
            foreach (var item in collection) {
                if (seen.Add(keySelector(item))) {
                    yield return item;
                }
            }
        }

        #endregion

        #region Dictionaries

        // The extension forms take no default value: a call with one must reach .NET's
        // IReadOnlyDictionary extension (e.g. on ConcurrentDictionary) without ambiguity.

        public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key) {
            return dictionary.TryGetValue(key, out TValue value) ? value : default(TValue);
        }

        public static TValue GetValueOrDefault<TKey, TValue>(this System.Collections.Concurrent.ConcurrentDictionary<TKey, TValue> dictionary, TKey key) {
            return dictionary.TryGetValue(key, out TValue value) ? value : default(TValue);
        }

        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) {
            return dictionary.TryGetValue(key, out TValue value) ? value : default(TValue);
        }

        public static TValue GetValueOrDefault<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue) {
            return dictionary.TryGetValue(key, out TValue value) ? value : defaultValue;
        }

        /// <summary>
        /// The value of the key; when the key is not there, the value that valueFactory makes is
        /// added under it first.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> valueFactory) {
            if (!dictionary.TryGetValue(key, out TValue value)) {
                value = valueFactory();
                dictionary.Add(key, value);
            }
            return value;
        }

        /// <summary>
        /// The dictionary as a lookup function: the value of the key, or the default when the key
        /// is not there.
        /// </summary>
        public static Func<TKey, TValue> ToFunc<TKey, TValue>(this IDictionary<TKey, TValue> dictionary) {
            return key => dictionary.TryGetValue(key, out TValue value) ? value : default(TValue);
        }

        /// <summary>
        /// The value of the key, or an empty string when there is none (or it is null).
        /// </summary>
        public static string GetValueOrEmpty<TKey>(this IDictionary<TKey, string> dictionary, TKey key) {
            return dictionary.TryGetValue(key, out string value) && value != null ? value : string.Empty;
        }

        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>> pairs) {
            var result = new Dictionary<TKey, TValue>();
            foreach (var kvp in pairs) {
                result.Add(kvp.Key, kvp.Value);
            }
            return result;
        }

        #endregion

        #region Reordering

        /// <summary>
        /// Moves <paramref name="item"/> to just after <paramref name="reference"/>. Nothing moves
        /// when either is missing from the list.
        /// </summary>
        public static void MoveAfter<T>(this IList<T> list, T item, T reference) {
            Move(list, item, reference, after: true);
        }

        /// <summary>
        /// Moves <paramref name="item"/> to the start of the list. Nothing moves when it is missing.
        /// </summary>
        public static void MoveToBeginning<T>(this IList<T> list, T item) {
            int itemIndex = list.IndexOf(item);
            if (itemIndex > 0) {
                list.RemoveAt(itemIndex);
                list.Insert(0, item);
            }
        }

        /// <summary>
        /// Moves <paramref name="item"/> to the end of the list. Nothing moves when it is missing.
        /// </summary>
        public static void MoveToEnd<T>(this IList<T> list, T item) {
            int itemIndex = list.IndexOf(item);
            if (itemIndex >= 0 && itemIndex < list.Count - 1) {
                list.RemoveAt(itemIndex);
                list.Add(item);
            }
        }

        /// <summary>
        /// Moves <paramref name="item"/> to just before <paramref name="reference"/>. Nothing moves
        /// when either is missing from the list.
        /// </summary>
        public static void MoveBefore<T>(this IList<T> list, T item, T reference) {
            Move(list, item, reference, after: false);
        }

        /// <summary>
        /// Moves the first element whose key is <paramref name="itemKey"/> to just before the first
        /// element whose key is <paramref name="referenceKey"/>.
        /// </summary>
        public static void MoveBefore<T, TKey>(this IList<T> list, Func<T, TKey> keyGetter, TKey itemKey, TKey referenceKey) {
            var comparer = EqualityComparer<TKey>.Default;
            int itemIndex = list.IndexOf(x => comparer.Equals(keyGetter(x), itemKey));
            int referenceIndex = list.IndexOf(x => comparer.Equals(keyGetter(x), referenceKey));
            if (itemIndex >= 0 && referenceIndex >= 0) {
                Move(list, list[itemIndex], list[referenceIndex], after: false);
            }
        }

        /// <summary>
        /// Moves the first element whose key is <paramref name="itemKey"/> to just after the first
        /// element whose key is <paramref name="referenceKey"/>.
        /// </summary>
        public static void MoveAfter<T, TKey>(this IList<T> list, Func<T, TKey> keyGetter, TKey itemKey, TKey referenceKey) {
            var comparer = EqualityComparer<TKey>.Default;
            int itemIndex = list.IndexOf(x => comparer.Equals(keyGetter(x), itemKey));
            int referenceIndex = list.IndexOf(x => comparer.Equals(keyGetter(x), referenceKey));
            if (itemIndex >= 0 && referenceIndex >= 0) {
                Move(list, list[itemIndex], list[referenceIndex], after: true);
            }
        }

        private static void Move<T>(IList<T> list, T item, T reference, bool after) {
            int itemIndex = list.IndexOf(item);
            if (itemIndex < 0 || list.IndexOf(reference) < 0 || EqualityComparer<T>.Default.Equals(item, reference)) {
                return;
            }
            list.RemoveAt(itemIndex);
            int referenceIndex = list.IndexOf(reference);
            list.Insert(after ? referenceIndex + 1 : referenceIndex, item);
        }

        #endregion
    }
}
