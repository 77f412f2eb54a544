/*
 * Metadata marking a key as a referenceable system extension in the given platform server
 * versions, where a null or empty version list means all versions.
 */
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.Metadata.SystemComponent;

namespace BridaNia.MetaModel.Metadata.MetadataTypes {
    public class ReferenceableSystemExtensionMetaData : SystemComponentVersionedMetadata {
        public ReferenceableSystemExtensionMetaData() { }

        /// <summary>
        /// Activator in AddVersionedMetaData calls this constructor with the key and the version
        /// array.
        /// </summary>
        public ReferenceableSystemExtensionMetaData(ObjectKey objectKey, params PlatformServerVersion[] includeInVersion)
            : base(objectKey, includeInVersion == null || includeInVersion.Length == 0 ? new PlatformServerVersion[] { PlatformServerVersion.All } : includeInVersion) { }

    }
}
