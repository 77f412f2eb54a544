using System;

namespace ServiceStudio.Plugin.REST.Parser {
    /// <summary>
    /// Records an attribute that a schema class left unparsed, together with how many times it was
    /// seen.
    /// </summary>
    public class UnparsedAttributeInfo {
        public string SchemaClass;
        public string UnparsedAttribute;
        public int Count;

        public UnparsedAttributeInfo(Type schemaClassType, string unparsedAttrName, int count) {
            // Only the simple type name is kept, so ToString prints something like
            // Operation20.name (count: 3).
            SchemaClass = schemaClassType.Name;
            UnparsedAttribute = unparsedAttrName;
            Count = count;
        }

        public override string ToString() {
            return $"{SchemaClass}.{UnparsedAttribute} (count: {Count})";
        }
    }
}
