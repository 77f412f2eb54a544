/*
 * Exposes a GlobalObjectKey through IGlobalKey; Equals(IGlobalKey) uses the base object equality,
 * so it is true only for a BaseGlobalKeyImplementation wrapping an equal key.
 */
using System;
using BridaNia.ObjectKeys;

namespace BridaNia.Model.Implementation.Keys.ModelAPI.V1
{
    class GlobalKeyImplementation : BaseGlobalKeyImplementation, Model.IGlobalKey
    {
        public GlobalKeyImplementation(GlobalObjectKey key)
            : base(key)
        {
        }
    
        public GlobalKeyImplementation(string key)
            : base(key)
        {
        }

        public bool Equals(IGlobalKey other)
         {
             return base.Equals(other);
         }
    }
}
