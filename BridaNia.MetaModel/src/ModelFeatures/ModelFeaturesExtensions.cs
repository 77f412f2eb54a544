/*
 * Decides whether a model feature may be loaded or used, from its status in the tool and on the
 * server. A status counts when it is more stable than InDevelopment. A missing status falls back
 * to PredatesContinuousDelivery, and EarlyAccess defers to further checks.
 */
namespace BridaNia.MetaModel.ModelFeatures
{
    public static class ModelFeaturesExtensions
    {
        public static bool CanBeLoadedInTool(this ModelFeature modelFeature, ModelFeatureStatus? featureStatusInTool)
        {
            return featureStatusInTool == null
                ? modelFeature.PredatesContinuousDelivery
                : featureStatusInTool.Value.IsMoreStableThan(ModelFeatureStatus.InDevelopment);
        }

        public static bool CanBeUsedInTool(
            ModelFeature modelFeature,
            ModelFeatureStatus featureStatusInTool,
            ModelFeatureStatus? serverModelFeatureStatus,
            bool isModelFeatureEnabledInServer)
        {
            // For an EarlyAccess feature that is not excluded from the compiler, with a null
            // server status, the result is PredatesContinuousDelivery, taken from
            // CanBeUsedInServer.
            if (featureStatusInTool == ModelFeatureStatus.EarlyAccess)
            {
                return modelFeature.IsExcludedFromCompiler || CanBeUsedInServer(modelFeature, serverModelFeatureStatus, isModelFeatureEnabledInServer);
            } 
            
            return featureStatusInTool.IsMoreStableThan(ModelFeatureStatus.InDevelopment);
        }

        public static bool CanBeUsedInServer(
            ModelFeature modelFeature,
            ModelFeatureStatus? serverModelFeatureStatus,
            bool isModelFeatureEnabledInServer)
        {
            if (!serverModelFeatureStatus.HasValue) {
                return modelFeature.PredatesContinuousDelivery;
            }
            
            var serverFeatureStatus = serverModelFeatureStatus.Value;

            // On the server, EarlyAccess depends only on the enabled flag passed in, not on the
            // status ordering.
            if (serverFeatureStatus == ModelFeatureStatus.EarlyAccess) {
                return isModelFeatureEnabledInServer;
            }

            return serverFeatureStatus.IsMoreStableThan(ModelFeatureStatus.InDevelopment);
        }
    }
}
