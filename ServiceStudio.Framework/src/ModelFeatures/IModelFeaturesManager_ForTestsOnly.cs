using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.ModelFeatures {
    /// <summary>
    /// Lets tests register and unregister a feature usage directly, without going through the model change
    /// that normally reports it (ModelFeaturesManager implements it explicitly).
    /// </summary>
    internal interface IModelFeaturesManager_ForTestsOnly {
        void AddUsage(ModelFeature feature, AbstractObject obj, PropertyDescriptor property);
        void RemoveUsage(ModelFeature feature, AbstractObject obj, PropertyDescriptor property);
    }
}
