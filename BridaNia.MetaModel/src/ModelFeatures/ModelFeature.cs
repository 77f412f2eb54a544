/*
 * Describes a model feature and its flags, with identity defined by Id alone. Equals, both
 * operators and GetHashCode compare or hash only Id, so instances whose Ids match are equal even
 * if their names, statuses or Uuid differ. SerializeToString writes Id, Name and the
 * compiler-exclusion flag through a caller-supplied list encoder, and Parse reads them back with
 * the matching decoder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace BridaNia.MetaModel.ModelFeatures
{
    [Serializable]
    public class ModelFeature : IEquatable<ModelFeature>
    {
        public Guid Uuid { get; }
        public string Id { get; }
        public string Name { get; }
        public bool PredatesContinuousDelivery { get; }
        /// <summary>
        /// Status is the only settable property and takes no part in equality or hashing.
        /// </summary>
        public ModelFeatureStatus Status { get; set; }
        public bool IsExcludedFromCompiler { get; }
        public bool CheckEnvironmentCompatibility { get; }
        public bool IsUsedByExtensionsOnly { get; }

        public ModelFeature(
            string id,
            string name,
            bool predatesContinuousDelivery,
            ModelFeatureStatus status,
            bool isExcludedFromCompiler,
            bool checkEnvironmentCompatibility = true,
            bool isUsedByExtensionsOnly = false,
            Guid uuid = default(Guid)
        )
        {
            this.Uuid = uuid;
            this.Id = id;
            this.Name = name;
            this.PredatesContinuousDelivery = predatesContinuousDelivery;
            this.Status = status;
            this.IsExcludedFromCompiler = isExcludedFromCompiler;
            this.CheckEnvironmentCompatibility = checkEnvironmentCompatibility;
            this.IsUsedByExtensionsOnly = isUsedByExtensionsOnly;
        }

        public override bool Equals(object obj)
        {
            return obj is ModelFeature feature && feature.Id == Id;
        }

        public static bool operator == (ModelFeature feature1, ModelFeature feature2)
        {
            // Two nulls are equal and a null never equals an instance; ReferenceEquals is used so
            // the null tests do not call back into this operator.
            if (ReferenceEquals(feature1, null))
            {
                return ReferenceEquals(feature2, null);
            }

            return !ReferenceEquals(feature2, null) && feature1.Id == feature2.Id;
        }

        public static bool operator !=(ModelFeature feature1, ModelFeature feature2)
        {
            return !(feature1 == feature2);
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        public string SerializeToString(Func<IEnumerable<string>, string> listEncoder)
        {
            // bool.ToString yields "True" or "False", which Parse compares against "True".
            string[] data = { this.Id, this.Name, this.IsExcludedFromCompiler.ToString() };
            return listEncoder(data);
        }

        public static ModelFeature Parse(string str, bool predatesContinuousDelivery, Func<string, IEnumerable<string>> listDecoder)
        {
            // The decoded list needs at least three entries. PredatesContinuousDelivery comes from
            // the caller, Status becomes Undefined, and the remaining flags and Uuid take the
            // constructor defaults, since none of them is serialized.
            string[] data = listDecoder(str).ToArray();
            string id = data[0];
            string name = data[1];
            bool isExcludedFromCompiler = data[2] == "True";

            return new ModelFeature(id, name, predatesContinuousDelivery, ModelFeatureStatus.Undefined, isExcludedFromCompiler);
        }

        public override string ToString()
        {
            return this.Id;
        }

        public bool Equals(ModelFeature other)
        {
            // Routed through ==, so a null argument gives false.
            return this == other;
        }
    }
}
