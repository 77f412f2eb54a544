/*
 * Builds slash-separated compound keys that locate extension objects within an extension. An
 * extension itself always gets the key "/". For an object, the key is built by recursing up its
 * parent chain first, so ancestors appear before descendants, and each segment is the collection
 * index as a local key value, a dot, and the object key.
 */
using BridaNia.Model.Implementation.Keys.ModelAPI.V1;
using BridaNia.Model.Implementation.Extensions.ModelAPI.V1;
using System;
using System.Linq;
using System.Text;

namespace BridaNia.Model.Implementation.Extensions {
    internal static class ExtensionCompoundKeyCreator {
        public static CompoundKeyImplementation CreateCompoundKey(this Extension extension) {
            return new CompoundKeyImplementation('/'.ToString());
        }
        public static CompoundKeyImplementation CreateCompoundKey(this ExtensionObject extensionObject) {
            StringBuilder buffer = new StringBuilder();
            // Extension Object
            if (extensionObject != null)
                SerializeToString(buffer, extensionObject, extensionObject.Parent);
            return new CompoundKeyImplementation(buffer.ToString());
        }
        
        /// <summary>
        /// Example: object C sits under object P, and P sits directly under the extension. The
        /// recursion for P appends "/" and then P's segment. Back in C's call, "/" and C's segment
        /// follow, giving "/Pindex.Pkey/Cindex.Ckey". A parent that is neither an object nor an
        /// extension adds no prefix at all.
        /// </summary>
        public static void SerializeToString(StringBuilder buffer, ExtensionObject extensionObject, IExtensionObjectParent parent) {
            var parentExtensionObject = parent as ExtensionObject;
            if (parentExtensionObject != null) {
                SerializeToString(buffer, parentExtensionObject, parentExtensionObject.Parent);
                buffer.Append('/');
            }
            else {
                var parentExtension = parent as Extension;
                if (parentExtension != null)
                    SerializeToString(buffer, parentExtension);
            }
            buffer.Append(extensionObject.CollectionIndex.ToLocalKeyValue()); buffer.Append('.'); buffer.Append(extensionObject.ObjectKey);
        }

        private static void SerializeToString(StringBuilder buffer, Extension parentExtension) {
            buffer.Append('/');
        }
    }
}
