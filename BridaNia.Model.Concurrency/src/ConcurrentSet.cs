/*
 * Wraps a HashSet so each member runs under a lock on that set, letting several threads add,
 * remove and query it at once.
 */
using System.Collections.Generic;
using System.Linq;


namespace BridaNia.Model.Concurrency
{
    public class ConcurrentSet<T>
    {
        public void Add(T element)
        {
            lock (set)
                set.Add(element);
        }

        public bool Remove(T element)
        {
            lock (set)
                return set.Remove(element);
        }

        public int Count
        {
            get
            {
                lock (set)
                    return set.Count;
            }
        }

        public bool Contains(T element)
        {
            lock (set)
                return set.Contains(element);
        }

        /// <summary>
        /// Returns a copy made under the lock, so callers can enumerate it while other threads
        /// change the set.
        /// </summary>
        public List<T> Values
        {
            get
            {
                lock (set)
                    return set.ToList();
            }
        }

        readonly HashSet<T> set = new HashSet<T>();
    }
}
