/*
 * Wraps a non-local ObjectKey and serializes it as "%" followed by the key's text.
 * CompoundKey.Parse builds one for strings that start with "%" and contain no "/". Equality
 * compares the wrapped keys with ==.
 */
using BridaNia.ObjectKeys;

using System;
using System.Text;
using BridaNia.RuntimeCommon;
using Newtonsoft.Json;

namespace BridaNia.MetaModel.CompoundKeys
{
    /// <summary>
    /// Object key to reference static code objects
    /// </summary>
    [Serializable]
    public sealed class SystemCompoundKey : CompoundKey
    {
        internal const string Prefix = "%";

        [JsonProperty] private readonly ObjectKey key;

        public override void Accept(ICompoundKeyVisitor visitor)
        {
            visitor.Visit(this);
        }

        public SystemCompoundKey(ObjectKey key)
        {
            // Debug check that the key is not local, and AndCheckNotNull checks the key is present
            // before it is stored.
            DebugExtensions.MustBeFalse(key.IsLocal);
            this.key = key.AndCheckNotNull();
        }

        public override void SerializeToString(StringBuilder buffer, Action<StringBuilder, CompoundKeyPart> encoder)
        {
            buffer.Append(Prefix);
            // StringBuilder.Append(object) writes the key's ToString(). The part encoder is never
            // used, because this key has no CompoundKeyPart.
            buffer.Append(key);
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
            return (obj is SystemCompoundKey other) && this.key == other.key;
        }

        public override int GetHashCode()
        {
            return key.SafeGetHashCode();
        }

        public ObjectKey Key
        {
            get { return key; }
        }
    }
}
