/*
 * A compound key made of a parent key plus one trailing part, where the parent may itself be a
 * ChildCompoundKey, forming a chain. Serialization writes the parent's form first and then the
 * encoded part. Equality and hashing compare the part's object key without regard to that object
 * key's own Parent. CompoundKey.Parse builds one with a null parent when the string has no "/", so
 * the parent may be null throughout.
 */
using JetBrains.Annotations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using Newtonsoft.Json;
using System;
using System.Text;

namespace BridaNia.MetaModel.CompoundKeys
{
    /// <summary>
    /// CompoundKey that has another as parent and a CompoundKeyPart.
    /// 
    /// Example: "12/.GCB420E638955859F.AP2"
    /// Serialized form: <parent>/<childpart>.
    /// In the example above the parent is 12/.GCB420E638955859F (CompoundKey) and childpart is AP2 (CompoundKeyPart).
    /// </summary>
    [Serializable]
    public sealed class ChildCompoundKey : CompoundKey
    {
        [JsonProperty] private readonly CompoundKey parent;
        [JsonProperty] readonly CompoundKeyPart childPart;

        public override void Accept(ICompoundKeyVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Only to be used for serialization/deserialization purposes
        /// </summary>
        [JsonConstructor]
        private ChildCompoundKey()
        {
        }

        /// <summary>
        /// The internal constructor asserts that the part's object key has no Parent, so the key is
        /// passed as-is only when its Parent is null and is otherwise replaced by key.Duplicate().
        /// </summary>
        public ChildCompoundKey(CompoundKey parent, LocalKeyValue collectionIndex, ObjectKey key) : this(parent, new CompoundKeyPart(collectionIndex, key.Parent == null ? key : key.Duplicate()))
        {
        }

        internal ChildCompoundKey(CompoundKey parent, CompoundKeyPart childPart)
        {
            this.parent = parent;
            this.childPart = childPart;
            // Debug check that the object key stored in the part carries no Parent.
            DebugExtensions.MustNotBeSet(childPart.ObjectKey.Parent);
        }

        public override void SerializeToString(StringBuilder buffer, Action<StringBuilder, CompoundKeyPart> encoder)
        {
            // SerializeCompoundKeyWithParent writes nothing for a null parent, a single "/" for
            // the root, and otherwise the parent's form followed by "/". For example, a root
            // parent with a part encoded as "AP2" gives "/AP2".
            SerializeCompoundKeyWithParent(buffer, this.parent, encoder);
            encoder(buffer, this.childPart);
        }

        public CompoundKey Parent { get { return this.parent; } }

        public CompoundKeyPart ChildPart { get { return this.childPart; } }

        public override int GetHashCode()
        {
            // Uses the part hash that ignores the object key's Parent, so it stays consistent with
            // Equals(ICompoundKey), which ignores that Parent too.
            return parent.SafeGetHashCode() ^ childPart.GetHashCodeIgnoringObjectKeyParent();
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
        
        public override bool EqualsIgnoringOriginalCollections(CompoundKey obj)
        {
            // Parents are tested for null explicitly before recursing. Child parts match when
            // their collections are equal or map to the same base collection once the "Original"
            // variants are folded.
            return Equals(obj, (thisParent, otherParent) => ReferenceEquals(thisParent, null) ? ReferenceEquals(otherParent, null) : thisParent.EqualsIgnoringOriginalCollections(otherParent), (thisChildPart, otherChildPart) => thisChildPart.EqualsIgnoringOriginalCollections(otherChildPart));
        }

        private bool Equals(Object obj, Func<CompoundKey, CompoundKey, bool> equalParents, Func<CompoundKeyPart, CompoundKeyPart, bool> equalChildParts)
        {
            // Any object that is not a ChildCompoundKey gives false, and the parent chain is
            // compared only after the child parts match.
            return obj is ChildCompoundKey other && equalChildParts(childPart, other.childPart) && equalParents(parent, other.parent);
        }

        public override bool Equals(ICompoundKey other)
        {
            // The method group here binds to the static object.Equals(a, b): two null parents are
            // equal, a single null parent is not, and otherwise the virtual Equals recurses up the
            // chain.
            return Equals(other, Equals, (thisChildPart, otherChildPart) => thisChildPart.EqualsIgnoringObjectKeyParent(otherChildPart));
        }
    }
}
