/*
 * Base for metadata items that carry an object key and the platform server versions they apply to.
 * A null or empty version list becomes [All]. When the same item type is added again,
 * SystemComponentMetadataCollection swaps in the merged list through
 * ReplacePlatformServerVersionCollection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using IPlatformServerVersionMetadata = BridaNia.MetaModel.Metadata.MetadataTypes.IPlatformServerVersionMetadata<BridaNia.ObjectKeys.ObjectKey>;
using BridaNia.ObjectKeys;

namespace BridaNia.MetaModel.Metadata.SystemComponent {
    /// <summary>
    /// Metadata that has versions associated to it
    /// </summary>
    public abstract class SystemComponentVersionedMetadata : ISystemComponentVersionedMetadata, IPlatformServerVersionMetadata {
        public ObjectKey Key { get; set; }


        public IEnumerable<PlatformServerVersion> PlatformServerVersionCollection {
            get { return this.platformServerVersionCollection; }
        }


        /// <summary>
        /// Starts empty, so the parameterless constructor leaves an item with no versions, while
        /// the other constructor defaults to [All].
        /// </summary>
        private IList<PlatformServerVersion> platformServerVersionCollection = new List<PlatformServerVersion>();



        public SystemComponentVersionedMetadata() { }


        public SystemComponentVersionedMetadata(ObjectKey objectKey, params PlatformServerVersion[] includeInVersion) {
            Key = objectKey ?? throw new ArgumentNullException(nameof(objectKey));

            this.platformServerVersionCollection = includeInVersion == null || includeInVersion.Length == 0
                ? new PlatformServerVersion[] { PlatformServerVersion.All } : includeInVersion;

        }


        /// <summary>
        /// Stores a new list built from the given versions, so later changes to the argument do not
        /// affect this item.
        /// </summary>
        public void ReplacePlatformServerVersionCollection(IEnumerable<PlatformServerVersion> platformServerVersions) {
            this.platformServerVersionCollection = platformServerVersions.ToList();
        }


        /// <summary>
        /// Replaces the whole version list rather than appending to it, and null or empty gives
        /// [All].
        /// </summary>
        public void Add(params PlatformServerVersion[] includeInVersion) {
            this.platformServerVersionCollection = includeInVersion == null || includeInVersion.Length == 0
              ? new PlatformServerVersion[] { PlatformServerVersion.All } : includeInVersion;
        }
    }
}
