/*
 * Holds recent items with no duplicates and at most a fixed number of entries. Adding an item
 * first removes any equal entries, judged by the optional comparer or else by Equals, then trims
 * from the end until there is room, then inserts at the front or the back. Changes and the First,
 * Last and ToArray reads lock the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Common {
    public class MRUList<T> : IEnumerable<T> {
        #region Constructors

        // This constructor is made explicit and internal to be used by the serializer only
        [Obsolete("To be used by Serializer")]
        internal MRUList() {
            list = new List<T>();
            // Instances built for the serializer start with room for 100 entries.
            capacity = 100;
        }

        public MRUList(int maxSize)
            : this(maxSize, null) {
        }

        public MRUList(int maxSize, IComparer<T> mruComparer) {

            list = new List<T>(maxSize);
            capacity = maxSize;
            Comparer = mruComparer;
        }

        #endregion

        #region Private functions

        private void AddFirst(T entry, bool addFirst) {
            lock (list) {
                // The trimming below relies on a positive capacity.
                DebugExtensions.MustBeTrue(capacity > 0);

                //get rid of duplicate references...
                RemoveAllEqualTo(entry);

                // Trimming always drops from the end, even when the new entry goes to the end.
                // With capacity 3 and [a,b,c], Add(d) gives [a,b,d], while AddFirst(d) gives
                // [d,a,b].
                while (list.Count >= capacity) {
                    list.RemoveAt(list.Count - 1);
                }

                if (addFirst) {
                    list.Insert(0, entry);
                } else {
                    list.Insert(list.Count, entry);
                }
            }
        }

        private void RemoveAllEqualTo(T entry) {

            lock (list) {

                if (Comparer != null) {
                    // A compare result of 0 marks a stored entry as a duplicate to remove.
                    list.RemoveAll((T storedEntry) => { return Comparer.Compare(storedEntry, entry) == 0; });
                } else {
                    // under the cover this does .Equals but will still fail comparing a "null" object with System.DBnull
                    list.RemoveAll((T storedEntry) => { return storedEntry.Equals(entry); });
                }
            }
        }

        #endregion

        #region Public functions

        public virtual void Add(T entry) {
            AddFirst(entry, false);
        }

        public virtual void AddFirst(T entry) {
            AddFirst(entry, true);
        }

        public void SetCapacity(int capacity) {
            lock (list) {
                this.capacity = capacity;
                // Shrinking drops entries from the end, while growing leaves the list as it is. A
                // capacity of 0 empties the list.
                while (list.Count > capacity) {
                    list.RemoveAt(list.Count - 1);
                }
            }
        }

        #endregion

        #region Properties

        public IComparer<T> Comparer {
            get;
            set;
        }

        #endregion

        #region Odds and Ends

        public void Clear() {
            lock (list) {
                list.Clear();
            }
        }

        public void RemoveFirst() {
            lock (list) {
                // On an empty list, this and RemoveLast throw from the underlying List.
                list.RemoveAt(0);
            }
        }

        public void RemoveLast() {
            lock (list) {
                list.RemoveAt(list.Count - 1);
            }
        }

        public void Remove(T entry) {
            RemoveAllEqualTo(entry);
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator<T> GetEnumerator() {
            // The enumerator is taken without the lock. ToArray is the way to get a copy made
            // under the lock.
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return list.GetEnumerator();
        }

        #endregion

        #region Accessors

        public T First {
            get {
                lock (list) {
                    // Throws when the list is empty, and so does Last.
                    return list[0];
                }
            }
        }

        public T Last {
            get {
                lock (list) {
                    return list[list.Count - 1];
                }
            }
        }

        public T[] ToArray() {
            lock (list) {
                return list.ToArray();
            }
        }
        #endregion

        private readonly List<T> list;
        private int capacity;
    }
}
