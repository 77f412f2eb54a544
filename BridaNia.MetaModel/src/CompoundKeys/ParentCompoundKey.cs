/*
 * A chain of "^" steps in which each level wraps the level above it, and the bottom level has a
 * null parentKey. Serialization writes the wrapped level, then "/", then "^", so
 * ParentParentCompoundKey serializes as "^/^". CompoundKey.Parse returns the two shared static
 * instances for one and two levels and builds new objects for deeper chains. Equality depends only
 * on the chain's depth.
 */
using JetBrains.Annotations;
using BridaNia.RuntimeCommon;
using Newtonsoft.Json;
using System;
using System.Text;

namespace BridaNia.MetaModel.CompoundKeys
{
    /// <summary>
    /// CompoundKey that has another parent key as its parent. The only compatible child is ChildCompoundKey.
    /// 
    /// Example: "^/^"
    /// Serialized form: &lt;parent&gt;/^. In the example above the parent is ^.
    /// Example without parent: "^".
    /// </summary>
    [Serializable]
    public sealed class ParentCompoundKey : CompoundKey
    {
        [JsonProperty] private readonly ParentCompoundKey parentKey;
        /// <summary>
        /// Has a null parentKey, so it serializes as a bare "^".
        /// </summary>
        public static readonly ParentCompoundKey FinalParentCompoundKey = new ParentCompoundKey(null);
        /// <summary>
        /// Must stay below FinalParentCompoundKey, because static field initializers run in textual
        /// order. Moved above it, this key would wrap null and become equal to
        /// FinalParentCompoundKey.
        /// </summary>
        public static readonly ParentCompoundKey ParentParentCompoundKey = new ParentCompoundKey(FinalParentCompoundKey);

        internal const string SerializedForm = "^";

        public override void Accept(ICompoundKeyVisitor visitor)
        {
            visitor.Visit(this);
        }

        public ParentCompoundKey(ParentCompoundKey parentKey)
        {
            this.parentKey = parentKey;
        }

        public override void SerializeToString(StringBuilder buffer, Action<StringBuilder, CompoundKeyPart> encoder)
        {
            SerializeCompoundKeyWithParent(buffer, this.parentKey, encoder);
            buffer.Append(SerializedForm);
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

        public override bool Equals(ICompoundKey obj)
        {
            // object.Equals handles a null parentKey on either side and otherwise recurses, so two
            // chains are equal exactly when they have the same depth.
            return (obj is ParentCompoundKey other) && object.Equals(parentKey, other.parentKey);
        }

        public override int GetHashCode()
        {
            return parentKey.SafeGetHashCode();
        }

        public CompoundKey ParentKey
        {
            get { return this.parentKey; }
        }
    }
}
