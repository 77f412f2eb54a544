using System;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;

namespace BridaNia.MetaModel.CompoundKeys
{
    /// <summary>
    /// CompoundKey that represents the current object.
    /// 
    /// Serialized form: "."
    /// </summary>
    [Serializable]
    public sealed class CurrentCompoundKey : CompoundKey
    {
        /// <summary>
        /// Parse checks for this text before splitting on '/', so "." alone is never treated as a
        /// child part.
        /// </summary>
        internal const string SerializedForm = ".";

        /// <summary>
        /// Only to be used for serialization/deserialization purposes
        /// </summary>
        [JsonConstructor]
        private CurrentCompoundKey()
        {
        }

        public override void Accept(ICompoundKeyVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override void SerializeToString(StringBuilder buffer, Action<StringBuilder, CompoundKeyPart> encoder)
        {
            buffer.Append(SerializedForm);
        }

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static readonly CurrentCompoundKey Instance = new CurrentCompoundKey();

        /// <summary>
        /// Hash is the same for every CurrentCompoundKey, consistent with Equals, which treats all
        /// of them as equal (deserialization may create objects other than Instance).
        /// </summary>
        public override int GetHashCode()
        {
            return SerializedForm.GetHashCode();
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
            return other is CurrentCompoundKey;
        }
    }
}
