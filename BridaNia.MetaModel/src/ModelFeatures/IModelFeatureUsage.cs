/*
 * Records one use of a model feature: the property and the object that use it.
 */
namespace BridaNia.MetaModel.ModelFeatures
{
    using BridaNia.MetaModel.CompoundKeys;

    public interface IModelFeatureUsage
    {
        ModelFeature Feature { get; }
        string PropertyName { get; }
        ICompoundKey ObjectCompoundKey { get; }
    }
}
