/*
 * Key that identifies a compound type by producer, kind and unique id within TypeMapper's
 * dictionary. The hash combines all three fields, and equality is the default field-by-field
 * struct comparison.
 */
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Signatures;
using System;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation.Oml.Signatures {
    [Serializable]
    internal struct CompoundTypeInProducerId {
        public readonly CompoundTypeKind Kind;
        public readonly Guid UniqueId;
        public readonly ObjectKey Producer;

        public CompoundTypeInProducerId(ObjectKey producer, CompoundTypeKind kind, Guid uniqueId)
        {
            Kind = kind;
            UniqueId = uniqueId;
            Producer = producer;
        }
        public override int GetHashCode()
        {
            return ObjectUtils.GetHashCodeBasedOnParts(Kind, UniqueId, Producer);
        }
    }
}
