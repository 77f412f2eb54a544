using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class SyntheticInputParameter : AbstractInputParameter
        {
            /// <summary>
            /// The constructor is private, so no instance can be created from outside, and the
            /// generic base is parameterized with this same Kind type.
            /// </summary>
            public sealed partial class Kind : AbstractInputParameterKind<Kind>
            {
                private Kind()
                {
                }

                /// <summary>
                /// This kind exposes only the metadata collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> MetadataCollectionsMetadata()
                {
                    yield return MetadataCollectionMetadata;
                }

                /// <summary>
                /// The pairs are yielded in display order: name, default value, mandatory flag,
                /// lambda parameter type, then the concrete input parameter. A caller that
                /// enumerates this lazily gets a fresh sequence on each call.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> MetadataPropertiesMetadata()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LambdaParameterTypePropertyDescriptor, LambdaParameterTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ConcreteInputParameterPropertyDescriptor, ConcreteInputParameterPropertyMetadata);
                }
            }
        }


        public sealed partial class URLSerializableInputParameter : AbstractURLSerializableInputParameter
        {
            /// <summary>
            /// Besides describing its properties, this kind also declares a sibling-creation
            /// command through IHasSiblingCreationCommandKind.
            /// </summary>
            public sealed partial class Kind : AbstractURLSerializableInputParameterKind<Kind>, IHasSiblingCreationCommandKind
            {
                private Kind()
                {
                }

                /// <summary>
                /// This kind exposes only the metadata collection, the same as the synthetic kind.
                /// </summary>
                public override IEnumerable<CollectionMetadata> MetadataCollectionsMetadata()
                {
                    yield return MetadataCollectionMetadata;
                }

                /// <summary>
                /// The order of yields is the order in which the developer sees the properties, so
                /// moving a pair reorders the display. Name, default value and type come first, and
                /// the audit fields (created, modified, merged) come last.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> MetadataPropertiesMetadata()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LambdaParameterTypePropertyDescriptor, LambdaParameterTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                }
            }
        }

        public sealed partial class WebReferenceGenericInputParameter : AbstractGenericInputParameter, IWebReferenceObjectWithSerializationAttributes, IInputParameterWithTestValue
        {
            public sealed partial class Kind : AbstractGenericInputParameterKind<Kind>
            {
                private Kind()
                {
                }

                /// <summary>
                /// Unlike the other two kinds, this one lists test attribute values ahead of the
                /// metadata collection, and it adds no property list of its own here, so its
                /// properties come from the generic kind's base.
                /// </summary>
                public override IEnumerable<CollectionMetadata> MetadataCollectionsMetadata()
                {
                    yield return TestAttributeValuesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
        }
    }
}
