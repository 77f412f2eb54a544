/*
 * Describes email web block instances to the model. The Kind lists the editable properties with
 * their metadata, one runtime property and four child collections. Two conversion classes map
 * between this kind and the reference email block kind, one class for each direction. The scope
 * cache and scope entry subclasses reuse the base web block scope behaviour and only narrow their
 * owner to EmailWebBlockInstance.
 */
namespace ServiceStudio.Model
{
	using System.Collections.Generic;

	using BridaNia.RuntimeCommon;

	using ServiceStudio.Common;
	using ServiceStudio.Commands;
	using ServiceStudio.Import;
	using ServiceStudio.Model.HtmlModel;
	using ServiceStudio.Model.Interfaces;
	using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.Scope;
	using ServiceStudio.Serialization;

	using BridaNia.Model.UI.Web.Widgets;

	partial class WebWidgets
	{
		public sealed partial class EmailWebBlockInstance : AbstractWebBlockInstance,
			IEmailWebBlockInstance

		{
			new public sealed partial class Kind : AbstractWebBlockInstanceKind<Kind>
			{
				#region Properties

				/// <summary>
				/// Pairs each property descriptor with its metadata. Because the getter uses yield,
				/// every enumeration builds a new sequence in this order.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SourceWebBlockPropertyDescriptor, SourceWebBlockPropertyMetadata);

						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DesignModePropertyDescriptor, DesignModePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata);
					}
				}

				#endregion

				#region Runtime Properties

				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						// Only one runtime property is exposed: Id, with the values true and
						// "Text".
						yield return Triplet.Create("Id", true, "Text");

					}
				}

				#endregion

				#region Children

				/// <summary>
				/// The four child collections are metadata, arguments, placeholder arguments and
				/// reference parameter arguments.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return MetadataCollectionMetadata;
						yield return ArgumentsCollectionMetadata;
						yield return PlaceholderArgumentsCollectionMetadata;
						yield return ReferenceParameterArgumentsCollectionMetadata;
					}
				}

				#endregion
			}

			#region FromEmailWebBlockInstanceToReferenceEmailWebBlockInstanceConversion class

			/// <summary>
			/// Converts from this block instance kind to the reference email block kind. Only
			/// SourceKind and TargetKind are given here, and they fix the direction; the conversion
			/// work itself comes from the base class.
			/// </summary>
			public sealed class FromEmailWebBlockInstanceToReferenceEmailWebBlockInstanceConversion
				: FromReferenceableElementToReferenceElementConversion<
					FromEmailWebBlockInstanceToReferenceEmailWebBlockInstanceConversion>
			{
				#region AbstractSingleKindConversion Members

				public override AbstractObjectKind SourceKind
				{
					get { return AbstractWebBlockInstanceKind<Kind>.Instance; }
				}

				public override AbstractObjectKind TargetKind
				{
					get { return AbstractReferenceWebBlockInstanceKind<ReferenceEmailWebBlockInstance.Kind>.Instance; }
				}

				#endregion
			}

			#endregion FromEmailWebBlockInstanceToReferenceEmailWebBlockInstanceConversion class

			#region FromReferenceEmailWebBlockInstanceToEmailWebBlockInstanceConversion class

			/// <summary>
			/// Converts in the opposite direction to the class above, from the reference kind back
			/// to this kind, so the two classes together allow a round trip.
			/// </summary>
			public sealed class FromReferenceEmailWebBlockInstanceToEmailWebBlockInstanceConversion
				: AutoRegistryKindConversion<FromReferenceEmailWebBlockInstanceToEmailWebBlockInstanceConversion>
			{
				#region Member Properties

				public override AbstractObjectKind SourceKind
				{
					get { return AbstractReferenceWebBlockInstanceKind<ReferenceEmailWebBlockInstance.Kind>.Instance; }
				}

				public override AbstractObjectKind TargetKind
				{
					get { return AbstractWebBlockInstanceKind<Kind>.Instance; }
				}

				#endregion
			}

			#endregion

			#region Scope Support

			private class EmailWebBlockInstanceScopeCache : AbstractWebBlockInstanceScopeCache
			{
				#region Member Properties

				/// <summary>
				/// Casts the base owner field. The constructor accepts only an
				/// EmailWebBlockInstance, so the cast holds for caches built through it.
				/// </summary>
				private new EmailWebBlockInstance Owner
				{
					get { return (EmailWebBlockInstance)owner; }
				}

				#endregion

				public EmailWebBlockInstanceScopeCache(EmailWebBlockInstance owner)
					: base(owner)
				{
				}

				protected override void AddEntries()
				{
					// Nothing is added beyond the base entries, so this cache has the same
					// contents as the general web block instance cache.
					base.AddEntries();
				}
			}

			private class EmailWebBlockInstanceScopeEntry : AbstractWebBlockInstanceScopeEntry
			{
				#region Member Properties

				private new EmailWebBlockInstance Owner
				{
					// Unlike the cache, this reads OwnerObject rather than a field. The
					// constructor passes an EmailWebBlockInstance as owner, so the cast holds for
					// entries built through it.
					get { return (EmailWebBlockInstance)OwnerObject; }
				}

				#endregion

				public EmailWebBlockInstanceScopeEntry(ScopeEntry parent, AbstractObject context,
					EmailWebBlockInstance owner)
					: base(parent, context, owner)
				{
				}
			}

			#endregion
		}
	}
}
