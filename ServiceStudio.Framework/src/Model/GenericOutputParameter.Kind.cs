/*
 * Supplies the metadata for the kind of a generic output parameter. It declares one metadata
 * collection and nine property pairs, each a descriptor joined to its metadata. This set has no
 * mandatory flag, test value or lambda parameter type. Here Description uses its specific
 * metadata, while Name keeps the default one.
 */
using System.Collections.Generic;

using BridaNia.RuntimeCommon;

using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class GenericOutputParameter : AbstractGenericOutputParameter
        {
            public sealed partial class Kind : AbstractGenericOutputParameterKind<GenericOutputParameter.Kind>, global::ServiceStudio.Model.Interfaces.IHasSiblingCreationCommandKind
            {
                /// <summary>
                /// Yields exactly one collection, the metadata collection declared on the enclosing
                /// GenericOutputParameter. The sequence is rebuilt each time the property is read.
                /// </summary>
                public override IEnumerable<CollectionMetadata> MetadataCollections {
                    get {
                        yield return Variables.GenericOutputParameter.MetadataCollectionMetadata;
                    }
                }

                /// <summary>
                /// Each pair is upcast to the base descriptor and metadata types so that all nine
                /// fit one Pair type. The yield order is the order any consumer receives.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetLocalMetadataProperties() {
                    yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, (PropertyMetadata)NamePropertyMetadataDefault);
                    yield return Pair.Create((PropertyDescriptor)DefaultValuePropertyDescriptor, (PropertyMetadata)DefaultValuePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, (PropertyMetadata)DescriptionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)TypePropertyDescriptor, (PropertyMetadata)TypePropertyMetadata);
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
