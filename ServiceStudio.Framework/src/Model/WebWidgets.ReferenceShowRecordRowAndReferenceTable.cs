using System;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using ServiceStudio.Model.HtmlModel;
using System.Linq;
using ServiceStudio.Scope;
using BridaNia.Model.UI;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
	/// <summary>
	/// This partial class contains all the properties of weird or special types
	/// </summary>
	public static partial class WebWidgets
	{
		public sealed partial class ReferenceShowRecordRow: WebWidgets.AbstractReferenceSingleRecordRow
		{
			#region Iterate collections of specified type
			/// <summary>
			/// Returns all the cell child collections of type Type (Cells$List), sorted according to the Display Order in Service Studio 
			/// </summary>
			public IEnumerable<CollectionMetadata> IterateCellsCollectionsOfType<Type>() where Type: class
			{
				// Each type check is an exact match on the requested type, so a subtype or an
				// unlisted interface misses every branch below and falls through to the check at
				// the end. A new element type that can sit in a cell needs its own branch here.
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ICustomObject))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IHtmlElementWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IIfWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IInlineExpressionWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				// This branch and the IReferenceElement branch are the only ones that also yield
				// the extended-properties collection, and they yield it before the cells
				// collection, which keeps the Display Order.
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithDefaultValue))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IPlaceholderWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IReferedByName))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IReferenceElement))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IServerPlaceholderWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IUserVisibleReferenceElement))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IWatchable))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IWebBlockInstanceWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IAbstractTable))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ReferenceImage))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ReferencePlaceholder))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				// This is reached only when no branch matched, so the iterator then yields nothing
				// for the type after the check has run.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Returns all the child collections of type Type, sorted according to the Display Order in Service Studio 
			/// </summary>
			public IEnumerable<CollectionMetadata> IterateCollectionsOfType<Type>() where Type: class
			{
				// This set of types is smaller than the one in IterateCellsCollectionsOfType, and
				// the two methods answer differently for the same type. For example, ICustomObject
				// yields the cells collection there but nothing here.
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IHtmlElementWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				// For IIntermediateObject this method yields only the extended-properties
				// collection, without the cells collection that IterateCellsCollectionsOfType
				// adds.
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IReferenceElement))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IWatchable))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}

				// As in the cells variant, this runs only for a type with no matching branch, and
				// the sequence then ends empty.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Returns all the child collections of this object 
			/// </summary>
			public IEnumerable<CollectionMetadata> IterateAllCollections()
			{
				// The text-resources collection is listed here but is never returned by either
				// typed iterator above, so a typed search will not visit it.
				yield return TextResourcesCollectionMetadata;
				yield return CellsCollectionMetadata;
				yield return ExtendedPropertiesCollectionMetadata;
			}
			#endregion
		}

		public sealed partial class ReferenceTable: WebWidgets.AbstractReferenceTable
		{
			#region Object kind
			/// <summary>
			/// Contains information about properties and children for the ReferenceTable object 
			/// </summary>
			public sealed partial class Kind : AbstractReferenceTableKind<Kind>
			{
				/// <summary>
				/// The icon is built once per process and shared by every ReferenceTable, so the
				/// Icon getter never reloads it.
				/// </summary>
				private static readonly Icon _icon = "ServiceStudio.Framework/Images/Table.ico".ToIcon();

				/// <summary>
				/// The tag representing this object in XML 
				/// </summary>
				public override string TagName
				{
					get
					{
						// This tag names the element in saved XML, so changing it affects models
						// that were already saved.
						return "WebWidgets.ReferenceTable";
					}
				}

				/// <summary>
				/// The text shown on the UI for this object type
				/// </summary>
				public override string DisplayName
				{
					get
					{
						return "Table";
					}
				}

				/// <summary>
				/// The icon shown on the UI for this object type 
				/// </summary>
				public override Icon Icon
				{
					get
					{
						return _icon;
					}
				}

				/// <summary>
				/// Creates a new instance of the object ReferenceTable which has LoadingO as owner 
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					// The loader and the merge paths both create the object from a key alone. Only
					// CreateInstanceInParent passes a parent.
					return new ReferenceTable(key);
				}

				/// <summary>
				/// Creates a new instance of the object ReferenceTable which has Owner as owner if the ownership was not set yet
				/// </summary>
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new ReferenceTable(key);
				}

				/// <summary>
				/// Creates an instance of this type in the specified parent
				/// </summary>
				public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent)
				{
					return new ReferenceTable(parent);
				}

				/// <summary>
				/// Whether the framework adds fixed div ids to the rendered HTML of the element
				/// </summary>
				public override bool EnclosedInAjaxSpan
				{
					get
					{
						// This returns true, so the framework adds fixed div ids around the
						// table's rendered HTML.
						return true;
					}
				}

				/// <summary>
				/// Whether this element, when created by dragging it onto another element, should open directly for editing
				/// </summary>
				public override bool AutoOpenOnCreateByDrop
				{
					get
					{
						return true;
					}
				}

				/// <summary>
				/// The name of the documentation topic relating to this element
				/// </summary>
				public override string DocName
				{
					get
					{
						// This must match the name of a help topic.
						return "Table";
					}
				}

				/// <summary>
				/// The software unit class of this type 
				/// </summary>
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get
					{
						return BridaNia.Model.Implementation.SoftwareUnitClass.WEBBLOCK;
					}
				}

				/// <summary>
				/// Returns the properties of all objects of this kind, sorted according to the Display Order in Service Studio
				/// </summary>
				public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						// The yield order sets the order in which properties are displayed. Height
						// is the only property declared on ReferenceTable itself; the rest come
						// from the base classes.
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.WidthPropertyDescriptor, AbstractReferenceTable.WidthPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.MarginLeftPropertyDescriptor, AbstractReferenceTable.MarginLeftPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.MarginTopPropertyDescriptor, AbstractReferenceTable.MarginTopPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.EffectiveWidthPropertyDescriptor, AbstractReferenceTable.EffectiveWidthPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.EffectiveMarginLeftPropertyDescriptor, AbstractReferenceTable.EffectiveMarginLeftPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceTable.HeightPropertyDescriptor, ReferenceTable.HeightPropertyMetadata);
					}
				}

				/// <summary>
				/// Returns the runtime properties of all objects of this kind 
				/// </summary>
				public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						// This kind declares no runtime properties, so callers always get an empty
						// sequence and never null.
						return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}

				/// <summary>
				/// Returns the child collections of all objects of this kind, sorted according to the Display Order in Service Studio 
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// Extended properties come before rows in the Display Order. Text
						// resources are not listed for the table kind.
						yield return ExtendedPropertiesCollectionMetadata;
						yield return RowsCollectionMetadata;
					}
				}
			}
			#endregion

			#region Scope
			/// <summary>
			/// This class adds no entries of its own. It exists so the scope cache is typed to
			/// ReferenceTable, and it defers to the base table entries.
			/// </summary>
			private class ReferenceTableScopeCache : AbstractReferenceTable.AbstractReferenceTableScopeCache
			{
				private ReferenceTable Owner
				{
					get
					{
						// The cast always succeeds, because the only constructor takes a
						// ReferenceTable.
						return (ReferenceTable)owner;
					}
				}

				public ReferenceTableScopeCache(ReferenceTable owner) : base(owner)
				{
				}

				protected override void AddEntries()
				{
					// Entries added here would extend the table's scope after the base entries.
					base.AddEntries();
				}
			}

			private class ReferenceTableScopeEntry : AbstractReferenceTable.AbstractReferenceTableScopeEntry
			{
				private ReferenceTable Owner
				{
					get
					{
						// The cast holds because the constructor accepts only a ReferenceTable
						// owner.
						return (ReferenceTable)OwnerObject;
					}
				}

				public ReferenceTableScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceTable owner) : base(parent, context, owner)
				{
				}
			}
			#endregion

			#region Iterate collections of specified type
			/// <summary>
			/// Returns all the rows child collections of type Type (Rows$List), sorted according to the Display Order in Service Studio 
			/// </summary>
			public IEnumerable<CollectionMetadata> IterateRowsCollectionsOfType<Type>() where Type: class
			{
				// No element type is matched for the rows collection, so this always yields
				// nothing after the check runs. Because the method is an iterator, the check runs
				// only when the result is enumerated, not when the method is called.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				yield break;
			}
			#endregion
		}
	}
}
