/*
 * Stores metadata objects in a dictionary indexed by each item's own Key, so callers pass only the
 * metadata when adding. Lookups, containment checks and removals reject a null key. Enumeration
 * yields the stored metadata values, not the keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
namespace BridaNia.MetaModel.Metadata
{
    public class KeyCollectionWithMetadata<TObjectKey, TMetadata> : 
        IKeyCollectionWithMetadata<TObjectKey, TMetadata>
        where TObjectKey : ObjectKey
        where TMetadata : IMetadata<TObjectKey>
    {
        public int Count => this.dictionary.Count;

        private readonly IDictionary<TObjectKey, TMetadata> dictionary = new Dictionary<TObjectKey, TMetadata>();

        /// <summary>
        /// A missing key throws KeyNotFoundException here and in Get, as the Dictionary indexer
        /// does, so call ContainsKey first when absence is possible.
        /// </summary>
        public TMetadata this[TObjectKey objectKey] => this.dictionary[objectKey];

        public void Add(TMetadata metadata)
        {
            if (metadata is null)
            {
                throw new ArgumentNullException(nameof(metadata));
            }

            if (metadata.Key is null)
            {
                throw new ArgumentNullException(nameof(metadata.Key));
            }

            // Dictionary.Add throws ArgumentException when the key is already present, so
            // replacing an entry needs a Remove first.
            this.dictionary.Add(metadata.Key, metadata);
        }

        public TMetadata Get(TObjectKey key)
        {
            if (key is null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            return this.dictionary[key];
        }
        
        public bool ContainsKey(TObjectKey key)
        {
            if (key is null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            return this.dictionary.ContainsKey(key);
        }

        public void Remove(TObjectKey key)
        {
            if (key is null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // Removing a key that is not present does nothing, because Dictionary.Remove just
            // returns false.
            this.dictionary.Remove(key);
        }

        public void Clear()
        {
            this.dictionary.Clear();
        }

        public IEnumerator<TMetadata> GetEnumerator()
        {
            return this.dictionary.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
