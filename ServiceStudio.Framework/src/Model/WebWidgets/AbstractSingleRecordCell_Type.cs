/*
 * Adds a Type property to single-record cells, with the values Data, Caption and DataSpanning, and
 * derives the cell's width and layout behaviour from it. Writes to Type take the write lock,
 * record an undo field change and raise a property update. Binary and XML serialization, merge and
 * load read or write the backing field directly. DataSpanning cells are forced to span two
 * columns, lose their style and extended properties, and become read-only and hidden from the
 * user. Width comes from the parent table's caption or value width, depending on the cell type and
 * the table layout.
 */
using static global::ServiceStudio.Model.TutorialWidgets;
using System;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.MetaModel;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using C5;
using BridaNia.RuntimeCommon;
using System.Diagnostics;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using WidgetInterfaces = ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
public static partial class WebWidgets
{
	public abstract partial class AbstractSingleRecordCell : AbstractCellWithColumnAndRowSpan, WidgetInterfaces.IAbstractSingleRecordCell
	{
		/// <summary>
		/// Per-instance cache of the base properties plus Type, filled on first read of Properties.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// These three lists are static, so they are built once and shared by every instance,
		/// including those of subclasses.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;

		/// <summary>
		/// The single-record table this cell belongs to; each cell kind gives its own table type.
		/// </summary>
		public abstract override AbstractSingleRecordTable GetParentTable();
		/// <summary>
		/// The reason argument is not consulted here; merge and property edits take the same path.
		/// Equal values return early, so no undo entry or update event is produced.
		/// </summary>
		private void SetType(SingleRecordCellType value, SetReason reason)
		{
			if (_type != value)
			{
				EnterWriteLock();
				try
				{
					// Records the old value through the static getter and setter before the field
					// is overwritten, so undo can restore it without going back through SetType.
					Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
					_type = value;
					OnPropertyUpdate(TypePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		private SingleRecordCellType _type;

		/// <summary>
		/// These delegates touch the field directly. They are used for undo field changes, which
		/// must not trigger SetType again.
		/// </summary>
		private static readonly Func<AbstractSingleRecordCell, SingleRecordCellType> _typeGetter;
		private static readonly Action<AbstractSingleRecordCell, SingleRecordCellType> _typeSetter;

		public static readonly PropertyMetadata TypePropertyMetadata;
		public static readonly EnumPropertyDescriptor<AbstractSingleRecordCell, SingleRecordCellType> TypePropertyDescriptor;

		public SingleRecordCellType Type
		{
			get { return _type; }
			set { SetType(value, SetReason.PropertyChanged); }
		}

		/// <summary>
		/// DataSpanning cells skip the move check that applies to other cells.
		/// </summary>
		public override bool IgnoreCanMoveCheck => Type == SingleRecordCellType.DataSpanning;

		#region Properties

		public override global::System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
		{
			get
			{
				if (properties == null)
				{
					// The array is materialized once, so later reads return the same descriptors
					// in the same order: base properties, then Type.
					properties = base.Properties.Concat(TypePropertyDescriptor).ToArray();
				}

				return properties;
			}
		}

		public override PropertyDescriptor GetPropertyByName(string name)
		{
			// Type is matched here first; every other name goes to the base lookup.
			if (name == TypePropertyDescriptor.Name)
			{
				return TypePropertyDescriptor;
			}

			return base.GetPropertyByName(name);
		}

		#endregion Properties

		#region Default Values

		public SingleRecordCellType TypeDefaultValue { get { return SingleRecordCellType.Data; } }

		#endregion //Default Values

		static AbstractSingleRecordCell()
		{
			_typeGetter = obj => obj._type;
			_typeSetter = (obj, val) => obj._type = val;

			// Metadata for the "Type" attribute, used as the key for serialization, merge skips
			// and update events.
			TypePropertyMetadata = new PropertyMetadata("Type", "", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

			// Unlike _typeGetter and _typeSetter, these go through the public property, so
			// descriptor-driven edits get locking, undo and notification.
			Func<AbstractSingleRecordCell, SingleRecordCellType> typeGetter = obj => obj.Type;
			Action<AbstractSingleRecordCell, SingleRecordCellType> typeSetter = (obj, val) => obj.Type = val;

			TypePropertyDescriptor = new EnumPropertyDescriptor<AbstractSingleRecordCell, SingleRecordCellType>(
				new PropertyDescriptorInfo(PropertyType.SingleRecordCellType, "Type", "Type", null, null, false, false, false, false, false, false, false,
					obj => ((AbstractSingleRecordCell) obj).TypeDefaultValue, null),
				o => TypePropertyMetadata, typeGetter, typeSetter);
		}

		private void InitializeDefaultValues()
		{
			if (Type == SingleRecordCellType.Data)
			{
				Type = TypeDefaultValue;
			}
		}

		protected AbstractSingleRecordCell(AbstractObject parent, string name) : base(parent, name)
		{
			// Defaults are applied under the write lock while the cell is new. The key-only
			// constructor below applies none.
			EnterWriteLock();
			try
			{
				InitializeDefaultValues();
			}
			finally
			{
				ExitWriteLock();
			}
		}

		protected AbstractSingleRecordCell(ObjectKey key) : base(key) { }

		/// <summary>
		/// Similar to the constructor without the key
		/// </summary>
		internal protected AbstractSingleRecordCell(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name)
		{
			EnterWriteLock();
			try
			{
				InitializeDefaultValues();
			}
			finally
			{
				ExitWriteLock();
			}
		}

		/// <summary>
		/// Undo deserialization writes the field straight from the reader, with no undo record and
		/// no update event.
		/// </summary>
		protected AbstractSingleRecordCell(IUndoDeserializer reader) : base(reader)
		{
			reader.Read(out _type);
		}

		#region Serialization

		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);
			if (writer.ShouldSerialize(TypePropertyMetadata))
			{
				// Type is written only when the writer asks for it. Boxing to Enum selects the
				// enum overload of Write.
				writer.Write((Enum)_type);
			}
		}

		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);

			// Loading sets the field directly, bypassing SetType, so it produces no undo entry and
			// no update event.
			_type = loader.GetEnum<SingleRecordCellType>(TypePropertyMetadata);
		}

		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);

			if (saver.ShouldSave(this, TypePropertyMetadata))
			{
				saver.AddAttribute(TypePropertyMetadata, _type);
			}
		}

		#endregion //Serialization

		[DebuggerNonUserCode]
		public override string HtmlTag
		{
			// Single-record cells render as HTML table data cells.
			[DebuggerNonUserCode]
			get { return "td"; }
		}

		#region Merge

		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);

			// Merged values were written by SetType with the Merge reason. Events for Type are
			// raised here only if the merge actually set it.
			if (wasSet(TypePropertyMetadata))
			{
				OnPropertyUpdate(TypePropertyMetadata);
			}
		}

		internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);

			// The matched object from the other side of the merge. It must be a single-record cell
			// for this cast to succeed.
			AbstractSingleRecordCell source = (AbstractSingleRecordCell) Match.ForeignObject;
			if (Match.SkipProperty(TypePropertyMetadata))
			{
				// Skipped properties are collected for the caller instead of being merged.
				skippedProperties.Add(TypePropertyMetadata);
			}
			else
			{
				SetType(source.Type, SetReason.Merge);
			}
		}

		#endregion //Merge

		#region IImportTarget

		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
			Func<string, IImportAdditionalData> additionalDataGetter)
		{
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);

			if (wasSet(TypePropertyMetadata))
			{
				// A changed Type alters how this cell renders, so both this cell's preview and the
				// previews of objects referring to it are marked stale.
				IncreasePreviewGeneration(ContentObjectChangeType.Self);
				IncreaseReferersPreviewGeneration();
			}
		}

		#endregion // IImportTarget

		#region Verify

		/// <summary>
		/// Gets an ordered list of all the specific property descriptors of the object.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection
		{
			get
			{
				// Built without a lock, unlike PropertyCollection below.
				if (specificProperties == null)
				{
					specificProperties = new List<IPropertyDescriptor>{TypePropertyDescriptor};
				}

				return specificProperties;
			}
		}

		/// <summary>
		/// Gets an ordered list of all the property descriptors of the object.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection
		{
			get
			{
				// Locking on the type object guards the lazy build of both shared lists against
				// concurrent first calls.
				lock (typeof (AbstractSingleRecordCell))
				{
					if (inheritedProperties == null)
					{
						inheritedProperties = new List<IPropertyDescriptor>
						{
							AbstractCell.NamePropertyDescriptor,
							AbstractCell.HeightPropertyDescriptor,
							AbstractCell.VerticalAlignmentPropertyDescriptor,
							AbstractCell.StylePropertyDescriptor,
							AbstractCellWithColumnSpan.ColumnSpanPropertyDescriptor,
							AbstractCellWithColumnAndRowSpan.RowSpanPropertyDescriptor
						};
					}

					// Order is the inherited cell descriptors followed by Type, then adjusted by
					// CustomizePropertiesOrder. The result is cached for every later call.
					if (propertyCollection == null)
					{
						propertyCollection = new List<IPropertyDescriptor>();
						propertyCollection.AddRange(inheritedProperties);
						propertyCollection.AddRange(SpecificPropertyCollection);

						CustomizePropertiesOrder(propertyCollection);
					}

					return propertyCollection;
				}
			}
		}

		#endregion //Verify

		#region Width

		public string Width
		{
			get { return GetCellEffectiveWidth(); }
			set
			{
				// Only caption cells accept a width, and they store it on the parent table as its
				// shared caption width. Writes to data or spanning cells are ignored.
				if (Type == SingleRecordCellType.Caption)
				{
					((AbstractSingleRecordTable) GetParentTable()).CaptionWidth = value;
				}
			}
		}

		/// <summary>
		/// Example: a cell spanning 2 columns yields null. A caption cell yields the table's
		/// CaptionWidth. A data cell whose table caption width is "30%" also yields that caption
		/// width. A data cell at index 1 in a two-column table with pixel value width yields
		/// ValueWidth. Anything else yields null.
		/// </summary>
		private string GetCellEffectiveWidth()
		{
			if (ColumnSpanIntValue != 1)
			{
				return null;
			}

			if (Type == SingleRecordCellType.Caption)
			{
				return ((AbstractSingleRecordTable) GetParentTable()).CaptionWidth;
			}

			if (CaptionIsInPercentage())
			{
				return ((AbstractSingleRecordTable) GetParentTable()).CaptionWidth;
			}
			else if (ParentHasValidValueWidth())
			{
				return ((AbstractSingleRecordTable) GetParentTable()).ValueWidth;
			}

			return null;
		}

		private bool CaptionIsInPercentage()
		{
			if (Type == SingleRecordCellType.Data)
			{
				var captionWidth = ((AbstractSingleRecordTable) GetParentTable()).CaptionWidth;

				// A null caption width is never treated as a percentage.
				return captionWidth != null && AbstractGridLayoutHelper.IsMeasureInSpecifiedUnit(captionWidth, "%");
			}
			return false;
		}

		private bool ParentHasValidValueWidth()
		{
			if (Type == SingleRecordCellType.Data)
			{
				var parentTable = (AbstractSingleRecordTable) GetParentTable();
				var displayColumns = parentTable.DisplayColumns;
				var captionWidth = parentTable.CaptionWidth;
				var valueEffectiveWidth = parentTable.EffectiveValueWidth;
				// All three must hold: the table shows two columns, its value width resolves to
				// pixels, and this cell is at index 1 in its parent sequence.
				return displayColumns == global::BridaNia.Model.Implementation.Enumerations.DisplayColumns.Two && valueEffectiveWidth == global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Pixels && this.GetIndexInParentSequence() == 1;
			}

			return false;
		}

		public string WidthDefaultValue
		{
			get { return ""; }
		}

		#endregion //Width

		#region IGridChildWidget

		public ServiceStudio.Model.Interfaces.Dimension SupportedGridDimensions
		{
			get { return ServiceStudio.Model.Interfaces.Dimension.Width; }
		}

		#endregion

		internal override void OnAfterLoad()
		{
			// After load, a DataSpanning cell's column span is checked against 2.
			if (Type == SingleRecordCellType.DataSpanning)
			{
				ColumnSpan.MustBeEqualTo(2);
			}
		}

		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
			Func<string, IImportAdditionalData> additionalDataGetter)
		{
			base.RefreshState(reason, wasSet, additionalDataGetter);

			if (wasSet(TypePropertyMetadata))
			{
				if (Type == SingleRecordCellType.DataSpanning)
				{
					// Switching to DataSpanning forces a two-column span and clears the style.
					ColumnSpan = 2;
					Style = null;

					// Extended properties are removed from the end until none remain.
					while (!Collections.IsEmpty(ExtendedProperties))
					{
						ExtendedProperties.RemoveLast();
					}
				}
			}
		}

		public override bool IsReadOnly
		{
			// DataSpanning cells are read-only even when the base class allows editing.
			get { return base.IsReadOnly || Type == SingleRecordCellType.DataSpanning; }
		}

		public override bool IsUserVisible
		{
			get { return Type != SingleRecordCellType.DataSpanning; }
		}

		#region IGridChildWidget

		string Interfaces.IGridChildWidget.MarginLeft
		{
			get
			{
				// Cells support only width in the grid (see SupportedGridDimensions), so any
				// margin access throws.
				throw new InvalidOperationException();
			}
			set
			{
				throw new InvalidOperationException();
			}
		}

		string Interfaces.IGridChildWidget.MarginTop
		{
			get
			{
				throw new InvalidOperationException();
			}
			set
			{
				throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// This follows GetCellEffectiveWidth but has no percentage-caption branch. A data cell
		/// whose caption width is in percent therefore reports NotDefined here.
		/// </summary>
		global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType Interfaces.IGridChildWidget.EffectiveWidth
		{
			get
			{
				if (ColumnSpanIntValue == 1)
				{
					if (Type == SingleRecordCellType.Caption)
					{
						return ((AbstractSingleRecordTable) GetParentTable()).EffectiveCaptionWidth;
					}

					if (ParentHasValidValueWidth())
					{
						return ((AbstractSingleRecordTable) GetParentTable()).EffectiveValueWidth;
					}
				}

				return global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.NotDefined;
			}
		}

		global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType Interfaces.IGridChildWidget.EffectiveMarginLeft => global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.NotDefined;

		void Interfaces.IGridChildWidget.InvalidateLayoutCacheProperties()
		{
			// The recomputed width is cached on the parent table, shared by every cell of the same
			// role. Caption cells and data cells under a percentage caption update the caption
			// width; value cells update the value width.
			if (Type == SingleRecordCellType.Caption || CaptionIsInPercentage())
			{
				GetParentTable().EffectiveCaptionWidth = GridLayout.ComputeEffectiveWidth();
			}
			else if (ParentHasValidValueWidth())
			{
				GetParentTable().EffectiveValueWidth = GridLayout.ComputeEffectiveWidth();
			}
		}

		#endregion

		public override string GetWidth()
		{
			// Returns the effective width, which may be null, not a value stored on the cell.
			return Width;
		}
	}
}
}
