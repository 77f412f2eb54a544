/*
 * Holds an immutable triple, set once by its constructor: an object created for a reference, the
 * compound key that reference named, and the object that made the reference, for the loader to
 * resolve after its pass.
 */
namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        partial class OmlLoader : Loader<BridaNia.MetaModel.CompoundKeys.CompoundKey>
        {
            private partial class ReferedButNotLoadedObject
            {
                public AbstractObject Reference { get; }
                public BridaNia.MetaModel.CompoundKeys.CompoundKey CompoundKey { get; }
                public AbstractObject Referer { get; }

                public ReferedButNotLoadedObject(AbstractObject reference, BridaNia.MetaModel.CompoundKeys.CompoundKey compoundKey, AbstractObject referer)
                {
                    this.Reference = reference;
                    this.CompoundKey = compoundKey;
                    this.Referer = referer;
                }
            }
        }
    }
}
