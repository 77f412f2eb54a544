/*
 * Supplies the property metadata for the kind of a generic input parameter. An override yields
 * twelve descriptor-and-metadata pairs, each pairing a property's descriptor with the metadata
 * used for it on this kind. Name and Description use their default metadata variants, while the
 * other properties use their specific metadata fields.
 */
using System.Collections.Generic;

using BridaNia.RuntimeCommon;

using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class GenericInputParameter : AbstractGenericInputParameter
        {
            public sealed partial class Kind : AbstractGenericInputParameterKind<GenericInputParameter.Kind>, global::ServiceStudio.Model.Interfaces.IHasSiblingCreationCommandKind
            {
                /// <summary>
                /// This is an iterator, so the pairs are produced lazily and the body runs again
                /// each time the sequence is enumerated. The yield order is the order any consumer
                /// sees, so adding or moving a line changes that order. Each element is cast to the
                /// base PropertyDescriptor and PropertyMetadata types so that every pair fits one
                /// Pair type.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetLocalMetadataProperties() {
                    // Name and Description take the default metadata objects rather than dedicated
                    // ones.
                    yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, (PropertyMetadata)NamePropertyMetadataDefault);
                    yield return Pair.Create((PropertyDescriptor)DefaultValuePropertyDescriptor, (PropertyMetadata)DefaultValuePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LambdaParameterTypePropertyDescriptor, (PropertyMetadata)LambdaParameterTypePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, (PropertyMetadata)DescriptionPropertyMetadataDefault);
                    yield return Pair.Create((PropertyDescriptor)TypePropertyDescriptor, (PropertyMetadata)TypePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)IsMandatoryPropertyDescriptor, (PropertyMetadata)IsMandatoryPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)TestValuePropertyDescriptor, (PropertyMetadata)TestValuePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, (PropertyMetadata)CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, (PropertyMetadata)LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, (PropertyMetadata)LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, (PropertyMetadata)LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, (PropertyMetadata)LastMergedDatePropertyMetadata);
                }
            }
        }
    }
}
