/*
 * Derives deterministic ObjectKeys by concatenating an object type with a name, optionally
 * preceded by a parent key, and hashing the result into a GUID with an MD5-based helper, so equal
 * inputs always give the same key.
 */
namespace BridaNia.Model.Implementation.Oml.Upgrader {
    using BridaNia.FrameworkExtensions;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using BridaNia.RuntimeCommon.Cryptography.Insecure;
    using System.Runtime.CompilerServices;

    public static class KeyUpgrader {
        public static class ElementTypesForKeyHash {
            public const string Entity = "Entity";
        }

        private static ObjectKey _GetNewKeyFromTypeSpaceKeyAdOriginalNameAndParentKey(string objectType, params string[] bits)
        {
            // The empty separator means the parts are joined directly: type "Entity", parent "P"
            // and name "X" give "EntityPX", and ("A","BC") hashes the same as ("AB","C").
            string str = objectType + CollectionsExtensions.StrCat(bits, string.Empty);
            return GetNewKeyFromString(str);
        }

        public static ObjectKey GetNewKeyFromString(string value) => ObjectKey.NewKey(MD5GuidHelper.ToGuidUsingDefaultEncoding(value));

        public static ObjectKey GetNewKeyFromTypeAndName(string objectType, string objectName) => _GetNewKeyFromTypeSpaceKeyAdOriginalNameAndParentKey(objectType, new string[] { objectName });

        /// <summary>
        /// Serializes the parent with ToString, so it yields the same key as the string overload
        /// given that serialized form.
        /// </summary>
        public static ObjectKey GetNewKeyFromTypeParentKeyAndName(string objectType, ObjectKey parentKey, string objectName) => GetNewKeyFromTypeParentKeyAndName(objectType, parentKey.ToString(), objectName);

        public static ObjectKey GetNewKeyFromTypeParentKeyAndName(string objectType, string serializedParentKey, string objectName) => _GetNewKeyFromTypeSpaceKeyAdOriginalNameAndParentKey(objectType, new string[] { serializedParentKey, objectName });
    }
}
