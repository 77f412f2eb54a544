/*
 * A collection of metadata items looked up by ObjectKey and enumerated as the items themselves.
 */
namespace BridaNia.MetaModel.Metadata
{
    using BridaNia.ObjectKeys;
    using System.Collections.Generic;

    public interface IKeyCollectionWithMetadata<TObjectKey, TMetadata> : IEnumerable<TMetadata>
        where TObjectKey : ObjectKey
        where TMetadata : IMetadata<TObjectKey>
    {
        TMetadata this[TObjectKey objectKey] { get; }
        int Count { get; }

        /// <summary>
        /// Add takes no separate key, because each item carries its own key through IMetadata.Key.
        /// </summary>
        void Add(TMetadata metadata);
        void Clear();
        bool ContainsKey(TObjectKey key);
        TMetadata Get(TObjectKey key);
        void Remove(TObjectKey key);
    }
}
