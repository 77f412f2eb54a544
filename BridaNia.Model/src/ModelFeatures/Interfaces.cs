using System.Collections.Generic;
using BridaNia.Model.CompoundKeys;

namespace BridaNia.Model.ModelFeatures {
    /// <summary>
    /// One use of a model feature by an extension or one of its objects (optionally by one property).
    /// </summary>
    public interface IModelFeatureUsage {
        ModelFeature Feature { get; }
        string PropertyName { get; }
        ICompoundKey ObjectCompoundKey { get; }
    }

    /// <summary>
    /// The model features an extension and its objects use.
    /// </summary>
    public interface IModelFeaturesManager {
        void AddUsage(ModelFeature modelFeature, Extensions.IExtension extension, string propertyName = null);
        void AddUsage(ModelFeature modelFeature, Extensions.IExtensionObject extensionObject, string propertyName = null);
        void RemoveUsage(ModelFeature modelFeature, Extensions.IExtension extension, string propertyName = null);
        void RemoveUsage(ModelFeature modelFeature, Extensions.IExtensionObject extensionObject, string propertyName = null);
        IEnumerable<IModelFeatureUsage> GetModelFeaturesUsages(Extensions.IExtension extension);
        IEnumerable<IModelFeatureUsage> GetModelFeaturesUsages(Extensions.IExtensionObject extensionObject);
        IEnumerable<IModelFeatureUsage> GetUsages(ModelFeature feature);
        IEnumerable<ModelFeature> GetAllModelFeaturesUsages();
    }
}
