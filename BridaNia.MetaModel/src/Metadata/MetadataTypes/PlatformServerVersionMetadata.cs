/*
 * Holds a required object key and the platform server versions it applies to. A null or empty
 * version list becomes [All], and any other list is kept as given, including All mixed with
 * specific versions.
 */
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;
using System;
using System.Collections.Generic;

namespace BridaNia.MetaModel.Metadata.MetadataTypes {
    public class PlatformServerVersionMetadata<TObjectKey> : IPlatformServerVersionMetadata<TObjectKey>
        where TObjectKey : ObjectKey {
        public TObjectKey Key { get; set; }

        public IEnumerable<PlatformServerVersion> PlatformServerVersionCollection { get; }

        public PlatformServerVersionMetadata(TObjectKey objectKey, params PlatformServerVersion[] versions) {
            Key = objectKey ?? throw new ArgumentNullException(nameof(objectKey));
            PlatformServerVersionCollection = versions == null || versions.Length == 0 ? new PlatformServerVersion[] { PlatformServerVersion.All } : versions;
        }
    }
}
