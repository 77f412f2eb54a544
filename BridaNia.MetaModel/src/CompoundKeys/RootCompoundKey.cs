using System;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;

namespace BridaNia.MetaModel.CompoundKeys
{
    /// <summary>
    /// CompoundKey that represents the object root (not to be confused with eSpace-level objects)
    /// 
    /// Example: "/"
    /// Serialized form: "/"
    /// </summary>
    [Serializable]
    public sealed class RootCompoundKey : CompoundKey
    {
        /// <summary>
        /// Only to be used for serialization/deserialization purposes
        /// </summary>
        [JsonConstructor]
        private RootCompoundKey()
        {
        }

        public override void Accept(ICompoundKeyVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override void SerializeToString(StringBuilder buffer, Action<StringBuilder, CompoundKeyPart> encoder)
        {
            buffer.Append(PathSeparator);
        }

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static readonly RootCompoundKey Instance = new RootCompoundKey();

        /// <summary>
        /// Hash is the same for every RootCompoundKey, consistent with Equals, including instances
        /// built by deserialization.
        /// </summary>
        public override int GetHashCode()
        {
            return typeof(RootCompoundKey).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var other = obj as ICompoundKey;
            if (other == null)
            {
                return false;
            }

            return this.Equals(other);
        }

        public override bool Equals(ICompoundKey other)
        {
            // Any RootCompoundKey is equal to any other, including one built by deserialization
            // rather than Instance.
            return other is RootCompoundKey;
        }
    }
}
