using System;
using System.Text;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using Newtonsoft.Json;

namespace BridaNia.MetaModel.CompoundKeys
{
    /// <summary>
    /// CompoundKeyParts are used to navigate to MetaObjects that are inside a group key or a list item
    /// Serialized form: &lt;collection-index&gt;.&lt;object-key&gt;
    /// </summary>
    [Serializable]
    public sealed class CompoundKeyPart
    {
        /// <summary>
        /// Identifies the group key or list element
        /// </summary>
        [JsonProperty] private readonly LocalKeyValue collectionIndex;

        /// <summary>
        /// Identifies the element inside the group key or list
        /// </summary>
        [JsonProperty] private readonly ObjectKey objectKey;

        /// <summary>
        /// Identifies the group key or list element
        /// </summary>
        public LocalKeyValue CollectionIndex { get { return this.collectionIndex; } }

        /// <summary>
        /// Identifies the element inside the group key or list
        /// </summary>
        public ObjectKey ObjectKey { get { return this.objectKey; } }

        /// <summary>
        /// Constructs a new CompoundKeyPart object
        /// </summary>
        /// <param name="collectionIndex">Collection Index of the MetaObject</param>
        /// <param name="objectKey">The ObjectKey of the MetaObject (should be local)</param>
        public CompoundKeyPart(LocalKeyValue collectionIndex, ObjectKey objectKey)
        {
            // The Root collection index is not allowed in a part, and the ObjectKey is required.
            DebugExtensions.MustNotBeEqualTo(collectionIndex, LocalKeyValue.Root);
            DebugExtensions.MustBeSet(objectKey);

            this.collectionIndex = collectionIndex;
            this.objectKey = objectKey;
        }
        
        public override int GetHashCode()
        {
            return collectionIndex.GetHashCode() ^ objectKey.GetHashCode();
        }

        internal int GetHashCodeIgnoringObjectKeyParent()
        {
            return collectionIndex.GetHashCode() ^ objectKey.GetHashCodeIgnoringParent();
        }

        public override bool Equals(object obj)
        {
            CompoundKeyPart other = obj as CompoundKeyPart;
            // Unlike EqualsIgnoringObjectKeyParent, this compares ObjectKeys including their
            // parent.
            return other != null && ((this == other) || ((this.collectionIndex == other.collectionIndex) && this.objectKey.Equals(other.objectKey)));
        }

        internal bool EqualsIgnoringObjectKeyParent(object obj)
        {
            return EqualsIgnoringObjectKeyParent(obj as CompoundKeyPart, (thisCol, otherCol) => thisCol == otherCol);
        }

        internal bool EqualsIgnoringOriginalCollections(CompoundKeyPart other)
        {
            // Lets an "original" entity collection match its plain counterpart, for example
            // EntityAttributeOriginal against EntityAttribute.
            return EqualsIgnoringObjectKeyParent(other, (thisCol, otherCol) => thisCol == otherCol || GetCollectionIgnoringOriginals(thisCol) == GetCollectionIgnoringOriginals(otherCol));
        }

        private static LocalKeyValue GetCollectionIgnoringOriginals(LocalKeyValue col)
        {
            switch (col)
            {
                case LocalKeyValue.EntityConstraintOriginal: return LocalKeyValue.EntityConstraint;
                case LocalKeyValue.EntityIndexOriginal: return LocalKeyValue.EntityIndex;
                case LocalKeyValue.EntityAttributeOriginal: return LocalKeyValue.EntityAttribute;
                default: return col;
            }
        }

        private bool EqualsIgnoringObjectKeyParent(CompoundKeyPart other, Func<LocalKeyValue, LocalKeyValue, bool> equalCollectionIndexes)
        {
            return other != null && equalCollectionIndexes(collectionIndex, other.collectionIndex) && this.objectKey.EqualsIgnoringParent(other.objectKey);
        }

        /// <summary>
        /// Serializes the key part into a string.
        /// The format is "&lt;localKey&gt;.&lt;ObjectKey&gt;"
        /// </summary>
        /// <param name="buffer">The buffer where the serialized form will be appended</param>
        public void SerializeToString(StringBuilder buffer)
        {
            SerializeToString(buffer, EncodeCollectionIndex);
        }

        /// <summary>
        /// Serializes the key part into a string, using an alternative encoding for the collection Index part.
        /// The format is "&lt;encodedCollectionIndex&gt;.&lt;ObjectKey&gt;"
        /// </summary>
        /// <param name="buffer">The buffer where the serialized form will be appended</param>
        /// <param name="collectionIndexEncoder">The encoder function for the collection index</param>
        public void SerializeToString(StringBuilder buffer, Action<StringBuilder, LocalKeyValue> collectionIndexEncoder)
        {
            collectionIndexEncoder(buffer, this.collectionIndex);
            // A local key whose local part equals the collection index is written as the index
            // alone; Parse rebuilds it through ObjectKey.NewKey, so "AP" and "AP.<key>"
            // round-trip.
            if (this.objectKey.IsLocal && this.objectKey.LocalPart == this.collectionIndex)
            {
                return;
            }

            buffer.Append(CompoundKey.GroupKeySeparator);
            buffer.Append(this.objectKey.ToString("S" /* Serialized Form */));
        }

        /// <summary>
        /// Serializes the key part into a string
        /// </summary>
        /// <returns>The serialized key part in the format "&lt;localKey&gt;.&lt;ObjectKey&gt;"</returns>
        public string SerializeToString()
        {
            var buffer = new StringBuilder();
            this.SerializeToString(buffer);
            return buffer.ToString();
        }

        /// <summary>
        /// Serializes the key part into a string, using an alternative encoding for the collection Index part.
        /// </summary>
        /// <param name="collectionIndexEncoder">The encoder function for the collection index</param>
        /// <returns>The serialized key part in the format "&lt;EncodedCollectionIndex&gt;.&lt;ObjectKey&gt;"</returns>
        public string SerializeToString(Action<StringBuilder, LocalKeyValue> collectionIndexEncoder)
        {
            var buffer = new StringBuilder();
            this.SerializeToString(buffer, collectionIndexEncoder);
            return buffer.ToString();
        }

        /// <summary>
        /// Serializes the CompoundKeyPart into a serialized form
        /// </summary>
        /// <returns>The serialized key part in the format "&lt;localKey&gt;.&lt;ObjectKey&gt;"</returns>
        public override string ToString()
        {
            return this.SerializeToString();
        }

        /// <summary>
        /// Constructs a new CompoundKeyPart object by reading the serialized form in the specified string.
        /// Assumes that the collection index is encoded by its enum name, followed by a '.' and then the serialized
        /// form of the ObjectKey.
        /// </summary>
        /// <param name="str">The string to read the key from</param>
        public static CompoundKeyPart Parse(string str)
        {
            return Parse(str, DecodeCollectionIndex);
        }

        /// <summary>
        /// Constructs a new CompoundKeyPart object by reading the serialized form in the specified string.
        /// </summary>
        /// <param name="str">The string to read the key from</param>
        /// <param name="collectionIndexDecoder">The decoder function for the collection index</param>
        public static CompoundKeyPart Parse(string str, Func<string, LocalKeyValue> collectionIndexDecoder)
        {
            LocalKeyValue collectionIndex;
            ObjectKey objectKey;

            // Search for the separator between the collection index and the object key
            var sepIndex = str.IndexOf(CompoundKey.GroupKeySeparator);
            if (sepIndex != -1)
            {
                collectionIndex = collectionIndexDecoder(str.Substring(0, sepIndex));
                objectKey = ObjectKey.Parse(str.Substring(sepIndex + 1));
            }
            else
            {
                collectionIndex = collectionIndexDecoder(str);
                // With no separator, the key is rebuilt from the collection index alone, mirroring
                // the short form that SerializeToString writes.
                objectKey = ObjectKey.NewKey(collectionIndex);
            }

            return new CompoundKeyPart(collectionIndex, objectKey);
        }

        /// <summary>
        /// Default key encoder. Encodes the collectionIndex enum by its name
        /// </summary>
        public static void EncodeCollectionIndex(StringBuilder buffer, LocalKeyValue collectionIndex)
        {
            buffer.Append(collectionIndex.ToString());
        }

        /// <summary>
        /// Default key decoder. Decodes the collectionIndex enum from its name
        /// </summary>
        public static LocalKeyValue DecodeCollectionIndex(string str)
        {
            // Unknown names are passed to ParseEnum, with no fallback to a default value.
            return str.ParseEnum<LocalKeyValue>();
        }
    }
}
