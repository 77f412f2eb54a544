/*
 * Dictionary whose values are sets, filled through AddToCollection. It creates a HashSet for a key
 * on first use and then adds to it, so a duplicate element for the same key is stored once.
 */
using System.Collections.Generic;

namespace ServiceStudio.Plugin.SOAP
{
    internal class SetDictionary<TKey, TValue> : Dictionary<TKey, ISet<TValue>>
    {
        public void AddToCollection(TKey key, TValue element)
        {
            if (!ContainsKey(key))
                this[key] = new HashSet<TValue>();

            this[key].Add(element);
        }

        public void AddToCollection(TKey key, ISet<TValue> elements)
        {
            // An empty elements set still creates an empty entry for the key.
            if (!ContainsKey(key))
                this[key] = new HashSet<TValue>();

            AddElements(key, elements);
        }

        private void AddElements(TKey key, ISet<TValue> elements)
        {
            var temp = this[key];
            foreach (var element in elements)
            {
                temp.Add(element);
            }
        }
    }
}
