/*
 * Wraps a GlobalObjectKey so that equality, hashing and both text forms delegate to it. The string
 * constructor parses, then chains to the key constructor.
 */
using System;
using BridaNia.ObjectKeys;

namespace BridaNia.Model.Implementation.Keys
{
    abstract class BaseGlobalKeyImplementation
    {
        readonly GlobalObjectKey key;

        public BaseGlobalKeyImplementation(GlobalObjectKey key)
        {
            this.key = key;
        }

        public BaseGlobalKeyImplementation(string key): this(GlobalObjectKey.Parse(key))
        {            
        }

        public override bool Equals(object other)
        {
            // Any BaseGlobalKeyImplementation subclass qualifies, so two different subclasses that
            // wrap equal keys compare equal.
            return other is BaseGlobalKeyImplementation && this.key == ((BaseGlobalKeyImplementation)other).key;
        }

        public override int GetHashCode()
        {
            return key.GetHashCode();
        }
            
        public override string ToString()
        {
            return key.ToString();
        }

        public string SerializeToString()
        {
            return key.ToString();
        }

        public static bool operator ==(BaseGlobalKeyImplementation a, BaseGlobalKeyImplementation b)
        {
            // The object casts avoid recursion into this operator; two nulls are equal, and null
            // against a key is not.
            if ((object)a != null) return a.Equals(b);
            return((object)b == null);
        }
        public static bool operator !=(BaseGlobalKeyImplementation a, BaseGlobalKeyImplementation b)
        {
            return !(a == b);
        }
    }
}
