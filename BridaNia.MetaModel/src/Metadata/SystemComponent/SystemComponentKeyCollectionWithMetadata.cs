/*
 * Specializes the keyed collection for entries that each hold a collection of metadata items. It
 * adds a check for whether a key's collection holds an item of a given type, and a helper that
 * maps a version string to a PlatformServerVersion value.
 */
using System;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.Metadata;
using BridaNia.ObjectKeys;
using System.Linq;
namespace BridaNia.MetaModel.Metadata.SystemComponent
{
    internal class SystemComponentKeyCollectionWithMetadata :
        KeyCollectionWithMetadata<ObjectKey, SystemComponentMetadataCollection>
    {
        public PlatformServerVersion ConvertToPlarformServerVersion(string serverApplicationsInfoVersion)
        {
            var returnValue = PlatformServerVersion.All;
            if (!string.IsNullOrEmpty(serverApplicationsInfoVersion) && serverApplicationsInfoVersion.Length > 2)
            {
                // For "11.0", the first two characters "11" are taken and "V11" is tried as an
                // enum name.
                var serverVersionDetail = serverApplicationsInfoVersion.TrimStart().Substring(0, 2);

                if (!Enum.TryParse(
                         "V" + serverVersionDetail, out returnValue))
                {
                    // TryParse sets the out value to the default on failure, so All is assigned
                    // again here.
                    returnValue = PlatformServerVersion.All;
                }

            }
            return returnValue;
        }

        public bool ContainsKey<T>(ObjectKey key)
            where T : IMetadata<ObjectKey>
        {
            if (key is null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var result = false;

            if (ContainsKey(key))
            {
                // True only when the key is present and at least one of its items is of type T.
                if (this[key].MetadataItems.Any(x => x is T))
                    result =  true;
            }

            return result;
        }
    }
}
