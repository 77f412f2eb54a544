/*
 * Models a widget that displays a record, along with the cells in its rows. ShowRecordCell's
 * nested Kind defines the cell's tag and display names, its software-unit class and its allowed
 * parent. It also lists the cell's editable properties, runtime properties and child collections,
 * and builds cells when they are loaded or merged. Two conversion classes map the cell kind to the
 * ReferenceShowRecordCell kind and back again. The private scope entry and scope cache classes
 * hand their construction to the single-record-cell base classes.
 */
#pragma warning disable 609
#pragma warning disable 1591

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation;
using BridaNia.Internal.Db;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using BridaNia.RuntimeCommon;
using System.Linq.Expressions;
using C5;


namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		/// <summary>
		/// Displays a given record.
		/// </summary>
		public sealed partial class ShowRecord : WebWidgets.AbstractSingleRecordTable, BridaNia.Model.UI.Web.Widgets.IShowRecordWidget
		{
		}
		
		/// <summary>
		/// Displays a body column of a given record.
		/// </summary>
		public sealed partial class ShowRecordCell : WebWidgets.AbstractSingleRecordCell, BridaNia.Model.UI.Web.Widgets.IShowRecordCellWidget
		{
			public sealed partial class Kind : AbstractSingleRecordCellKind<ShowRecordCell.Kind>
			{
				public override string TagName => "WebWidgets.ShowRecordCell";
				public override string DisplayName => "Cell";
				/// <summary>
				/// Loading and merging both build a plain ShowRecordCell from the key, so either
				/// path yields the same object type.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new ShowRecordCell(key);
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new ShowRecordCell(key);

				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					// A cell is accepted only if the base rule allows it and the parent is the
					// exact ShowRecordRow kind instance. Because the check compares references, a
					// different row kind is rejected even if it shares the same base kind type.
					return this.BaseIsAllowedInKind(parentKind) && 
						ReferenceEquals(parentKind, AbstractSingleRecordRowKind<ShowRecordRow.Kind>.Instance);
				}

				#region Documentation
				public override string DocName
				{
					get { return "Cell"; }
				}
				#endregion
				
				public override SoftwareUnitClass SoftwareUnitClass
				{
					get { return SoftwareUnitClass.WEBBLOCK; }
				}
				
				#region Properties / Metadata

				/// <summary>
				/// Each pair joins a descriptor with its metadata, and consumers see them in the
				/// order they are yielded here. That order is custom style, name, height, vertical
				/// alignment, style, column span, row span, and finally the single-record cell
				/// type, each taken from the base class that declares it.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.NamePropertyDescriptor, AbstractCell.NamePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.HeightPropertyDescriptor, AbstractCell.HeightPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.VerticalAlignmentPropertyDescriptor, AbstractCell.VerticalAlignmentPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.StylePropertyDescriptor, AbstractCell.StylePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCellWithColumnSpan.ColumnSpanPropertyDescriptor, AbstractCellWithColumnSpan.ColumnSpanPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCellWithColumnAndRowSpan.RowSpanPropertyDescriptor, AbstractCellWithColumnAndRowSpan.RowSpanPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>
						(
							AbstractSingleRecordCell.TypePropertyDescriptor, 
							AbstractSingleRecordCell.TypePropertyMetadata
						);
					}
				}

				/// <summary>
				/// Exposes a single runtime property named "Id", whose other two values are true
				/// and "Text".
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						yield return Triplet.Create("Id", true, "Text");
					}
				}

				/// <summary>
				/// The three child collections (metadata, child widgets and extended properties)
				/// are reused from the base widget and cell classes. None of them is specific to
				/// this cell.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
						yield return AbstractCell.ChildWidgetsCollectionMetadata;
						yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
					}
				}
				#endregion
			}
			
			#region Convert from/to Reference element mechanism

			/// <summary>
			/// Converts a ShowRecordCell into a ReferenceShowRecordCell. The class supplies only
			/// the source and target kinds, and the conversion work comes from its generic base.
			/// </summary>
			public sealed class FromShowRecordCellToReferenceShowRecordCellConversion : FromReferenceableElementToReferenceElementConversion<ShowRecordCell.FromShowRecordCellToReferenceShowRecordCellConversion>
			{
				public override AbstractObjectKind SourceKind => AbstractSingleRecordCellKind<ShowRecordCell.Kind>.Instance;

				public override AbstractObjectKind TargetKind => AbstractReferenceSingleRecordCellKind<ReferenceShowRecordCell.Kind>.Instance;
			}

			/// <summary>
			/// This is the reverse mapping, from reference cell back to cell. Unlike the forward
			/// direction, it derives from AutoRegistryKindConversion.
			/// </summary>
			public sealed class FromReferenceShowRecordCellToShowRecordCellConversion : AutoRegistryKindConversion<ShowRecordCell.FromReferenceShowRecordCellToShowRecordCellConversion>
			{
				public override AbstractObjectKind SourceKind => AbstractReferenceSingleRecordCellKind<ReferenceShowRecordCell.Kind>.Instance;

				public override AbstractObjectKind TargetKind => AbstractSingleRecordCellKind<ShowRecordCell.Kind>.Instance;
			}
			#endregion
			
			#region Scope Entry
			
			private class ShowRecordCellScopeEntry : AbstractSingleRecordCellScopeEntry
			{
				/// <summary>
				/// The cast holds for entries built through the constructor below, because that
				/// constructor only accepts a ShowRecordCell owner.
				/// </summary>
				private ShowRecordCell Owner => (ShowRecordCell) OwnerObject;

				public ShowRecordCellScopeEntry(ScopeEntry parent, AbstractObject context, ShowRecordCell owner) : base(parent, context, owner)
				{
				}
			}
			
			private class ShowRecordCellScopeCache : AbstractSingleRecordCellScopeCache
			{
                private ShowRecordCell Owner => (ShowRecordCell)this.owner;

				public ShowRecordCellScopeCache(ShowRecordCell owner) : base(owner)
				{
				}
	
				/// <summary>
				/// Adds no entries beyond those the single-record cell base supplies.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
			
			#endregion
		}
	}
}
