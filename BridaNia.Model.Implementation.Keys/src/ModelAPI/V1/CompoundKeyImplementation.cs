/*
 * A concrete compound key type that adds the ICompoundKey interface to the shared base, which
 * supplies the equality, hashing and text from the wrapped CompoundKey.
 */
using BridaNia.Model;
using BridaNia.Model.CompoundKeys;
using ICompoundKey = BridaNia.Model.CompoundKeys.ICompoundKey;
using BridaNia.MetaModel.CompoundKeys;

namespace BridaNia.Model.Implementation.Keys.ModelAPI.V1
{
    public class CompoundKeyImplementation : BaseCompoundKeyImplementation, ICompoundKey
    {
        public CompoundKeyImplementation(CompoundKey key)
            : base(key)
        {
        }
    
        /// <summary>
        /// The string goes to the base constructor, which turns it into a key with
        /// CompoundKey.Parse.
        /// </summary>
        public CompoundKeyImplementation(string key)
            : base(key)
        {
        }

        /// <summary>
        /// Sealed so every subclass prints the same text as SerializeToString.
        /// </summary>
        public sealed override string ToString()
        {
            // The result is the wrapped key's own ToString text.
            return this.SerializeToString();
        }
    }
}
