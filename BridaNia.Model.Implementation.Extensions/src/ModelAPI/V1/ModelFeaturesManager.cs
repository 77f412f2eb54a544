using BridaNia.Model.ModelFeatures;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Implementation.Keys;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using static BridaNia.RuntimeCommon.CollectionsExtensions;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
	using Extensions = BridaNia.Model.Extensions;

	/// <summary>
	/// Records which model features an extension and its objects use, keyed by feature, and
	/// persists them under the ModelFeatures, ModelFeaturesUsages and PreCDModelFeaturesUsages
	/// tags.
	/// </summary>
	internal class ModelFeaturesManager : MetaModel.ModelFeatures.BaseModelFeaturesManager<ModelFeatureUsage>, IModelFeaturesManager, IXmlSerializable {
		Extension extension;

		#region extension model feature API

		public ModelFeaturesManager(Extension extension) {
			this.extension = extension;
		}

		/// <summary>
		/// The usage is identified by the feature, the compound key of the extension and the
		/// optional property name; adding the same triple again goes through the base Add.
		/// </summary>
		public void AddUsage(ModelFeature modelFeature, Extensions.IExtension extension, string propertyName = null) {
			var usage = new ModelFeatureUsage(modelFeature.ToMetaModelFeature(), ((BaseCompoundKeyImplementation)((Extension)extension).CreateCompoundKey()).GetCompoundKey(), propertyName);
			Add(usage);
		}
		public void AddUsage(ModelFeature modelFeature, Extensions.IExtensionObject extensionObject, string propertyName = null) {
			var usage = new ModelFeatureUsage(modelFeature.ToMetaModelFeature(), ((BaseCompoundKeyImplementation)((ExtensionObject)extensionObject).CreateCompoundKey()).GetCompoundKey(), propertyName);
			Add(usage);
		}

		/// <summary>
		/// Removal builds a new usage and relies on ModelFeatureUsage equality, so the feature, key
		/// and property name must match the added usage exactly, including a null property name.
		/// </summary>
		public void RemoveUsage(ModelFeature modelFeature, Extensions.IExtension extension, string propertyName = null) {
			var usage = new ModelFeatureUsage(modelFeature.ToMetaModelFeature(), ((BaseCompoundKeyImplementation)((Extension)extension).CreateCompoundKey()).GetCompoundKey(), propertyName);
			Remove(usage);
		}
		public void RemoveUsage(ModelFeature modelFeature, Extensions.IExtensionObject extensionObject, string propertyName = null) {
			var usage = new ModelFeatureUsage(modelFeature.ToMetaModelFeature(), ((BaseCompoundKeyImplementation)((ExtensionObject)extensionObject).CreateCompoundKey()).GetCompoundKey(), propertyName);
			Remove(usage);
		}

		/// <summary>
		/// Results are wrapped in V1Adapter so callers see the version 1 feature and key types
		/// rather than the meta model ones.
		/// </summary>
		public IEnumerable<IModelFeatureUsage> GetModelFeaturesUsages(Extensions.IExtension extension) {
			CompoundKey extensionCompoundKey = ((BaseCompoundKeyImplementation)((Extension)extension).CreateCompoundKey()).GetCompoundKey();
			return GetModelFeaturesUsages(extensionCompoundKey).Select(mfu => new ModelFeatureUsage.V1Adapter(mfu));
		}
		public IEnumerable<IModelFeatureUsage> GetModelFeaturesUsages(Extensions.IExtensionObject extensionObject) {
			CompoundKey extensionCompoundKey = ((BaseCompoundKeyImplementation)((ExtensionObject)extensionObject).CreateCompoundKey()).GetCompoundKey();
			return GetModelFeaturesUsages(extensionCompoundKey).Select(mfu => new ModelFeatureUsage.V1Adapter(mfu));
		}

		#endregion

		#region IModelFeaturesManager API

		IEnumerable<IModelFeatureUsage> IModelFeaturesManager.GetUsages(BridaNia.Model.ModelFeatures.ModelFeature feature) {
			// The version 1 feature is rebuilt as a meta model feature so it can be looked up in
			// the base dictionary; the seventh argument is always passed as false.
			var v4Feature = new BridaNia.MetaModel.ModelFeatures.ModelFeature(
				feature.Id,
				feature.Name,
				feature.PredatesContinuousDelivery,
				feature.Status,
				feature.IsExcludedFromCompiler,
				feature.CheckEnvironmentCompatibility,
				false,
				feature.Uuid);
			return this.GetUsages(v4Feature).Select(mfu => new ModelFeatureUsage.V1Adapter(mfu));
		}
		IEnumerable<BridaNia.Model.ModelFeatures.ModelFeature> IModelFeaturesManager.GetAllModelFeaturesUsages() {
			// The seventh constructor argument is likewise fixed to false when mapping back.
			return GetAllModelFeaturesUsages().Select(mf => new BridaNia.Model.ModelFeatures.ModelFeature(mf.Id, mf.Name, mf.PredatesContinuousDelivery, mf.Status, mf.IsExcludedFromCompiler, mf.CheckEnvironmentCompatibility, false, mf.Uuid));
		}

		#endregion

		#region IXmlSerializable API

		/// <summary>
		/// Features are ordered by id and usages by feature id, key text and property name so the
		/// same data always saves to the same XML.
		/// </summary>
		public void Save(XElement parentElement) {
			// Get set of features in used 
			var usedFeatures = new HashSet<ModelFeatureSerializer>(
				from f in usagesByFeature.Keys.OrderBy(f => f.Id)
				select new ModelFeatureSerializer(f)
			);
			parentElement.SaveChildren(usedFeatures, "ModelFeatures");

			// Model feature usages
			var allUsages =
				from kvp in usagesByFeature
				from u in kvp.Value
				orderby u.Feature.Id, u.ObjectCompoundKey.ToString(), u.PropertyName
				select u;

			// NOTE: the model features usages of features without the 'predates CD' attribute set needs to be saved in a separate tag,
			// for backwards compatibility
			parentElement.SaveChildren(from f in allUsages where !f.Feature.PredatesContinuousDelivery select f, "ModelFeaturesUsages");
			// Usages are split by the PredatesContinuousDelivery flag; Load reads both tags, so a
			// usage lands in exactly one of them.
			parentElement.SaveChildren(from f in allUsages where f.Feature.PredatesContinuousDelivery select f, "PreCDModelFeaturesUsages");
		}

		/// <summary>
		/// Feature definitions must be read and checked before any usage, because usages are
		/// resolved through the feature dictionary built here.
		/// </summary>
		public void Load(XElement root) {

			// Load used features
			var loadedFeatures = new List<ModelFeatureSerializer>();
			root.LoadChildren(loadedFeatures, "ModelFeatures", e => ModelFeatureSerializer.Load(e));
			var usedFeatures = from mfs in loadedFeatures select mfs.ModelFeature;

			// Check if we support the features that were loaded
			var incompatibleFeatures = from f in usedFeatures where BridaNia.Model.Implementation.Extensions.ModelFeatures.ModelFeatures.CanBeLoaded(f) == false select f;
			// Loading stops with an exception if any stored feature cannot be loaded, before any
			// usage is added.
			if (incompatibleFeatures.IsEmpty() == false) {
				throw new MetaModel.ModelFeatures.UnsupportedModelFeaturesException(extension.Name, extension.Version, incompatibleFeatures);
			}

			// Build dictionary to map featureIDs to respective features
			var knownFeatures = new Dictionary<string, MetaModel.ModelFeatures.ModelFeature>();

			// There's one catch: Sometimes, locally non-existing features will appear in the XIF
			// file -- i.e. features with an unique id that cannot be mapped to a dummy feature in
			// this VM. The following fixes this: We add the features that we found in the file...
			usedFeatures.Apply(f => knownFeatures[f.Id] = f);
			// ...and then do the same for the existing features, so if there are any
			// collisions, they'll be resolved in favour of the existing features
			BridaNia.Model.Implementation.Extensions.ModelFeatures.ModelFeatures.All.Apply(f => knownFeatures[f.Id] = f);

			// PreCD usages are loaded first; an unknown feature there is tolerated, while one in
			// ModelFeaturesUsages fails the debug check.
			Load(root, "PreCDModelFeaturesUsages", knownFeatures);
			Load(root, "ModelFeaturesUsages", knownFeatures);
		}

		/// <summary>
		/// A missing collection tag is treated as empty rather than an error.
		/// </summary>
		private void Load(XElement root, string collectionTagName, Dictionary<string, MetaModel.ModelFeatures.ModelFeature> knownFeatures) {
			var collection = root.Element(collectionTagName);
			if(collection == null) {
				return;
			}

			// Usages whose feature id is not in knownFeatures are dropped rather than added.
			collection.Elements().Apply(e => {
				var featureUsage = ModelFeatureUsage.Load(e, knownFeatures);
				if(featureUsage != null) {
					this.Add(featureUsage);
				} else {
					// In this last case, a model feature cannot be mapped to a known feature. 
					// This means that it will be 'lost'. Report this.
					DebugExtensions.MustBeTrue(collectionTagName == "PreCDModelFeaturesUsages",
						"Uknown model feature found while trying to load the " + collectionTagName + " fragment");
				}
			});
		}

		#endregion
	}
}
