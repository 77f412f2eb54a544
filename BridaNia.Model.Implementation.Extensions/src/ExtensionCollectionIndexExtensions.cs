/*
 * Turns an extension collection index into a local key value by casting its numeric value through
 * ushort.
 */
using BridaNia.ObjectKeys;

namespace BridaNia.Model.Implementation.Extensions {
    /// <summary>
    /// Extensions for LocalKey
    /// </summary>
    public static class ExtensionCollectionIndexExtensions {
        public static LocalKeyValue ToLocalKeyValue(this ExtensionCollectionIndex collectionIndex) =>
            (LocalKeyValue)(ushort)collectionIndex;
    }
}
