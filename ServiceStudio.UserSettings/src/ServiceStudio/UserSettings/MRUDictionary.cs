/*
 * Maps keys to values while keeping them ordered by recency, and evicts the least recently used
 * entry once the count reaches capacity. A linked list holds the order, with the most recent entry
 * first. A dictionary points each key at its list node, so lookups and moves to the front skip a
 * list scan. Add, Set and TryGetValue all put the touched entry at the front. Each mutation holds
 * a lock on the instance. Most methods first check without the lock and then check again under it,
 * because the entry may have changed in between.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;

namespace ServiceStudio.UserSettings
{
    /// <summary>
    /// A most recently used dictionary of limited size. A maximum of MaxSize items are saved.
    /// Takes into account the order in which items are entered (by adding or setting values).
    /// </summary>
    public class MRUDictionary<TKey, TValue> : IEnumerable<DictionaryEntry<TKey, TValue>>
    {
        /// <summary>
        /// Recency order: First is the most recently used entry and Last is the next one to evict.
        /// </summary>
        LinkedList<DictionaryEntry<TKey, TValue>> mruList;
        /// <summary>
        /// Holds exactly the keys whose nodes are in mruList; every mutation updates both
        /// collections together.
        /// </summary>
        volatile Dictionary<TKey, LinkedListNode<DictionaryEntry<TKey, TValue>>> mruDictionary;
        int capacity;

        /// <summary>
        /// Starts with capacity 0; SetCapacity sets the real limit.
        /// </summary>
        [Obsolete("To be used by Serializer")]
        internal MRUDictionary() : this(0) { }
        internal MRUDictionary(int capacity)
        {
            this.capacity = capacity;
            mruList = new LinkedList<DictionaryEntry<TKey, TValue>>();
            mruDictionary = new Dictionary<TKey, LinkedListNode<DictionaryEntry<TKey, TValue>>>(capacity);
        }

        /// <summary>
        /// Removes entries from the tail until the count fits. For example, five entries with a new
        /// capacity of 3 lose the two least recently used. Raising the capacity removes nothing.
        /// </summary>
        public void SetCapacity(int capacity)
        {
            lock (this)
            {
                this.capacity = capacity;
                
                while (mruDictionary.Count > capacity)
                {
                    LinkedListNode<DictionaryEntry<TKey, TValue>> node = mruList.Last;
                    mruList.RemoveLast();
                    mruDictionary.Remove(node.Value.Key);
                }
            }
        }

        /// <summary>
        /// Inserts at the front without evicting, so the caller must leave room. The debug check
        /// asserts this, and Dictionary.Add throws if the key already exists.
        /// </summary>
        public void Add(DictionaryEntry<TKey, TValue> item)
        {
            DebugExtensions.MustBeTrue(mruDictionary.Count < capacity);

            LinkedListNode<DictionaryEntry<TKey, TValue>> node = new LinkedListNode<DictionaryEntry<TKey, TValue>>(item);
            lock (this)
            {
                mruDictionary.Add(item.Key, node);
                mruList.AddFirst(node);
            }
        }   

        /// <summary>
        /// An existing key keeps both its value and its position. A new key arriving when the
        /// dictionary is full first evicts the tail. For example, with capacity 2 holding B then A,
        /// adding C drops A and leaves C, B. The nested lock in Add(entry) is re-entered on the
        /// same thread.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            LinkedListNode<DictionaryEntry<TKey, TValue>> node;
            if (mruDictionary.TryGetValue(key, out node))
            {
                return;
            }

            lock (this)
            {
                if (!mruDictionary.TryGetValue(key, out node))
                {
                    if (mruDictionary.Count >= capacity)
                    {
                        node = mruList.Last;
                        mruList.RemoveLast();
                        mruDictionary.Remove(node.Value.Key);
                    }

                    Add(new DictionaryEntry<TKey, TValue>(key, value));
                }
            }
        }

        /// <summary>
        /// Replaces the value of an existing key in place and moves it to the front. A missing key
        /// goes through Add(key, value), which can evict.
        /// </summary>
        public void Set(TKey key, TValue value)
        {
            LinkedListNode<DictionaryEntry<TKey, TValue>> node;
            if (mruDictionary.TryGetValue(key, out node))
            {
                lock (this)
                {
                    if (mruDictionary.TryGetValue(key, out node))
                    {
                        node.Value.Value = value;
                        // An entry that is already first stays where it is.
                        if (mruList.First != node)
                        {
                            mruList.Remove(node);
                            mruList.AddFirst(node);
                        }
                    }
                }
            }
            else
            {
                Add(key, value);
            }
        }

        /// <summary>
        /// A successful read also moves the entry to the front, so lookups count as use. A missing
        /// key yields default(TValue) and false.
        /// </summary>
        public bool TryGetValue(TKey key, out TValue value)
        {
            LinkedListNode<DictionaryEntry<TKey, TValue>> node;
            if (mruDictionary.TryGetValue(key, out node))
            {
                lock (this)
                {
                    if (mruDictionary.TryGetValue(key, out node))
                    {
                        value = node.Value.Value;

                        if (mruList.First != node)
                        {
                            mruList.Remove(node);
                            mruList.AddFirst(node);
                        }

                        return true;
                    }
                }
            }
            value = default(TValue);
            return false;
        }
        /// <summary>
        /// Removes the key from both the map and the list; returns false if it was absent.
        /// </summary>
        public bool Remove(TKey key)
        {
            LinkedListNode<DictionaryEntry<TKey, TValue>> node;
            if (mruDictionary.TryGetValue(key, out node))
            {
                lock (this)
                {
                    if (mruDictionary.TryGetValue(key, out node))
                    {
                        mruDictionary.Remove(key);
                        mruList.Remove(node);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Yields entries from least to most recently used. Calling Add(entry) on them in this
        /// order, which puts each at the front, rebuilds the same recency order.
        /// </summary>
        public IEnumerator<DictionaryEntry<TKey, TValue>> GetEnumerator()
        {
            IEnumerable<DictionaryEntry<TKey, TValue>> result;
            lock (this)
            {
                result = mruList.Reverse();
            }
            return result.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
