/*
 * Holds a model feature whose properties are set once by the constructor and never change.
 * Equality, hashing and the string form all rest on Id alone, so two instances with the same Id
 * but a different Uuid, name or status count as one feature in sets and dictionaries.
 */
using System;
using BridaNia.MetaModel.ModelFeatures;

namespace BridaNia.Model.ModelFeatures {
    /// <summary>
    /// A model feature as the model API reports it (the metamodel's feature, converted by the
    /// implementations). Identity is the Id alone, so sets of features merge equal ids.
    /// </summary>
    public sealed class ModelFeature : IEquatable<ModelFeature> {
        public Guid Uuid { get; }
        public string Id { get; }
        public string Name { get; }
        public bool PredatesContinuousDelivery { get; }
        public ModelFeatureStatus Status { get; }
        public bool IsExcludedFromCompiler { get; }
        public bool CheckEnvironmentCompatibility { get; }
        public bool IsUsedByExtensionsOnly { get; }

        /// <summary>
        /// Uuid defaults to Guid.Empty, CheckEnvironmentCompatibility to true and
        /// IsUsedByExtensionsOnly to false, so a caller that passes only the first five values gets
        /// those settings.
        /// </summary>
        public ModelFeature(string id, string name, bool predatesContinuousDelivery, ModelFeatureStatus status, bool isExcludedFromCompiler,
                            bool checkEnvironmentCompatibility = true, bool isUsedByExtensionsOnly = false, Guid uuid = default(Guid)) {
            Uuid = uuid;
            Id = id;
            Name = name;
            PredatesContinuousDelivery = predatesContinuousDelivery;
            Status = status;
            IsExcludedFromCompiler = isExcludedFromCompiler;
            CheckEnvironmentCompatibility = checkEnvironmentCompatibility;
            IsUsedByExtensionsOnly = isUsedByExtensionsOnly;
        }

        public bool Equals(ModelFeature other) {
            // Ids are compared with ordinal string equality; two features whose Ids are both null
            // are equal, and a null other is unequal.
            return other != null && other.Id == Id;
        }

        public override bool Equals(object obj) {
            // Any object that is not a ModelFeature becomes null through the as cast, so it
            // compares unequal.
            return Equals(obj as ModelFeature);
        }

        public override int GetHashCode() {
            // A null Id hashes to 0, which matches Equals treating two null Ids as equal.
            return Id?.GetHashCode() ?? 0;
        }

        public override string ToString() {
            return Id;
        }
    }
}
