using System;
using System.Xml.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.ModelFeatures;

namespace CodeGeneration {

    /// <summary>
    /// Built from one XML element; every rule check throws InvalidOperationException, and most
    /// messages name the source file.
    /// </summary>
    public sealed class ModelFeatureDefinition {
        private const string ModelFeatureTagName = "ModelFeature";
        private const string PreContinuousDeliveryModelFeatureTagName = "PreContinuousDeliveryModelFeature";
        internal const string UuidAttrName = "uuid";
        internal const string IdAttrName = "id";
        private const string NameAttrName = "name";
        private const string DescriptionAttrName = "description";
        internal const string StatusAttrName = "status";
        internal const string IsExcludedFromCompilerAttrName = "isExcludedFromCompiler";
        private const string CheckEnvironmentCompatibilityyAttrName = "checkEnvironmentCompatibility";
        internal const string IsUsedByExtensionsOnlyAttrName = "isUsedByExtensionsOnly";

        public readonly Guid Uuid; // Global Unique Identifier for feature. Until Continuous Delivery, this identifier will not exist
        public readonly string Id; // Identification string defined by the feature's owner. Must be unique per module feature set
        public readonly string Name; // Short name that is presented to developers, so it must be findable in resources
        public readonly string Description; // More description explaining the full capabilities of the feature
        public readonly bool PredatesContinuousDelivery; // Indicates where this element came from. TRUE when for features present on the file before CD is introduced, FALSE for newer ones.
        public readonly ModelFeatureStatus Status; // Lifecycle phase for this feature
        public readonly bool IsExcludedFromCompiler; // Indicates if this feature is tracked by the compiler. Eventually, features created by the compiler are not represented on the Model Feature file, so this attribute was introduced to ignore them
        public readonly bool CheckEnvironmentCompatibility; // Indicates if this feature should cause incompatibilities between environments
        public readonly bool IsUsedByExtensionsOnly; // Indicates if this feature is used by the Service Studio or the compiler only
        /// <summary>
        /// For example, an Id of "Foo" gives the key "ModelFeature_Foo".
        /// </summary>
        public string Key => "ModelFeature_" + this.Id;

        public ModelFeatureDefinition(XElement elem, bool forCompiler, string featureStatusFilePath, bool forExtensions = false) {
            Guid guid;
            // A missing or unparsable uuid leaves Uuid as Guid.Empty instead of failing.
            if (Guid.TryParse(elem.Attribute(UuidAttrName)?.Value, out guid))
                this.Uuid = guid;

            this.Id = elem.Attribute(IdAttrName)?.Value;
            this.Name = elem.Attribute(NameAttrName)?.Value;
            this.Description = elem.Attribute(DescriptionAttrName)?.Value;

            string featureStatusAttribute = elem.Attribute(StatusAttrName)?.Value;

            // With no status attribute, Status keeps its default value, and whether that is
            // allowed is decided after the exclusion flags are read.
            if (featureStatusAttribute != null) {
                if (!Enum.TryParse(featureStatusAttribute, out this.Status)) {
                    throw new InvalidOperationException(EncapsulateMessage("unknown status for feature " + this.Id + " (" + featureStatusAttribute + ")", featureStatusFilePath));
                }
                // Unknown is kept for features with no status, so the file may not set it
                // explicitly.
                if (this.Status == ModelFeatureStatus.Unknown) {
                    throw new InvalidOperationException(EncapsulateMessage("status for feature " + this.Id + " cannot be " + featureStatusAttribute, featureStatusFilePath));
                }
            }
                
            // The element name alone sets PredatesContinuousDelivery; any other tag is rejected.
            switch (elem.Name.LocalName) {
                case ModelFeatureTagName:
                    this.PredatesContinuousDelivery = false;
                    break;
                case PreContinuousDeliveryModelFeatureTagName:
                    this.PredatesContinuousDelivery = true;
                    break;
                default:
                    throw new InvalidOperationException($"Unknown model feature kind: {elem.Name}");
            }
            // These checks run only after the tag check, so an unknown tag is reported before a
            // missing Id or Name.
            this.Id.MustNotBeEmpty("Id is a required property for model features");
            this.Name.MustNotBeEmpty($"Name is a required property for model feature {this.Id}");
            
            XAttribute exclusionAttr = elem.Attribute(IsExcludedFromCompilerAttrName);
            if (exclusionAttr != null) {
                // Only the exact lowercase text "true" turns the flag on; "True" or "1" read as
                // false.
                this.IsExcludedFromCompiler = exclusionAttr.Value == "true";
                // Needs Status to be parsed already, which is why status handling comes first.
                if (this.IsExcludedFromCompiler && this.Status == ModelFeatureStatus.EarlyAccess) {
                    throw new InvalidOperationException(EncapsulateMessage("Features excluded from compiler cannot use the EarlyAccess status, because they're not subject to opt-in.", featureStatusFilePath));
                }
            }

            XAttribute isUsedByExtensionsOnlyAttr = elem.Attribute(IsUsedByExtensionsOnlyAttrName);
            this.IsUsedByExtensionsOnly = isUsedByExtensionsOnlyAttr != null ? isUsedByExtensionsOnlyAttr.Value == "true" : false;

            // A feature is left out of this build when it is compiler-excluded in a compiler
            // build, or when its extension-only flag does not match the kind of build.
            bool status_excluded = (forCompiler && this.IsExcludedFromCompiler) || (!forExtensions && IsUsedByExtensionsOnly) || (forExtensions && !IsUsedByExtensionsOnly);

            // when status is excluded, it's because it has yet to receive a status in this release
            if (this.Status == ModelFeatureStatus.Unknown && !status_excluded) {
                throw new InvalidOperationException(EncapsulateMessage("status for model feature " + this.Id + " is missing", featureStatusFilePath));
            }
            
            XAttribute environmentCompatibilityAttr = elem.Attribute(CheckEnvironmentCompatibilityyAttrName);
            if (environmentCompatibilityAttr != null) {
                this.CheckEnvironmentCompatibility = environmentCompatibilityAttr.Value == "true";
            } else {
                // When the attribute is absent, environment compatibility is checked by default.
                this.CheckEnvironmentCompatibility = true;
            }
        }

        static string EncapsulateMessage(string msg, string featureStatusFilePath) => "Invalid data found in file " + featureStatusFilePath + ": " + msg;
    }
}
