/*
 * Models an abstract table cell in a single-record widget whose one stored property is its cell
 * Type (Normal, Heading, Value, Handle and so on), and derives its width, column span and grid
 * behaviour from that type plus the owning table's CaptionWidth, ValueWidth, DisplayColumns and
 * effective-width settings. Type travels through binary undo serialization, XML attribute load and
 * save, merge and import refresh, and every change goes through SetType, so it is recorded for
 * undo and raises a property update. Width questions are answered by reading the parent table, and
 * InvalidateLayoutCacheProperties writes recomputed effective widths back into that table.
 */
namespace ServiceStudio.Model
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;

	using Serialization;
	using Newtonsoft.Json.Linq;
	using BridaNia.RuntimeCommon;

	using ServiceStudio.Common;
	using ServiceStudio.UserSettings;
	using ServiceStudio.Undo;
	using ServiceStudio.Merge;
	using ServiceStudio.Import;
	using ServiceStudio.Telemetry;

	using BridaNia.MetaModel;
	using BridaNia.MetaModel.Enumerations;
	using BridaNia.MetaModel.ModelFeatures;
	using BridaNia.Model.UI;
	using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.PluginAPI.Model;
	using ServiceStudio.PluginAPI.Commands;

	using System.Linq.Expressions;
	using BridaNia.Model.Implementation;
	using ServiceStudio.Model.PropertyDescriptors;

	public static partial class WebWidgets
	{
        /// <summary>
        /// Defines a cell of a reference of a single record.
        /// </summary>
        // SingleRecordCell
        /// <remarks>Generated class, code inside regions will be preserved.</remarks>
        public abstract partial class AbstractReferenceSingleRecordCell : AbstractReferenceCellWithColumnAndRowSpan, IWidgetSignature, IAbstractSingleRecordCell, ILegacyWidgetWithFormatting
		{
			/// <summary>
			/// The field getter and setter bypass the Type property, so the undo record made by
			/// CreateChangeField can restore _type without raising SetType's update logic again.
			/// </summary>
			private static readonly Func<AbstractReferenceSingleRecordCell, BridaNia.Model.Implementation.Enumerations.SingleRecordCellType> _typeGetter;
			private static readonly Action<AbstractReferenceSingleRecordCell, BridaNia.Model.Implementation.Enumerations.SingleRecordCellType> _typeSetter;
			public static readonly EnumPropertyDescriptor<AbstractReferenceSingleRecordCell, BridaNia.Model.Implementation.Enumerations.SingleRecordCellType> TypePropertyDescriptor;
			public static readonly PropertyMetadata TypePropertyMetadata;

			public BridaNia.Model.Implementation.Enumerations.SingleRecordCellType TypeDefaultValue => BridaNia.Model.Implementation.Enumerations.SingleRecordCellType.Normal;

			/// <summary>
			/// The single-record table this cell belongs to; each cell kind gives its own table type.
			/// </summary>
			public abstract override AbstractReferenceSingleRecordTable GetParentTable();

			#region Initialization

			static AbstractReferenceSingleRecordCell()
			{
		
				TypePropertyMetadata = new PropertyMetadata("Type", "", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				_typeGetter = obj => (((AbstractReferenceSingleRecordCell)obj)._type);
				_typeSetter = (obj, val) => ((AbstractReferenceSingleRecordCell)obj)._type = val;
				// The descriptor reads and writes through the Type property, so edits made via the
				// descriptor go through SetType, while its default value comes from
				// TypeDefaultValue (Normal).
				TypePropertyDescriptor = new EnumPropertyDescriptor<AbstractReferenceSingleRecordCell, BridaNia.Model.Implementation.Enumerations.SingleRecordCellType>(new PropertyDescriptorInfo(PropertyType.Enum, "Type", "Type", null, null, false, false, false, false, false, false, false, obj => ((AbstractReferenceSingleRecordCell)obj).TypeDefaultValue, null), o => TypePropertyMetadata, obj => obj.Type, (obj, val) => obj.Type = val);
			}

			/// <summary>
			/// This is executed when a new instance of this object is created (either due to
			/// a "new" call of via the deserialization.
			/// </summary>
			private void InitializeDefaultValues()
			{

				if (Type == BridaNia.Model.Implementation.Enumerations.SingleRecordCellType.Value)
					Type = TypeDefaultValue;

			}

			/// <summary>
			/// This constructor is just for subclasses that need the object not to be in any
			/// persistence index yet. Not to be used by UI programmers.
			/// </summary>
			protected AbstractReferenceSingleRecordCell(AbstractObject parent)
				:base(parent)
			{
				// Default values are applied under the object's write lock, released in finally
				// even if initialization throws.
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
			/// Don't use this constructor, unless it is for the Copy(ISSSerializable parent)
			/// and the same Constructor of the inherited class.
			/// Copy will use it to create a new object, without register it into persistence.
			/// </summary>
			protected AbstractReferenceSingleRecordCell(BridaNia.ObjectKeys.ObjectKey key):
				base(key)
			{}

			/// <summary>
			/// Don't use this constructor, unless it is for the Copy(ISSSerializable parent)
			/// and the same Constructor of the inherited class.
			/// Copy will use it to create a new object, without register it into persistence.
			/// </summary>
			protected internal AbstractReferenceSingleRecordCell(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key):
				base(parent, key)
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
			/// This constructor is used by the undo system to restore the deleted instances.
			/// Just don't use it.
			/// </summary>
			protected AbstractReferenceSingleRecordCell(IUndoDeserializer reader)
				:
					base(reader)
			{
				// Reads _type after the base constructor has consumed the base fields from the
				// undo stream, so the read order must match the order this class writes them in
				// Serialize.
				reader.Read(out _type);
			}

			#endregion

			#region Common Methods

			/// <summary>
			/// Base fields are written first and Type last, only when the writer reports the Type
			/// metadata should be serialized.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(TypePropertyMetadata))
					writer.Write((Enum)_type);
			}

			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				// Overwrites _type directly from the loaded attribute, so loading raises no undo
				// record or property update.
				_type = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.SingleRecordCellType>(TypePropertyMetadata);
			}

			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				// Type is emitted as an XML attribute only when the saver decides it should be
				// saved for this object.
				if (saver.ShouldSave(this, TypePropertyMetadata))
					saver.AddAttribute(TypePropertyMetadata, (Enum)_type);
			}

			#endregion

			#region Properties

				// SingleRecordCell properties

				#region Type

					private void SetType(BridaNia.Model.Implementation.Enumerations.SingleRecordCellType value, SetReason reason)
					{
						// An unchanged value returns early, so no undo entry is created and no
						// update event fires.
						if (_type != value)
						{
							EnterWriteLock();
							try
							{
								// Register the timestamp change
								Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
									// CreateChangeField must run before the assignment so it
									// captures the old value for undo.
									_type = value;

								OnPropertyUpdate(TypePropertyMetadata);
							}
							finally
							{
								ExitWriteLock();
							}
						}
					}
				#endregion
			#endregion

			#region HTML Properties

			/// <summary>
			/// Each Generated Object should have a Start and End Tag to Generate the HTML
			/// </summary>
			/// <remarks>Generated method, code inside regions will be preserved.</remarks>
			[DebuggerNonUserCode]
			public override string HtmlTag
			{
				// Cells render as HTML table data elements.
				[DebuggerNonUserCode]
				get { return "td"; }
			}

			#endregion

			#region Merge process conflicts resolution

			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				// Raises the update event only when the merge actually set Type.
				if (wasSet(TypePropertyMetadata))
					OnPropertyUpdate(TypePropertyMetadata);
			}

			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);

				// The merge's foreign object is assumed to be the same cell kind; the cast throws
				// otherwise.
				AbstractReferenceSingleRecordCell referenceSingleRecordCell = (AbstractReferenceSingleRecordCell)Match.ForeignObject;
				if (Match.SkipProperty(TypePropertyMetadata))
				{
					skippedProperties.Add(TypePropertyMetadata);
				}
				else
				{
					// Taking the foreign Type through SetType keeps the merged change undoable and
					// notifies listeners.
					SetType(referenceSingleRecordCell.Type, SetReason.Merge);
				}
			}

			#endregion

			#region Import
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				if (wasSet(TypePropertyMetadata))
				{
                    // A changed Type affects how this cell renders, so both its own preview and
                    // previews of objects referring to it are bumped.
                    this.IncreasePreviewGeneration(ContentObjectChangeType.Self);
					this.IncreaseReferersPreviewGeneration();
				}
			}
			#endregion

			#region IAbstractSingleRecordCell

			/// <summary>
			/// Returns null for multi-column cells, which include Handle cells since their span is
			/// 2. A Heading returns the table's CaptionWidth; for example, a Value cell in a table
			/// whose CaptionWidth is "30%" also returns "30%". Otherwise a Value cell in a
			/// one-column table with a Fixed effective value width, at index 1 in its parent
			/// sequence, returns ValueWidth; anything else returns null.
			/// </summary>
			private string GetCellEffectiveWidth()
			{
				if (ColumnSpanIntValue != 1)
					return null;

				if (Type == BridaNia.Model.Implementation.Enumerations.SingleRecordCellType.Heading)
					return GetParentTable().CaptionWidth;

				if (CaptionIsInPercentage())
					return GetParentTable().CaptionWidth;

				if (ParentHasValidValueWidth())
					return GetParentTable().ValueWidth;

				return null;
			}

			private bool CaptionIsInPercentage()
			{
				if (Type == BridaNia.Model.Implementation.Enumerations.SingleRecordCellType.Value)
				{
					string captionWidth = GetParentTable().CaptionWidth;
					// The null check keeps the unit test from running on an unset caption width.
					return captionWidth != null && AbstractGridLayoutHelper.IsMeasureInSpecifiedUnit(captionWidth, "%");
				}
				return false;
			}

			private bool ParentHasValidValueWidth()
			{
				if (Type == BridaNia.Model.Implementation.Enumerations.SingleRecordCellType.Value)
				{
					AbstractReferenceSingleRecordTable parentTable = GetParentTable();
					// All three conditions must hold; a two-column table, a non-Fixed effective
					// value width or any other sequence index yields false.
					return parentTable.DisplayColumns == BridaNia.Model.Implementation.Enumerations.DisplayColumns.One
						&& parentTable.EffectiveValueWidth == BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Fixed
						&& this.GetIndexInParentSequence() == 1;
				}
				return false;
			}

			#endregion
			#region IGridChildWidget

			string IGridChildWidget.MarginTop
			{
				// Cells inside a single-record table expose no margins, so any read or write of
				// these grid members throws.
				get { throw new InvalidOperationException(); }
				set { throw new InvalidOperationException(); }
			}

			string IGridChildWidget.MarginLeft
			{
				get { throw new InvalidOperationException(); }
				set { throw new InvalidOperationException(); }
			}

			/// <summary>
			/// Only single-column cells report an effective width: Headings take the table's
			/// effective caption width, and Value cells passing ParentHasValidValueWidth take its
			/// effective value width. Every other case is Undefined.
			/// </summary>
			BridaNia.Model.Implementation.Enumerations.EffectiveWidthType IGridChildWidget.EffectiveWidth
			{
				get
				{
					if (ColumnSpanIntValue == 1)
					{
						if (Type == BridaNia.Model.Implementation.Enumerations.SingleRecordCellType.Heading)
							return GetParentTable().EffectiveCaptionWidth;
						else if (ParentHasValidValueWidth())
							return GetParentTable().EffectiveValueWidth;
					}
					return BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Undefined;
				}
			}

			BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType IGridChildWidget.EffectiveMarginLeft
			{
				get { return BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Undefined; }
			}

			/// <summary>
			/// Recomputes the grid's effective width and stores it in the parent table's caption or
			/// value slot, matching the branch GetCellEffectiveWidth used. The table's setters
			/// record undo and notify only when the stored value actually changes.
			/// </summary>
			void IGridChildWidget.InvalidateLayoutCacheProperties()
			{
				if (Type == BridaNia.Model.Implementation.Enumerations.SingleRecordCellType.Heading || CaptionIsInPercentage())
				{
					AbstractReferenceSingleRecordTable singleRecordTable = GetParentTable();

					singleRecordTable.EffectiveCaptionWidth = GridLayout.ComputeEffectiveWidth();
				}
				else if (ParentHasValidValueWidth())
				{
					AbstractReferenceSingleRecordTable singleRecordTable = GetParentTable();

					singleRecordTable.EffectiveValueWidth = GridLayout.ComputeEffectiveWidth();
				}
			}
			#endregion
			#region Non-Generated Code

            /// <summary>
            /// Width is always derived from the parent table, so assigning it throws.
            /// </summary>
            public string Width
            {
                get { return GetCellEffectiveWidth(); }
                set { throw new InvalidOperationException(); }
            }

            public string WidthDefaultValue
            {
                get { return ""; }
            }

            /// <summary>
            /// Only Heading cells offer a width dimension to the grid designer; all other cell
            /// types offer none.
            /// </summary>
            public Dimension SupportedGridDimensions
            {
                get
                {
                    if (Type == BridaNia.Model.Implementation.Enumerations.SingleRecordCellType.Heading)
                        return Dimension.Width;
                    return Dimension.None;
                }
            }
            #endregion
            public override Int32 RowSpanIntValue
            {
                get
                {
                    // An unset RowSpan counts as a span of one row.
                    return RowSpan ?? 1;
                }
            }
            public override Int32 ColumnSpanIntValue
            {
                get
                {
                    // Handle cells span two columns, which makes GetCellEffectiveWidth return null
                    // and EffectiveWidth return Undefined for them.
                    if (Type == BridaNia.Model.Implementation.Enumerations.SingleRecordCellType.Handle)
                        return 2;
                    return 1;
                }
            }
            #region IWidget Interface
            public override string GetWidth()
            {
                return Width;
            }
            #endregion
        }
    }
}
