/*
 * Unversioned metadata item that LifeTime in SystemComponentMetadataCollection appends for its
 * key.
 */
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Metadata;
using BridaNia.MetaModel.Metadata.SystemComponent;

namespace BridaNia.MetaModel.Metadata.MetadataTypes {
    public class LifeTimeMetadata : SystemComponentMetadata {

        public LifeTimeMetadata(ObjectKey objectKey) : base(objectKey) { }

    }
}
