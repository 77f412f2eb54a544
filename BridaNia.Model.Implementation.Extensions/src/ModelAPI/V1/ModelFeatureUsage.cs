using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation.Keys.ModelAPI.V1;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
	/// <summary>
	/// This class represents a ModelFeatureUsage. A ModelFeatureUsage represents the incrementation of use of a ModelFeature by, for example, an extension or extension object. a ModelfeatureUsage consists of three parts: A ModelFeature, a MetaModelKey, and a PropertyName. The MetaModelKey specifies the extension or extension object that is using the model feature. The PropertyName is an optional extra parameter that can be used to easier specify which particular property is using a modelfeature. </summary>
	internal class ModelFeatureUsage : MetaModel.ModelFeatures.IModelFeatureUsage, IXmlSerializable {
		/// <summary>
		/// This is a dummy model feature that describes a model feature that is expected to be valid but isn't currently in
		/// the repository of modelfeatures that a VM supports.
		/// </summary>
		static readonly BridaNia.MetaModel.ModelFeatures.ModelFeature DummyModelFeature = new BridaNia.MetaModel.ModelFeatures.ModelFeature("DummyForModelFeatureUsage", "DummyForModelFeatureUsage", true, BridaNia.MetaModel.ModelFeatures.ModelFeatureStatus.Testing, true, true, false, Guid.Empty);

		/// <summary>
		/// This is a dummy modelfeatureusage comprised of a dummy modelfeature, a null key, and a null propertyname
		/// </summary>
		internal static readonly ModelFeatureUsage DummyModelFeatureUsage = new ModelFeatureUsage(DummyModelFeature, null, null);

		/// <summary>
		/// Feature, key and property name together define equality and the hash code, so they are
		/// only set in the constructor.
		/// </summary>
		public BridaNia.MetaModel.ModelFeatures.ModelFeature Feature { get; private set; }

		public string PropertyName { get; private set; }

		public ICompoundKey ObjectCompoundKey { get; private set; }

		/// <summary>
		/// Wraps a public meta model model feature usage
		/// </summary>
		internal class V1Adapter : Model.ModelFeatures.IModelFeatureUsage {
			public Model.ModelFeatures.ModelFeature Feature { get; }

			public string PropertyName { get; }

			public Model.CompoundKeys.ICompoundKey ObjectCompoundKey { get; }

			/// <summary>
			/// The key is copied by converting it to its string form and building a version 1 key
			/// from that text.
			/// </summary>
			public V1Adapter(BridaNia.MetaModel.ModelFeatures.IModelFeatureUsage modelFeatureUsage) {
				Feature = modelFeatureUsage.Feature.ToV1ModelFeature();
				ObjectCompoundKey = new CompoundKeyImplementation(modelFeatureUsage.ObjectCompoundKey.ToString());
				PropertyName = modelFeatureUsage.PropertyName;
			}
		}

		public ModelFeatureUsage(BridaNia.MetaModel.ModelFeatures.ModelFeature feature, CompoundKey compoundKey, string propertyName) {
			this.Feature = feature;
			this.PropertyName = propertyName;
			this.ObjectCompoundKey = compoundKey;
		}

		/// <summary>
		/// Recreates a modelFeatureUsage from an XElement. The dictionary of known model features (supplied by the second parameter) is used to map the feature id to a model feature that this VM knows; when the id is not known, no usage is created.
		/// </summary>
		/// <param name="element"><see cref="XElement"/></param>
		/// <param name="knownModelFeatures">Dictionary containing known model features</param>
		/// <returns><see cref="ModelFeatureUsage"/>, or null if the feature is unknown</returns>
		internal static ModelFeatureUsage Load(XElement element, Dictionary<string, BridaNia.MetaModel.ModelFeatures.ModelFeature> knownModelFeatures) {
			// Although the message names the usage, the check is on the element argument.
			if(element == null) {
				throw new ArgumentException("ModelFeature usage is null", nameof(element));
			}

			string featureId = element.GetAttribute("FeatureId");
			BridaNia.MetaModel.ModelFeatures.ModelFeature modelFeature;
			// An id missing from the dictionary returns null, which the manager treats as a lost
			// usage.
			if(knownModelFeatures.TryGetValue(featureId, out modelFeature)) {
				return new ModelFeatureUsage(modelFeature, CompoundKey.Parse(element.GetAttribute("CompoundKey")), element.GetAttribute("PropertyName"));
			}

			return null;
		}

		public void Save(XElement elem) {
			if(elem == null) {
				throw new ArgumentException("ModelFeature usage is null", "element");
			}

			// Each usage is written as its own ModelFeaturesUsage child carrying FeatureId,
			// CompoundKey and PropertyName attributes.
			var modelFeaturesUsagesElement = elem.AddElement("ModelFeaturesUsage");
			modelFeaturesUsagesElement.CreateAttribute("FeatureId", Feature.Id);
			modelFeaturesUsagesElement.CreateAttribute("CompoundKey", ObjectCompoundKey);
			modelFeaturesUsagesElement.CreateAttribute("PropertyName", PropertyName);
		}

		public override int GetHashCode() {
			// A null PropertyName adds 0 to the hash, matching Equals, where two null names
			// compare equal.
			return Feature.GetHashCode() ^ ObjectCompoundKey.GetHashCode() ^ (PropertyName?.GetHashCode() ?? 0);
		}

		public override bool Equals(object obj) {
			// Features are compared by reference, so equal usages must share the same feature
			// instance, as the known feature dictionary on load provides.
			var other = obj as ModelFeatureUsage;
			return
				other != null &&
				other.Feature == this.Feature &&
				other.ObjectCompoundKey.Equals(this.ObjectCompoundKey) &&
				other.PropertyName == this.PropertyName;
		}
	}
}
