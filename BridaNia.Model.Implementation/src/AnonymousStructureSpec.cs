/*
 * Builds an order-independent identity for an anonymous structure from its fields, and derives
 * GUID identities for lists, named records, entity identifiers and basic types. Fields are sorted
 * by type key then custom name on construction, so the same set of fields given in any order
 * hashes to the same GUID through MD5GuidHelper. That GUID is computed on first request, cached,
 * and then drives equality, hashing and ordering. SerializeToString and Parse form a text round
 * trip: fields are separated by spaces, and each field is its key, suffix flag and name separated
 * by commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography.Insecure;

namespace BridaNia.Model.Implementation {
    /// <summary>
    /// Describes the "shape and type" of a structure. 
    /// It contains a "unique identifier" that describes the "shape" of the structure.
    /// Normally that identifier is obtained dynamically, but the "fingerprint" allows the runtime to know by
    /// "structure type type" (only the names/basic types of columns/atts), by "structure full type" (names/basic types/full-type of sub-structures (for records, lists, ...)
    /// This was introduce to simplify the handling of anonymous structures generically
    /// </summary>
    [Serializable]
    public class AnonymousStructureSpec : IComparable<AnonymousStructureSpec> {

        /// <summary>
        /// One column of the structure: its type key, its custom name and whether that name is a
        /// suffix. Its text form is the comma-separated unit that Parse reads back.
        /// </summary>
        [Serializable]
        public class Field {

            private const char NameSeparator = ',';

            private ObjectKeys.GlobalObjectKey typeKey;
            public ObjectKeys.GlobalObjectKey TypeKey { get { return this.typeKey; } }

            private bool customNameIsSuffix;
            public bool CustomNameIsSuffix { get { return this.customNameIsSuffix; } }

            private string customName;
            public string CustomName { get { return this.customName; } }

            public Field(ObjectKeys.GlobalObjectKey typeKey, bool customNameIsSuffix, string customName) {
                this.typeKey = typeKey;
                this.customNameIsSuffix = customNameIsSuffix;
                this.customName = customName;
            }

            /// <summary>
            /// Missing parts fall back to defaults: "k" gives suffix true and an empty name,
            /// "k,,Title" gives suffix false and name Title, and "k,S,Title" gives true and Title,
            /// where k is the key text.
            /// </summary>
            public static Field Parse(string value) {
                var parts = value.Split(NameSeparator);
                var r_typeKey = ObjectKeys.GlobalObjectKey.Parse(parts[0]);
                var r_customNameIsSuffix = parts.Length >= 2 ? parts[1] == "S" : true;
                var r_customName = parts.Length >= 3 ? parts[2] : "";
                return new global::BridaNia.Model.Implementation.AnonymousStructureSpec.Field(r_typeKey, r_customNameIsSuffix, r_customName);
            }

            /// <summary>
            /// Hashes only the type key; fields that are equal under Equals always share a key, so
            /// they still share a hash.
            /// </summary>
            public override int GetHashCode() {
                return this.typeKey.GetHashCode();
            }

            public override bool Equals(object obj) {
                var other = obj as Field;
                return other != null &&
                       this.typeKey == other.typeKey &&
                       this.customNameIsSuffix == other.customNameIsSuffix &&
                       this.customName == other.customName;
            }

            /// <summary>
            /// The suffix flag is written as S or as nothing, which Parse maps back to true or
            /// false.
            /// </summary>
            public override string ToString() {
                return typeKey.ToString() + NameSeparator + (customNameIsSuffix ? "S" : "") + NameSeparator + customName;
            }

        }

        private const char FieldSeparator = ' ';
        private readonly Field[] sortedFields;
        /// <summary>
        /// Guid.Empty here means the identifier has not been computed yet.
        /// </summary>
        private Guid uniqueIdentifier;

        public IEnumerable<Field> Fields { get { return this.sortedFields; } }

        public AnonymousStructureSpec(IEnumerable<Field> fields) {
            // Sorting makes the identifier and the serialized text independent of the order in
            // which the fields are supplied.
            this.sortedFields = fields.OrderBy(s => s.TypeKey).ThenBy(s => s.CustomName).ToArray();
        }

        /// <summary>
        /// Computed on the first call from the sorted fields and cached for later calls; Equals,
        /// GetHashCode and CompareTo all go through here.
        /// </summary>
        public Guid GetUniqueIdentifier() {
            if (uniqueIdentifier.Equals(Guid.Empty)) {
                uniqueIdentifier = MD5GuidHelper.ToGuidUsingDefaultEncoding(sortedFields);
            }
            return uniqueIdentifier;
        }

        /// <summary>
        /// The list identifier depends only on the element's identifier, so two lists of the same
        /// element structure get the same GUID.
        /// </summary>
        public static Guid GetUniqueIdentifierForList(Guid elementTypeUniqueIdentifier) {
            const string listPrefix = "<List:";
            return MD5GuidHelper.ToGuidUsingDefaultEncoding(listPrefix + elementTypeUniqueIdentifier.ToString() + ">");
        }

        public static Guid GetUniqueIdentifierForNamedRecord(ObjectKeys.GlobalObjectKey namedRecordKey) {
            return GetUniqueIdentifierForKey(namedRecordKey);
        }

        public static Guid GetUniqueIdentifierForEntityIdentifier(ObjectKeys.GlobalObjectKey entityIdentifierKey) {
            return GetUniqueIdentifierForKey(entityIdentifierKey);
        }

        /// <summary>
        /// Named records and entity identifiers share this path, so one key yields the same GUID
        /// under either public method.
        /// </summary>
        private static Guid GetUniqueIdentifierForKey(ObjectKeys.GlobalObjectKey key) {
            return MD5GuidHelper.ToGuidUsingDefaultEncoding(RuntimeCommon.ObjectKeyUtils.DatabaseValue(key));
        }

        public static Guid GetUniqueIdentifierForBasicType(ObjectKeys.ObjectKey typeKey) {
            return MD5GuidHelper.ToGuidUsingDefaultEncoding(RuntimeCommon.ObjectKeyUtils.DatabaseValue(typeKey));
        }

        public override int GetHashCode() {
            return this.GetUniqueIdentifier().GetHashCode();
        }

        public override bool Equals(object obj) {
            var other = obj as AnonymousStructureSpec;
            return other != null &&
                   this.GetUniqueIdentifier() == other.GetUniqueIdentifier();
        }

        public string SerializeToString() {
            return this.sortedFields.StrCat(FieldSeparator.ToString());
        }

        public override string ToString() {
            return this.SerializeToString();
        }

        /// <summary>
        /// Splits on spaces and parses each field; the constructor re-sorts them, so the result
        /// equals a spec built from the same fields in any order.
        /// </summary>
        public static AnonymousStructureSpec Parse(string value) {
            return new AnonymousStructureSpec(value.Split(FieldSeparator).Select(s => Field.Parse(s)));
        }

        public int CompareTo(AnonymousStructureSpec other) {
            return this.GetUniqueIdentifier().CompareTo(other.GetUniqueIdentifier());
        }

    }

}
