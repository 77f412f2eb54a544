/*
 * Answers internal eSpace queries for the Model API by casting the API's IESpace to the
 * implementation ESpace and reading its state, and reads model features from raw OML bytes. Anyone
 * can read the Software Unit flag, but it can be written only while the command services report
 * support mode. Model features come from the OML header when it is current, and from a full
 * unregistered load otherwise; both paths go through the same Convert methods.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.ModelFeatures;

namespace ServiceStudio.Model.API.V1
{
    using BridaNia.Model;
    using BridaNia.Model.Internal;
    using BridaNia.Model.ModelFeatures;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Oml;
    
    internal class InternalESpaceServicesImplementation : Service, IInternalESpaceServices
    {
        internal static readonly InternalESpaceServicesImplementation Instance = new InternalESpaceServicesImplementation();

        public bool IsSoftwareUnitFree(IESpace eSpace)
        {
            // The cast throws InvalidCastException for any IESpace that is not the implementation
            // ESpace.
            var core = (ESpace)eSpace;
            return core.IsSUFree;
        }

        public void SetIsSoftwareUnitFree(IESpace eSpace, bool isSoftwareUnitFree)
        {
            // Writes are refused with InvalidOperationException unless support mode is on, and the
            // flag is left unchanged in that case.
            var supportMode = ServicesProvider.Instance.GetService<IInternalCommandServices>().SupportModeIsEnabled();
            if (!supportMode)
            {
                throw new System.InvalidOperationException("This operation is not allowed.");
            }

            var core = (ESpace)eSpace;
            core.IsSUFree = isSoftwareUnitFree;
        }

        public IEnumerable<ModelFeature> GetESpaceModelFeatures(byte[] oml)
        {
            OmlHeader header = Oml.GetOmlHeader(oml);
            // A header whose feature list is stale forces a load of the whole eSpace, so that the
            // features manager can report the actual usages.
            if (header.ModelFeaturesNeedToBeRecalculated())
            {
                using (ESpace esp = ESpace.LoadUnregistered(oml))
                {
                    return esp.ModelFeaturesManager.GetAllModelFeaturesUsages().Select(Convert);
                }
            }
            else
            {
                return header.ModelFeatures.Select(Convert);
            }
        }

        private static ModelFeature Convert(BridaNia.MetaModel.ModelFeatures.ModelFeature feature)
        {
            return new ModelFeature(feature.Id, feature.Name, feature.PredatesContinuousDelivery,
                Convert(feature.Status), feature.IsExcludedFromCompiler, feature.CheckEnvironmentCompatibility,
                false, feature.Uuid);
        }

        private static global::BridaNia.MetaModel.ModelFeatures.ModelFeatureStatus Convert(BridaNia.MetaModel.ModelFeatures.ModelFeatureStatus status)
        {
            return (global::BridaNia.MetaModel.ModelFeatures.ModelFeatureStatus)status;
        }
    }
}
