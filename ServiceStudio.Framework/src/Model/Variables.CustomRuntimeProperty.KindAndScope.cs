/*
 * Defines how a runtime property of a web block is described to the model framework. The nested
 * Kind supplies the kind's fixed identity: a tag name, a display name and a doc name. It also says
 * how instances are built when loading and when merging, that such objects may sit only under a
 * web block, which properties appear in what order, and that metadata is the one child collection.
 * The scope cache and scope entry add only a typed Owner over their base classes. The conversion
 * pairs this kind with the reference kind ReferenceCustomRuntimeProperty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;


namespace ServiceStudio.Model
{
	public static partial class Variables
	{

		public sealed partial class CustomRuntimeProperty : AbstractCustomRuntimeProperty, IUserVisibleReferenceableElement
		{
			private class CustomRuntimePropertyScopeCache : AbstractCustomRuntimePropertyScopeCache
			{
				/// <summary>
				/// Hides the base Owner with a typed view by casting the stored owner; the
				/// constructor hands the base a CustomRuntimeProperty, so the cast matches that
				/// object.
				/// </summary>
				new private CustomRuntimeProperty Owner
				{
					get
					{
						return (CustomRuntimeProperty) owner;
					}
				}

				public CustomRuntimePropertyScopeCache(CustomRuntimeProperty owner) : base(owner)
				{

				}

				/// <summary>
				/// Only the base class's entries are added; this type contributes no entries of its
				/// own.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

			private class CustomRuntimePropertyScopeEntry : AbstractCustomRuntimePropertyScopeEntry
			{
				/// <summary>
				/// Same typed view as in the cache, here cast from OwnerObject, which the
				/// constructor receives as a CustomRuntimeProperty.
				/// </summary>
				new private CustomRuntimeProperty Owner
				{
					get
					{
						return (CustomRuntimeProperty) OwnerObject;
					}
				}

				public CustomRuntimePropertyScopeEntry(ScopeEntry parent, AbstractObject context, CustomRuntimeProperty owner) : base(parent, context, owner)
				{

				}
			}

			/// <summary>
			/// All conversion behaviour comes from the generic base; this class only fixes the
			/// source and target kinds below.
			/// </summary>
			public sealed class FromCustomRuntimePropertyToReferenceCustomRuntimePropertyConversion : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromCustomRuntimePropertyToReferenceCustomRuntimePropertyConversion>
			{
				public override AbstractObjectKind SourceKind
				{
					get
					{
						return CustomRuntimeProperty.Kind.Instance;
					}
				}

				public override AbstractObjectKind TargetKind
				{
					get
					{
						return ReferenceCustomRuntimeProperty.Kind.Instance;
					}
				}
			}

			public sealed partial class Kind : AbstractCustomRuntimePropertyKind<CustomRuntimeProperty.Kind>
			{
				/// <summary>
				/// The tag name, DisplayName and DocName are three separate strings, so changing
				/// one does not change the others.
				/// </summary>
				public override string TagName
				{
					get
					{
						return "Variables.CustomRuntimeProperty";
					}
				}

				public override string DisplayName
				{
					get
					{
						return "Runtime Property";
					}
				}

				/// <summary>
				/// Loading and merging both build the object through the same key constructor, so a
				/// merged instance starts out like a loaded one.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
				    return new CustomRuntimeProperty(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
				    return new CustomRuntimeProperty(key);
				}

				/// <summary>
				/// Both checks must pass: if the base rule allows the parent but the parent is any
				/// kind other than WebBlock, the result is false.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					return BaseIsAllowedInKind(parentKind) && (parentKind == Nodes.WebBlock.Kind.Instance);
				}

				public override string DocName
				{
					get
					{
						return "RuntimeProperty";
					}
				}

                /// <summary>
                /// Returns true for CountReferers, so this kind asks for its referers to be
                /// counted.
                /// </summary>
                public override bool CountReferers
                {
                    get
                    { 
                        return true;
                    }
                }

			    public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
			    {
			        get
			        {
			            return BridaNia.Model.Implementation.SoftwareUnitClass.SU_Reference_Custom_Runtime_Property;
			        }
			    }

				/// <summary>
				/// The pairs are yielded lazily in this fixed order: name, description, type,
				/// variable, then the created and modified audit fields, then the merge audit
				/// fields. The name uses NamePropertyMetadataDefault rather than a kind-specific
				/// metadata.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(VariablePropertyDescriptor, VariablePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
					}
				}

				/// <summary>
				/// Always empty: this kind declares no runtime properties of its own.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						return Enumerable.Empty<Triplet<string, bool, string>>();
					}
				}

				/// <summary>
				/// Sealed, with a single child collection, so metadata is the only kind of child
				/// this object holds.
				/// </summary>
				public sealed override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return MetadataCollectionMetadata;
					}
				}
			}

			/// <summary>
			/// Not serialized with the object; null until the first metadata child, when
			/// Collections.Initialize creates the sequence (as the other generated classes do).
			/// </summary>
			[NonSerialized]
			private ISSSequence<AbstractMetadata> _metadata;
		}
	}
}
