/*
 * Unversioned metadata item that ESpaceKey in SystemComponentMetadataCollection appends for its
 * key.
 */
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Metadata;
using BridaNia.MetaModel.Metadata.SystemComponent;

namespace BridaNia.MetaModel.Metadata.MetadataTypes {
    public class ESpaceKeyMetaData : SystemComponentMetadata {
        public ESpaceKeyMetaData(ObjectKey objectKey) : base(objectKey) { }
    }
}
