/*
 * Treats a status as more stable than another only when its underlying integer value is strictly
 * greater.
 */
namespace BridaNia.MetaModel.ModelFeatures
{
    public static class ModelFeatureStatusExtensions
    {
        public static bool IsMoreStableThan(this ModelFeatureStatus status, ModelFeatureStatus other)
            => (int)status > (int)other;
    }
}
