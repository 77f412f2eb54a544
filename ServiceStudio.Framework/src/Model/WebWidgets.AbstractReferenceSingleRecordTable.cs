namespace ServiceStudio.Model
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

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
	using static BridaNia.Model.Enumerations.CultureExtensions;

	public static partial class WebWidgets
	{
        /// <summary>
        /// Table rendered from a reference of a single record.
        /// </summary>
        // SingleRecordTable
        /// <remarks>Generated class, code inside regions will be preserved.</remarks>
        public abstract partial class AbstractReferenceSingleRecordTable : AbstractReferenceTable, IWidgetSignature, IAbstractSingleRecordTable
		{
			private IEnumerable<PropertyDescriptor> properties;

			#region Declaration

			void IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
			{ CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
			void IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
			{ CreateOrUpdateTranslationBehavior(id, behavior); }

			IEnumerable<global::BridaNia.Model.ITextResource> IWidgetSignature.TextResources
			{
				get { return TextResources?.Resources ?? Enumerable.Empty<global::BridaNia.Model.ITextResource>(); }
			}

			public override sealed AbstractReferenceTableKind AbstractReferenceTableKind
			{
				get { return this.AbstractReferenceSingleRecordTableKind; }
			}

			#endregion
			#region Initialization

			/// <summary>
			/// This constructor is just for subclasses that need the object not to be in any
			/// persistence index yet. Not to be used by UI programmers.
			/// </summary>
			protected AbstractReferenceSingleRecordTable(AbstractObject parent)
				:base((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
			{
				EnterWriteLock();
				try
				{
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
			protected internal AbstractReferenceSingleRecordTable(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key):
				base((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent, key)
			{
				EnterWriteLock();
				try
				{
				}
				finally
				{
					ExitWriteLock();
				}
			}

			#endregion

			#region Properties

				// SingleRecordTable properties

				#region DisplayColumns

					private void SetDisplayColumns(BridaNia.Model.Implementation.Enumerations.DisplayColumns value, SetReason reason)
					{
						if (_displayColumns != value)
						{
							EnterWriteLock();
							try
							{
								// Register the timestamp change
								Operations.CreateChangeField(this, _displayColumnsGetter, _displayColumnsSetter, DisplayColumnsPropertyDescriptor.PropertyCSharpType);
									// The old value was recorded just above, so undo can restore
									// it.
									_displayColumns = value;

								OnPropertyUpdate(DisplayColumnsPropertyMetadata);
							}
							finally
							{
								ExitWriteLock();
							}
						}
					}

					/// <summary>
					/// Indicates if the table has one or two columns.
					/// </summary>
					public BridaNia.Model.Implementation.Enumerations.DisplayColumns DisplayColumns
					{
						get { return _displayColumns; }
						set { SetDisplayColumns(value, SetReason.PropertyChanged); }
					}
				#endregion
				#region CaptionWidth

					private void SetCaptionWidth(String value, SetReason reason)
					{
						// The width is normalized before it is compared, so equivalent inputs
						// raise no change.
						value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

						if (_captionWidth != value)
						{
							EnterWriteLock();
							try
							{
								// Register the timestamp change
								Operations.CreateChangeField(this, _captionWidthGetter, _captionWidthSetter, CaptionWidthPropertyDescriptor.PropertyCSharpType);
									_captionWidth = value;

								OnPropertyUpdate(CaptionWidthPropertyMetadata);
							}
							finally
							{
								ExitWriteLock();
							}
						}
					}

					/// <summary>
					/// Determines the width of the captions column when there are two columns.
					/// </summary>
					public String CaptionWidth
					{
						// May be null; the cells treat a null caption width as not being a
						// percentage.
						get { return _captionWidth; }
						set { SetCaptionWidth(value, SetReason.PropertyChanged); }
					}
				#endregion
				#region EffectiveCaptionWidth

					private void SetEffectiveCaptionWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
					{
						// The cells write this value whenever they recompute layout, and this
						// check keeps an unchanged result from adding an undo entry.
						if (_effectiveCaptionWidth != value)
						{
							EnterWriteLock();
							try
							{
								// Register the timestamp change
								Operations.CreateChangeField(this, _effectiveCaptionWidthGetter, _effectiveCaptionWidthSetter, EffectiveCaptionWidthPropertyDescriptor.PropertyCSharpType);
									_effectiveCaptionWidth = value;

								OnPropertyUpdate(EffectiveCaptionWidthPropertyMetadata);
							}
							finally
							{
								ExitWriteLock();
							}
						}
					}

					/// <summary>
					/// The effective width  
					/// </summary>
					public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveCaptionWidth
					{
						get { return _effectiveCaptionWidth; }
						set { SetEffectiveCaptionWidth(value, SetReason.PropertyChanged); }
					}
				#endregion
				#region ValueWidth

					private void SetValueWidth(String value, SetReason reason)
					{
						// The width is normalized before it is compared, so equivalent inputs
						// raise no change.
						value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

						if (_valueWidth != value)
						{
							EnterWriteLock();
							try
							{
								// Register the timestamp change
								Operations.CreateChangeField(this, _valueWidthGetter, _valueWidthSetter, ValueWidthPropertyDescriptor.PropertyCSharpType);
									_valueWidth = value;

								OnPropertyUpdate(ValueWidthPropertyMetadata);
							}
							finally
							{
								ExitWriteLock();
							}
						}
					}

					/// <summary>
					/// Determines the width of the values column when there are 2 columns or in case of a
					/// one column table the constant width of it (if a value is specified).
					/// </summary>
					public String ValueWidth
					{
						// Cells use this only in a one-column table with a fixed effective value
						// width.
						get { return _valueWidth; }
						set { SetValueWidth(value, SetReason.PropertyChanged); }
					}
				#endregion
				#region EffectiveValueWidth

					private void SetEffectiveValueWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
					{
						// The cells write this value whenever they recompute layout, and this
						// check keeps an unchanged result from adding an undo entry.
						if (_effectiveValueWidth != value)
						{
							EnterWriteLock();
							try
							{
								// Register the timestamp change
								Operations.CreateChangeField(this, _effectiveValueWidthGetter, _effectiveValueWidthSetter, EffectiveValueWidthPropertyDescriptor.PropertyCSharpType);
									_effectiveValueWidth = value;

								OnPropertyUpdate(EffectiveValueWidthPropertyMetadata);
							}
							finally
							{
								ExitWriteLock();
							}
						}
					}

					/// <summary>
					/// The effective width  
					/// </summary>
					public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveValueWidth
					{
						get { return _effectiveValueWidth; }
						set { SetEffectiveValueWidth(value, SetReason.PropertyChanged); }
					}
				#endregion
			#endregion

			#region Property Descriptors

			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					// The descriptor list is built once and cached; its order sets the order of
					// the table's properties.
					if (properties == null)
						properties = CollectionsExtensions.Concat<PropertyDescriptor>(base.Properties, new PropertyDescriptor[] { DisplayColumnsPropertyDescriptor, CaptionWidthPropertyDescriptor, EffectiveCaptionWidthPropertyDescriptor, ValueWidthPropertyDescriptor, EffectiveValueWidthPropertyDescriptor }).ToArray();
					return properties;
				}
			}

			public override PropertyDescriptor GetPropertyByName(string name)
			{
				// Names are matched exactly, case included; unmatched names go to the base class.
				if (name == DisplayColumnsPropertyDescriptor.Name)
					return DisplayColumnsPropertyDescriptor;
				if (name == CaptionWidthPropertyDescriptor.Name)
					return CaptionWidthPropertyDescriptor;
				if (name == EffectiveCaptionWidthPropertyDescriptor.Name)
					return EffectiveCaptionWidthPropertyDescriptor;
				if (name == ValueWidthPropertyDescriptor.Name)
					return ValueWidthPropertyDescriptor;
				if (name == EffectiveValueWidthPropertyDescriptor.Name)
					return EffectiveValueWidthPropertyDescriptor;
				return base.GetPropertyByName(name);
			}

			#endregion
		}
    }
}
