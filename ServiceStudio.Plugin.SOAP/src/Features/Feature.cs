/*
 * Describes the SOAP features a WSDL may use, how far each is supported, and how each is named in
 * unsupported-feature messages. Extension methods on FeatureType build those messages and names.
 * Any and AnyAttribute share the Wildcards name, and the three any-type kinds share AnyTypes.
 * Members listed in ModelFeaturesList take the name of the platform model feature whose Id equals
 * the enum member's name. Two static lists mark which features pass down to child structures and
 * which are model features.
 */
using ServiceStudio.PluginAPI;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Plugin.SOAP.Exceptions;
using ServiceStudio.PluginAPI.Model.Integration;
using BridaNia.MetaModel.ModelFeatures;

namespace ServiceStudio.Plugin.SOAP.Features {
    internal static class Feature {
        /// <summary>
        /// FeaturesCompatibilityService walks every member except None and reads its version from a
        /// dictionary, so a new member needs an entry there or that lookup throws
        /// KeyNotFoundException.
        /// </summary>
        internal enum FeatureType {
            None = 0,
            Polymorphism,
            Recursion,
            SOAPArrays,
            MultidimensionalArrays,
            Choices,
            Enums,
            ListAttributeInSingleListAttribute,
            Any,
            AnyAttribute,
            AnyType,
            AnyAtomicType,
            AnySimpleType,
            Abstract,
            AnyInChoice,
            AttributeGroups,
            AbstractWithoutImplementation,
            ModelFeature_BridaNia_Plugin_SOAP_OrderInSOAPElements,
            ModelFeature_BridaNia_Plugin_SOAP_NameclashingMethodNames,
            ModelFeature_BridaNia_Plugin_SOAP_ManyHeadersProcessingModelFeature
        }

        /// <summary>
        /// FeaturesCompatibilityService picks NotSupported when a feature has no assigned version,
        /// NotSupportedInPlatformServer when the required version is above the server's, and
        /// NotSupportedInEveryEnvironment when it is above only the factory's lowest platform
        /// version.
        /// </summary>
        internal enum FeatureCompatibility {
            NotSupported,
            NotSupportedInPlatformServer,
            NotSupportedInEveryEnvironment,
            Supported
        }

        internal const string WildCardsFeatureName = "Wildcards";
        internal const string AnyTypesFeatureName = "AnyTypes";

        /// <summary>
        /// A feature missing only from some environments still counts as supported; NotSupported
        /// and NotSupportedInPlatformServer do not.
        /// </summary>
        internal static bool IsSupported(this FeatureCompatibility featureCompatibility) {
            return
                featureCompatibility == FeatureCompatibility.Supported || featureCompatibility == FeatureCompatibility.NotSupportedInEveryEnvironment;
        }

        /// <summary>
        /// The three structural cases get a fixed description; every other feature falls back to
        /// its display name, so AnyType yields "'AnyTypes' is not supported".
        /// </summary>
        internal static string GetUnsupportedMessage(this FeatureType feature) {
            if (feature == FeatureType.ListAttributeInSingleListAttribute) {
                return string.Concat("having a single attribute with maxOccurs > 1 inside another attribute with maxOccurs > 1", " is not a currently supported use case");
            } else if (feature == FeatureType.AnyInChoice) {
                return string.Concat("having Wildcards inside Choices", " is not a currently supported use case");
            } else if (feature == FeatureType.AbstractWithoutImplementation) {
                return string.Concat("having an Abstract type without any concrete type implementation", " is not a currently supported use case");
            }
            return string.Concat("'", feature.GetName(), "' is not supported");
        }

        internal static string GetName(this FeatureType feature) {
            // AnyTypes and Wildcards are grouped in in GenericSoapSupportErrors kind of errors
            // Therefore, their getName should be the same
            // Any and AnyAttribute belong to the Wildcards errors group
            if (feature == FeatureType.Any || feature == FeatureType.AnyAttribute) {
                return WildCardsFeatureName;
            } else if (feature == FeatureType.AnyType || feature == FeatureType.AnyAtomicType || feature == FeatureType.AnySimpleType) {
                return AnyTypesFeatureName;
            } else if (feature.IsModelFeature()) {
                return feature.GetModelFeature().Name;
            }

            return feature.ToString();
        }

        /// <summary>
        /// Matches the model feature whose Id equals the enum member's name; SingleOrDefault
        /// returns null when none matches and throws when several do.
        /// </summary>
        internal static ModelFeature GetModelFeature(this FeatureType feature) {
            return PluginProvider.ModelFeatures.SingleOrDefault(f => f.Id == feature.ToString());
        }

        internal static bool IsModelFeature(this FeatureType feature) {
            return ModelFeaturesList.Contains(feature);
        }

        // A list of features that must be passed to the next structure (property, parameter)
        internal static readonly List<FeatureType> FeaturesToPropagateToChildren =
            new List<FeatureType>() {
                FeatureType.Recursion, FeatureType.SOAPArrays, FeatureType.MultidimensionalArrays, FeatureType.Choices, FeatureType.Enums, FeatureType.Any, FeatureType.AnyAttribute,
                FeatureType.AnyType, FeatureType.AnyAtomicType, FeatureType.AnySimpleType, FeatureType.AnyInChoice, FeatureType.AttributeGroups,
                FeatureType.ModelFeature_BridaNia_Plugin_SOAP_OrderInSOAPElements
        };

        /// <summary>
        /// Members here must be named exactly as their model feature Id, since GetModelFeature
        /// looks them up by ToString().
        /// </summary>
        internal static readonly List<FeatureType> ModelFeaturesList = new List<FeatureType>() {
            FeatureType.ModelFeature_BridaNia_Plugin_SOAP_OrderInSOAPElements,
            FeatureType.ModelFeature_BridaNia_Plugin_SOAP_NameclashingMethodNames,
            FeatureType.ModelFeature_BridaNia_Plugin_SOAP_ManyHeadersProcessingModelFeature
        };
    }
}
