/*
 * Extension methods on a model feature that check whether it can be used in Service Studio, on the
 * server, or on both. Each one forwards to the matching ModelFeatures check along with the
 * presenter's server communications provider.
 */
using ServiceStudio.ModelFeatures;

namespace ServiceStudio.Presenter
{
    public static class ModelFeaturesExtensions
    {
        public static bool CanBeUsedInServiceStudio(this BridaNia.MetaModel.ModelFeatures.ModelFeature feature, IBaseTopLevelPresenter topLevelPresenter)
        {
            // A null presenter passes a null provider, and the ModelFeatures check decides how to
            // treat that.
            return ServiceStudio.ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(feature, topLevelPresenter?.ServerCommunicationsProvider);
        }
        public static bool CanBeUsedInServer(this BridaNia.MetaModel.ModelFeatures.ModelFeature feature, IBaseTopLevelPresenter topLevelPresenter)
        {
            return ServiceStudio.ModelFeatures.ModelFeatures.CanBeUsedInServer(feature, topLevelPresenter?.ServerCommunicationsProvider);
        }
        public static bool CanBeUsedInServerAndServiceStudio(this BridaNia.MetaModel.ModelFeatures.ModelFeature feature, IBaseTopLevelPresenter topLevelPresenter)
        {
            return ServiceStudio.ModelFeatures.ModelFeatures.CanBeUsedInServerAndServiceStudio(feature, topLevelPresenter?.ServerCommunicationsProvider);
        }
    }
}
