/*
 * Declares metadata interfaces across three namespaces. Every metadata item exposes a settable
 * object key. Platform server version metadata adds the versions an item applies to. A metadata
 * collection is itself such an item, and it also enumerates its items and searches them by type.
 * System component versioned metadata adds a way to replace its version list.
 */
namespace BridaNia.MetaModel.Metadata
{
    using System.Collections.Generic;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.MetaModel.Metadata.MetadataTypes;
    using global::BridaNia.ObjectKeys;

    public interface IMetadataCollection<TObjectKey> : IPlatformServerVersionMetadata<TObjectKey>, IEnumerable<IMetadata<TObjectKey>>
        where TObjectKey : ObjectKey
    {
        IEnumerable<IMetadata<TObjectKey>> MetadataItems { get; }
        bool ContainsMetadata<TMetadataItemToFind>() where TMetadataItemToFind : IMetadata<TObjectKey>;
        TMetadataItem GetMetadata<TMetadataItem>() where TMetadataItem : IMetadata<ObjectKey>;
        bool ContainsPlatformServerVersion<TMetadata>(PlatformServerVersion platformServerVersion) where TMetadata : IMetadata<ObjectKey>;

    }

    public interface IMetadata<TObjectKey> where TObjectKey : ObjectKey
    {
        TObjectKey Key { get; set; }
    }
}

namespace BridaNia.MetaModel.Metadata.MetadataTypes
{

    using System.Collections.Generic;
    using BridaNia.MetaModel.Enumerations;
    using global::BridaNia.ObjectKeys;


    /// <summary>
    /// Generic over the key type; ISystemComponentVersionedMetadata fixes the key type to the base
    /// ObjectKey.
    /// </summary>
    public interface IPlatformServerVersionMetadata<TObjectKey> : global::BridaNia.MetaModel.Metadata.IMetadata<TObjectKey>
        where TObjectKey : ObjectKey
    { 
        IEnumerable<PlatformServerVersion> PlatformServerVersionCollection { get; }
    }
}

namespace BridaNia.MetaModel.Metadata.SystemComponent
{
    using System.Collections.Generic;
    using global::BridaNia.MetaModel.Enumerations;
    using global::BridaNia.MetaModel.Metadata.MetadataTypes;
    using global::BridaNia.ObjectKeys;

    public interface ISystemComponentVersionedMetadata : IPlatformServerVersionMetadata<ObjectKey>
    {
        /// <summary>
        /// Takes the new versions as a whole sequence in place of the current collection.
        /// </summary>
        void ReplacePlatformServerVersionCollection(IEnumerable<PlatformServerVersion> platformServerVersions);
    }
}
