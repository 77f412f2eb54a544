/*
 * Exposes extension loading, creation and inspection as a service. Loading and creation construct
 * a full Extension, either from xif bytes or from a name, activation code and key. The activation
 * code and model feature queries read only the xif root, without building a model. A static
 * Instance field holds a shared instance.
 */
using BridaNia.Model.Implementation.Extensions.Xif;
using BridaNia.Model.Extensions;
using System.Xml.Linq;
using BridaNia.Model.ModelFeatures;
using System.Collections.Generic;
using System.Linq;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
    internal class ExtensionServicesImplementation : Service, IExtensionServices {

        internal static readonly ExtensionServicesImplementation Instance = new ExtensionServicesImplementation();

        /// <summary>
        /// Builds the whole model from the file, and elements created on it afterwards get random
        /// keys.
        /// </summary>
        public IExtension LoadExtension(byte[] xif) {
            return new Extension(xif);
        }
        /// <summary>
        /// A null key gives the extension a random key and turns off deterministic keys for its
        /// elements.
        /// </summary>
        public IExtension CreateExtension(string name, string activationCode, IKey key) {
            return new Extension(name, activationCode, key);
        }

        public string GetActivationCode(byte[] xif) {
            return Extension.GetActivationCode(xif);
        }

        /// <summary>
        /// Reads model features straight from the file without building an Extension; a file
        /// lacking a ModelFeatures element yields an empty sequence.
        /// </summary>
        public IEnumerable<ModelFeature> GetExtensionModelFeatures(byte[] xif) {
            var extensionElement = XifUtils.ReadXif(xif).Root;
            var modelFeaturesElement = extensionElement.Element("ModelFeatures");

            var modelFeatures = new List<ModelFeatureSerializer>();
            if (modelFeaturesElement != null) {
                modelFeaturesElement.LoadChildren(
                    modelFeatures,
                    e => ModelFeatureSerializer.Load(e));
            }

            // Select is deferred, so the conversion to the V1 feature runs each time the result is
            // enumerated.
            return modelFeatures.Select(mfs => ModelFeatureConversions.ToV1ModelFeature(mfs.ModelFeature));
        }
    }
}
