/*
 * Converts between the IKey and IGlobalKey interfaces and the underlying ObjectKeys types, mapping
 * null to null in every direction.
 */
using System;

namespace BridaNia.Model.Implementation.Keys.ModelAPI.V1
{
    public static class KeyExtensions
    {
        public static BridaNia.ObjectKeys.ObjectKey Convert(this BridaNia.Model.IKey key)
        {
            // The cast requires a BaseKeyImplementation such as KeyImplementation; any other IKey
            // throws InvalidCastException.
            return key == null ? null : ((BaseKeyImplementation)key).GetObjectKey();
        }

        public static BridaNia.Model.IKey Convert(this BridaNia.ObjectKeys.ObjectKey key)
        {
            return key == null ? null : new KeyImplementation(key);
        }

        public static BridaNia.Model.IGlobalKey Convert(this BridaNia.ObjectKeys.GlobalObjectKey key)
        {
            return key == null ? null : new GlobalKeyImplementation(key);
        }        
    }
}
