/*
 * Helpers shared by the 2.0 and 3.0 collecting visitors. AddAttributes counts, per object type and
 * attribute name, how often an attribute was left unmapped by deserialization. GetAttributeInfo
 * turns that count into result records.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.REST.Parser {
    internal static class CollectUnparsedAttributesUtils {
        /// <summary>
        /// Once the stack reaches this many frames, the collecting visitors throw
        /// StackOverflowException, which bounds recursion over deeply nested schemas.
        /// </summary>
        internal const int MAX_STACK_SIZE = 300;

        /// <summary>
        /// The records are lazy: they are built only when enumerated, so they reflect the
        /// dictionary at that moment.
        /// </summary>
        public static IEnumerable<UnparsedAttributeInfo> GetAttributeInfo(IDictionary<(Type ObjectType, string AttributeName), int> unparsedAttributesCount) {
            foreach (var keyValuePair in unparsedAttributesCount) {
                yield return new UnparsedAttributeInfo(keyValuePair.Key.ObjectType, keyValuePair.Key.AttributeName, keyValuePair.Value);
            }
        }

        /// <summary>
        /// Keys use the object's runtime type, so the same unknown name on two different classes is
        /// counted separately. For example, two objects of one type that each have an unknown "x"
        /// give ("x", that type) a count of 2. Objects with no extension data add nothing.
        /// </summary>
        public static void AddAttributes(BaseJsonObject jsonObject, IDictionary<(Type ObjectType, string AttributeName), int> unparsedAttributesCount) {
            if (jsonObject.UnparsedAttributes != null) {
                foreach (var attributeName in jsonObject.UnparsedAttributes.Keys) {
                    (Type jsonObjectType, string attributeName) key = (jsonObject.GetType(), attributeName);

                    if (unparsedAttributesCount.TryGetValue(key, out int count)) {
                        unparsedAttributesCount[key] = count + 1;
                    } else {
                        unparsedAttributesCount[key] = 1;
                    }
                }
            }
        }
    }
}
