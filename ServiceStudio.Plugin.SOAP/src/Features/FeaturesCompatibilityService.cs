using System;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.SOAP.Features {
    /// <summary>
    /// Maps each feature to the first platform version that supports it and rates it against a
    /// server version.
    /// </summary>
    class FeaturesCompatibilityService {
        /// <summary>
        /// This is what new Version() prints, and it marks a feature that no version supports.
        /// </summary>
        private const string UnassignedVersion = "0.0";


        // These are the main platform versions at which a given feature or piece supported feature was first released by the Platform Server.
        // This is meant to be a guardrail that checks if we should enable a feature at Plugin SOAP level or not. Just because Plugin Soap includes code that supports a certain
        // feature, doesn't mean that we want to enable it by default unless the current server version actually supports it.
        private Dictionary<Feature.FeatureType, Version> featureToPlatformVersion { get; set; }
        
        internal FeaturesCompatibilityService() {
            // Every enum member except None needs an entry here, or GetFeatureCompatibilityMap
            // throws KeyNotFoundException.
            featureToPlatformVersion = new Dictionary<Feature.FeatureType, Version>() {
                { Feature.FeatureType.Polymorphism, new Version(11, 0, 117, 100) },
                { Feature.FeatureType.Recursion, new Version() },
                { Feature.FeatureType.SOAPArrays, new Version(11, 0, 109, 100) },
                { Feature.FeatureType.MultidimensionalArrays, new Version() },
                { Feature.FeatureType.Choices, new Version(11, 0) },
                { Feature.FeatureType.Enums, new Version(11, 0) },
                { Feature.FeatureType.ListAttributeInSingleListAttribute, new Version() },
                { Feature.FeatureType.Any, new Version(11, 0, 109, 100) },
                { Feature.FeatureType.AnyAttribute, new Version() },
                { Feature.FeatureType.AnyType, new Version() },
                { Feature.FeatureType.AnyAtomicType, new Version() },
                { Feature.FeatureType.AnySimpleType, new Version() },
                { Feature.FeatureType.Abstract, new Version(11, 0, 117, 100) },
                { Feature.FeatureType.AnyInChoice, new Version() },
                { Feature.FeatureType.AttributeGroups, new Version() },
                { Feature.FeatureType.AbstractWithoutImplementation, new Version() },
                { Feature.FeatureType.ModelFeature_BridaNia_Plugin_SOAP_OrderInSOAPElements, new Version(11, 0, 513, 102) },
                { Feature.FeatureType.ModelFeature_BridaNia_Plugin_SOAP_NameclashingMethodNames, new Version(11, 0, 513, 102) },
                { Feature.FeatureType.ModelFeature_BridaNia_Plugin_SOAP_ManyHeadersProcessingModelFeature, new Version() },
            };
        }
        
        /// <summary>
        /// Lets callers supply their own version table; it must cover the same keys.
        /// </summary>
        internal FeaturesCompatibilityService(Dictionary<Feature.FeatureType, Version> featureToPlatformVersion) {
            this.featureToPlatformVersion = featureToPlatformVersion;
        }

        /// <summary>
        /// Null arguments skip their check: with both null, every assigned feature is Supported.
        /// </summary>
        internal IDictionary<Feature.FeatureType, Feature.FeatureCompatibility> GetFeatureCompatibilityMap(Version platformVersion, Version factoryLowestPlatformVersion) {
            var compatibilityMap = new Dictionary<Feature.FeatureType, Feature.FeatureCompatibility>();

            // Iterate over each feature type, compare it to the current version, and build up the compatibility map
            foreach (Feature.FeatureType feature in Enum.GetValues(typeof(Feature.FeatureType))) {
                if (feature == Feature.FeatureType.None) {
                    continue;
                }

                // Throws if the table has no entry for this feature.
                var supportedVersion = featureToPlatformVersion[feature];
                Feature.FeatureCompatibility featureCompatability = Feature.FeatureCompatibility.Supported;

                // If the feature version is unassigned it means it's not supported, so the compatibility should be "NotSupported"
                if (supportedVersion.ToString() == UnassignedVersion) {
                    featureCompatability = Feature.FeatureCompatibility.NotSupported;
                } else if (platformVersion != null && supportedVersion > platformVersion) { // If the feature version is bigger than the current version, we set the compatibility to "NotSupportedInPlatformServer"
                    featureCompatability = Feature.FeatureCompatibility.NotSupportedInPlatformServer;
                } 
                else if (factoryLowestPlatformVersion != null && factoryLowestPlatformVersion.ToString() != UnassignedVersion && supportedVersion > factoryLowestPlatformVersion) { // If the feature version is supported by the current platform server, but it's not supported in every
                    //environment of this factory, we set the feature as not supported in every environment
                    featureCompatability = Feature.FeatureCompatibility.NotSupportedInEveryEnvironment;
                }

                compatibilityMap.Add(feature, featureCompatability);
            }

            return compatibilityMap;
        }
    }
}
