/*
 * Wraps a parsed CompoundKey and gives it value semantics: equality, hashing, text and
 * serialization all delegate to the wrapped key. The string constructor parses, then chains to the
 * CompoundKey constructor. The == operator calls Equals(object), which calls Equals(ICompoundKey).
 */
using System;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model;
using BridaNia.Model.CompoundKeys;
using ICompoundKey = BridaNia.Model.CompoundKeys.ICompoundKey;

namespace BridaNia.Model.Implementation.Keys
{
    public abstract class BaseCompoundKeyImplementation
    {
        protected readonly CompoundKey key;

        public BaseCompoundKeyImplementation(CompoundKey key)
        {
            this.key = key;
        }
    
        public BaseCompoundKeyImplementation(string key): this(CompoundKey.Parse(key))
        {            
        }
    
        public override bool Equals(object other)
        {
            // A match needs the other object to be both an ICompoundKey and a
            // BaseCompoundKeyImplementation. This base class does not itself implement
            // ICompoundKey, so only such subclasses can match. Their wrapped keys are then
            // compared with CompoundKey's ==.
            if (!(other is ICompoundKey)) return false;
            return this.Equals((ICompoundKey)other);
        }

        public bool Equals(ICompoundKey other)
        {
            return (other is BaseCompoundKeyImplementation) && this.key == ((BaseCompoundKeyImplementation)other).key;
        }
            
        public override int GetHashCode()
        {
            return key.GetHashCode();
        }
            
        public override string ToString()
        {
            return key.ToString();
        }

        public CompoundKey GetCompoundKey()
        {
            return key;
        }

        public string SerializeToString()
        {
            return key.ToString();
        }

        public static bool operator ==(BaseCompoundKeyImplementation a, BaseCompoundKeyImplementation b)
        {
            // The object casts keep these null checks from re-entering this operator; null equals
            // only null.
            if ((object)a != null) return a.Equals((object)b);
            return((object)b == null);
        }
        public static bool operator !=(BaseCompoundKeyImplementation a, BaseCompoundKeyImplementation b)
        {
            return !(a == b);
        }
    }
}
