/*
 * Maps model features in both directions between the V1 model type and the meta-model type. The
 * identifier, name, delivery flag, status, compiler exclusion, environment compatibility check and
 * uuid are copied argument by argument.
 */
using BridaNia.Model.ModelFeatures;

namespace BridaNia.Model.Implementation.Extensions {
    public static class ModelFeatureConversions {
        /// <summary>
        /// The seventh argument is passed as false, so that value is not carried over from the
        /// source feature.
        /// </summary>
        public static MetaModel.ModelFeatures.ModelFeature ToMetaModelFeature(this ModelFeature feature) {
            // The arguments are positional, so they must follow the constructor's parameter order.
            // Swapping two flags of the same type would still compile but would exchange their
            // values.
            return new MetaModel.ModelFeatures.ModelFeature(feature.Id,
                                                    feature.Name,
                                                    feature.PredatesContinuousDelivery,
                                                    feature.Status,
                                                    feature.IsExcludedFromCompiler,
                                                    feature.CheckEnvironmentCompatibility,
                                                    false,
                                                    feature.Uuid);
        }

        /// <summary>
        /// The reverse mapping puts IsExcludedFromCompiler into the fifth argument, and the seventh
        /// argument is again always false.
        /// </summary>
        public static ModelFeature ToV1ModelFeature(this MetaModel.ModelFeatures.ModelFeature feature) {
            return new ModelFeature(feature.Id,
                                    feature.Name,
                                    feature.PredatesContinuousDelivery,
                                    feature.Status,
                                    feature.IsExcludedFromCompiler,
                                    feature.CheckEnvironmentCompatibility,
                                    false,
                                    feature.Uuid);
        }
    }
}
