/*
 * Declares nested partial classes for runtime properties and parameters inside Variables, each
 * paired with a Kind class derived from a generic abstract kind base. Only two Kind classes
 * override PropertiesWithMetadata here: the one for CustomRuntimeProperty lists three descriptor
 * and metadata pairs, and the one for SimpleQueryParameter lists none. The remaining classes carry
 * only their base types, interfaces and attribute settings.
 */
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
				/// An iterator getter, so each enumeration builds fresh pairs one at a time and
				/// nothing is cached between calls.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesWithMetadata
				{
					get
					{
						// The pairs come out in a fixed order of name, then description, then
						// type, so any caller that relies on position sees name first.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
					}
				}
			}
		}
		[CodeGenSimpleObject(DiagramsKind = "DIAGRAM", VisionaryDesign = true, ModelFeature = ModelFeatures.ModelFeature.DESIGNER, PluginAPIVisible = true, EssentialForInstallationProject = true)]
		public sealed partial class ReferenceCustomRuntimeProperty : AbstractCustomRuntimeProperty, global::ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement
		{
			public sealed partial class Kind : AbstractCustomRuntimePropertyKind<Kind>
			{
			}
		}
		public sealed partial class ReferenceReferenceParameter : AbstractReferenceParameter, global::ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement
		{
			public sealed partial class Kind : AbstractReferenceParameterKind<Kind>
			{
			}
		}
		public sealed partial class ReferenceValidRuntimeProperty : AbstractValidRuntimeProperty
		{
			public sealed partial class Kind : AbstractValidRuntimePropertyKind<Kind>
			{
			}
		}
		[CodeGenSimpleObject(MetaDataDataGuid = "58072c08-d194-4613-87ff-fcd117e4bfcc", PluginAPIVisible = true, SkipMetaVerificationValidation = true, SkipMetaDocumentation = BridaNia.Shared.Enumerations.KindData.PropertiesToSkip.METADATA_VERIFICATION_VALIDATION | BridaNia.Shared.Enumerations.KindData.PropertiesToSkip.METADATA_DOCUMENTATION | BridaNia.Shared.Enumerations.KindData.PropertiesToSkip.METADATA_FLOW_DIAGRAM | BridaNia.Shared.Enumerations.KindData.PropertiesToSkip.METADATA_FLOW_DIAGRAM)]
		public sealed partial class ReferenceParameter : AbstractReferenceParameter
		{
			public sealed partial class Kind : AbstractReferenceParameterKind<Kind>
			{
			}
		}
		public sealed partial class SimpleQueryParameter : AbstractQueryParameter
		{
			public sealed partial class Kind : AbstractQueryParameterKind<Kind>
			{

				/// <summary>
				/// Overrides the inherited list so that this kind reports no descriptor and
				/// metadata pairs at all.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesWithMetadata
				{
					get
					{
						// Ending the iterator here returns an empty sequence rather than null, so
						// callers can loop over it without a null check.
						yield break;
					}
				}
			}
		}
	}
}
