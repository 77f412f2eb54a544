/*
 * Describes the Pointer script node type through its nested Kind. Kind supplies fixed tag and
 * display names, an icon loaded once in the static constructor, three factory methods that each
 * build a Pointer from a key or a parent, and the ordered list of property descriptors with their
 * metadata. Pointers are excluded from generated documentation, belong to the screen mockups
 * software unit class, and use Target as their default property. Two private scope classes bind
 * scope lookups to a Pointer owner and add nothing beyond the base entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using ServiceStudio.Undo;
using ServiceStudio.DragDrop;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.ExpressionParser;
using ServiceStudio.ServerCommunications.API;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model
{
	public static partial class ScriptNodes
	{
		/// <seealso cref="T:ServiceStudio.Model.ScriptNodes.AbstractPointer" />
		public sealed partial class Pointer : AbstractPointer
		{
			/// <inheritdoc />
			public sealed new partial class Kind : AbstractPointerKind<Kind>
			{
				/// <summary>
				/// Shared by all Kind instances; it is set only by the static constructor and
				/// returned by the Icon property.
				/// </summary>
				private static readonly Icon _icon;
				#region Properties
				/// <inheritdoc />
				public override String TagName
				{
					get
					{
						// Fixed tag string identifying this kind, prefixed with the enclosing
						// ScriptNodes class name.
						return "ScriptNodes.Pointer";
					}
				}

				/// <inheritdoc />
				public override String DisplayName
				{
					get
					{
						return "Pointer";
					}
				}

				/// <inheritdoc />
				public override Icon Icon
				{
					get
					{
						return _icon;
					}
				}

				/// <inheritdoc />
				public override Boolean ExcludeFromAutoDoc
				{
					get
					{
						// Always true, so Pointer is left out of automatically generated
						// documentation.
						return true;
					}
				}

				/// <inheritdoc />
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					// Loading and merging both build the node from an existing key, whereas
					// CreateInstanceInParent builds it from its parent container.
					return new Pointer(key);
				}

				/// <inheritdoc />
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new Pointer(key);
				}

				/// <inheritdoc />
				public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
				{
					return new Pointer(parent);
				}

				/// <inheritdoc />
				public sealed override PropertyDescriptor DefaultPropertyForKind
				{
					get
					{
						// Target is the default property, matching the Target entry in the
						// Properties list.
						return Pointer.TargetPropertyDescriptor;
					}
				}

				/// <inheritdoc />
				public override SoftwareUnitClass SoftwareUnitClass
				{
					get
					{
						// Groups Pointer with the screen mockup objects.
						return SoftwareUnitClass.ScreenMockups;
					}
				}

				/// <inheritdoc />
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						// Each pair matches a property descriptor with its metadata; the fourteen
						// entries are yielded lazily in this fixed order, from X and Y through
						// ShowAt and HideAt.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TargetPropertyDescriptor, TargetPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LocationPropertyDescriptor, LocationPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TextPositionPropertyDescriptor, TextPositionPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderNamePropertyDescriptor, FolderNamePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TargetXPropertyDescriptor, TargetXPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TargetYPropertyDescriptor, TargetYPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomObjectKindNamePropertyDescriptor, CustomObjectKindNamePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PropertyValuePropertyDescriptor, PropertyValuePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ShowAtPropertyDescriptor, ShowAtPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HideAtPropertyDescriptor, HideAtPropertyMetadata);
					}
				}

				/// <inheritdoc />
				public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties
				{
					get
					{
						// No runtime properties are reported; the empty sequence lets callers
						// enumerate without a null check.
						return Enumerable.Empty<Triplet<String, Boolean, String>>();
					}
				}

				/// <inheritdoc />
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// Links are yielded before metadata on every enumeration.
						yield return LinksCollectionMetadata;
						yield return MetadataCollectionMetadata;
					}
				}
				#endregion

				#region Constructors
				/// <summary>Instantiates a new instance of <see cref="Kind"/>.</summary>
				public Kind()
				{
				}

				/// <summary>Initializes the static state of <see cref="Kind"/>.</summary>
				static Kind()
				{
	// Runs once before Kind is first used, loading the icon that _icon holds for every instance.
	_icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Pointer.ico");
				}
				#endregion

			}

			private class PointerScopeCache : AbstractPointerScopeCache
			{
				private Pointer Owner
				{
					get
					{
						// Casts the base owner back to Pointer; the constructor only accepts a
						// Pointer.
						return (Pointer)owner;
					}
				}

				public PointerScopeCache(Pointer owner) : base(owner)
				{
				}

				protected override void AddEntries()
				{
					// Adds only the entries that the base pointer cache provides.
					base.AddEntries();
				}
			}

			private class PointerScopeEntry : AbstractPointerScopeEntry
			{
				private Pointer Owner
				{
					get
					{
						return (Pointer)OwnerObject;
					}
				}

				public PointerScopeEntry(ScopeEntry parent, AbstractObject context, Pointer owner) : base(parent, context, owner)
				{
				}
			}
		}
	} // class ScriptNodes
} // namespace ServiceStudio.Model
