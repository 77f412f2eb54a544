/*
 * Exposes an ObjectKey through IKey, adding ordering by the wrapped key and derivation of new keys
 * from this one.
 */
using System;
using BridaNia.RuntimeCommon.Cryptography.Insecure;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation.Keys.ModelAPI.V1
{
    class KeyImplementation : BaseKeyImplementation, Model.IKey
    {
        public KeyImplementation(ObjectKey key)
            : base(key)
        {
        }
    
        public KeyImplementation(string key)
            : base(key)
        {
        }

        public bool Equals(Model.IKey other)
        {
            return base.Equals(other);
        }

        public Model.IKey CreateNewKeyBasedOnThis(params object[] extraInfo)
        {
            // The text hashed to a GUID is this key's ToString, a semicolon, then the extra values
            // joined by semicolons; extra values 5 and "x" give "<key>;5;x".
            return new KeyImplementation(ObjectKey.NewKey(MD5GuidHelper.ToGuidUsingDefaultEncoding(string.Format("{0};{1}", this, string.Join(";", extraInfo)))));
        }

        public int CompareTo(IKey other)
        {
            // other must be a KeyImplementation.
            return key.CompareTo(((KeyImplementation)other).key);
        }
    }
}
