/*
 * Wraps an ObjectKey and gives it value semantics by delegating equality, hashing and text to it.
 * The string constructor parses, then chains to the ObjectKey constructor. GetObjectKey is
 * internal, so only this assembly, such as the key conversion extensions, can unwrap the key.
 */
using System;
using BridaNia.ObjectKeys;

namespace BridaNia.Model.Implementation.Keys
{
    abstract class BaseKeyImplementation
    {
        protected readonly ObjectKey key;

        public BaseKeyImplementation(ObjectKey key)
        {
            this.key = key;
        }
    
        public BaseKeyImplementation(string key): this(ObjectKey.Parse(key))
        {            
        }
    
        public override bool Equals(object other)
        {
            return other is BaseKeyImplementation && this.key == ((BaseKeyImplementation)other).key;
        }

        public override int GetHashCode()
        {
            return key.GetHashCode();
        }
            
        public override string ToString()
        {
            return key.ToString();
        }

        internal ObjectKey GetObjectKey()
        {
            return key;
        }

        public string SerializeToString(bool useDatabaseFormat = true)
        {
            // The flag picks the format string handed to ObjectKey.ToString: true, the default,
            // passes "DB" and false passes "F".
            return key.ToString(useDatabaseFormat ? "DB" : "F");
        }

        public static bool operator ==(BaseKeyImplementation a, BaseKeyImplementation b)
        {
            if ((object)a != null) return a.Equals(b);
            return((object)b == null);
        }
        public static bool operator !=(BaseKeyImplementation a, BaseKeyImplementation b)
        {
            return !(a == b);
        }
    }
}
