using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
	public static partial class Variables
	{
		public sealed partial class CustomRuntimeProperty : AbstractCustomRuntimeProperty
		{
			public sealed partial class Kind : AbstractCustomRuntimePropertyKind<Kind>
			{
				/// <summary>
				/// Each entry pairs a descriptor with the metadata the editor uses for it, and the
				/// yield order is the order in which the properties are listed.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesWithMetadata
				{
					get
					{
						// Name, description and type open every list here that has any entries,
						// and the name always uses the default name metadata.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
					}
				}
			}
		}
		public sealed partial class ReferenceCustomRuntimeProperty : AbstractCustomRuntimeProperty, ISignatureVisibleReferenceElement
		{
			public sealed partial class Kind : AbstractCustomRuntimePropertyKind<Kind>
			{
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesWithMetadata
				{
					get
					{
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
						// Unlike the plain custom runtime property, the reference variant also
						// lists the original key, so the editor can show which element it was
						// taken from.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
					}
				}
			}
		}
		public sealed partial class ReferenceReferenceParameter : AbstractReferenceParameter, ISignatureVisibleReferenceElement
		{
			public sealed partial class Kind : AbstractReferenceParameterKind<Kind>
			{
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesWithMetadata
				{
					get
					{
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
						// Same four entries as ReferenceCustomRuntimeProperty, in the same order;
						// the original key comes last, after the type.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
					}
				}
			}
		}
		public sealed partial class ReferenceValidRuntimeProperty : AbstractValidRuntimeProperty
		{
			public sealed partial class Kind : AbstractValidRuntimePropertyKind<Kind>
			{
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesWithMetadata
				{
					get
					{
						// Same three entries as CustomRuntimeProperty, with no original key, even
						// though the class name marks it as a reference.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
					}
				}
			}
		}
		public sealed partial class ReferenceParameter : AbstractReferenceParameter
		{
			public sealed partial class Kind : AbstractReferenceParameterKind<Kind>
			{
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesWithMetadata
				{
					get
					{
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
						// Only this parameter kind lists the authorship entries, from created-by
						// through last-merged date.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
					}
				}
			}
		}
		public sealed partial class SimpleQueryParameter : AbstractQueryParameter
		{
			public sealed partial class Kind : AbstractQueryParameterKind<Kind>
			{
				public override IEnumerable<CollectionMetadata> RelatedCollections
				{
					get
					{
						// The one related collection is the metadata collection declared on
						// AbstractQueryParameter, so every simple query parameter exposes the same
						// single collection.
						yield return AbstractQueryParameter.MetadataCollectionMetadata;
					}
				}

				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesWithMetadata
				{
					get
					{
						// Yields nothing, so a simple query parameter shows no editable properties
						// in its property editor; its metadata is reached only through the related
						// collection above.
						yield break;
					}
				}
			}
		}
	}
}
