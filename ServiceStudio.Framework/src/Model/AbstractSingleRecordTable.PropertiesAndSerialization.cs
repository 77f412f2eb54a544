/*
 * Holds the six per-instance properties of a single-record table widget: its name, its
 * display-column choice, two width strings, and the matching effective width types. It connects
 * them to the model's metadata machinery. The static constructor builds field accessors,
 * PropertyMetadata keys and property descriptors once for the type. Those metadata objects then
 * act as the keys for binary serialization, XML save and load, merge and refresh. Every
 * persistence and merge path visits the six properties in the same fixed order, after first
 * delegating to the base class. Constructors that take a parent set the name and fill enum
 * defaults under the write lock. The key-only and undo constructors leave the fields as given.
 */
#pragma warning disable 1591

using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI.Web;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.MetaModel.Enumerations;
using GoldParser;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model 
{
	public static partial class WebWidgets
	{
		public abstract partial class AbstractSingleRecordTable : AbstractTable, IAbstractSingleRecordTable, IObjectWithWritableName
		{
			/// <summary>
			/// These static delegates read and write the backing fields directly. The later
			/// accessors built in the static constructor go through the public properties and
			/// SetName instead, so they pick up any logic in those members.
			/// </summary>
			private static readonly Func<AbstractSingleRecordTable, string> _nameGetter;
			private static readonly Func<AbstractSingleRecordTable, DisplayColumns> _displayColumnsGetter;
			private static readonly Func<AbstractSingleRecordTable, string> _captionWidthGetter;
			private static readonly Func<AbstractSingleRecordTable, EffectiveWidthType> _effectiveCaptionWidthGetter;
			private static readonly Func<AbstractSingleRecordTable, string> _valueWidthGetter;
			private static readonly Func<AbstractSingleRecordTable, EffectiveWidthType> _effectiveValueWidthGetter;
			private static readonly Action<AbstractSingleRecordTable, string> _nameSetter;
			private static readonly Action<AbstractSingleRecordTable, DisplayColumns> _displayColumnsSetter;
			private static readonly Action<AbstractSingleRecordTable, string> _captionWidthSetter;
			private static readonly Action<AbstractSingleRecordTable, EffectiveWidthType> _effectiveCaptionWidthSetter;
			private static readonly Action<AbstractSingleRecordTable, string> _valueWidthSetter;
			private static readonly Action<AbstractSingleRecordTable, EffectiveWidthType> _effectiveValueWidthSetter;
			/// <summary>
			/// The amount of horizontal space maintained between the left and right edges of the content. In the 
			/// case of indented label/value layout, the width of the captions column
			/// </summary>
			private string _captionWidth;

			/// <summary>
			/// Effective caption width
			/// </summary>
			private EffectiveWidthType _effectiveCaptionWidth;

			/// <summary>
			/// The amount of horizontal space maintained between the left and right edges of the content. In the 
			/// case of indented label/value layout, the width of the captions column
			/// </summary>
			private string _valueWidth;

			/// <summary>
			/// Effective value width
			/// </summary>
			private EffectiveWidthType _effectiveValueWidth;

			/// <summary>
			/// Display number of columns on a form
			/// </summary>
			private DisplayColumns _displayColumns;
			/// <summary>
			/// Each metadata instance is the identity of one property. Serialize,
			/// SavePropertyAttributes, LoadPropertyAttributes, merge and refresh all key their
			/// per-property decisions on these objects.
			/// </summary>
			public static readonly PropertyMetadata NamePropertyMetadata;
			public static readonly PropertyMetadata DisplayColumnsPropertyMetadata;
			public static readonly PropertyMetadata CaptionWidthPropertyMetadata;
			public static readonly PropertyMetadata EffectiveCaptionWidthPropertyMetadata;
			public static readonly PropertyMetadata ValueWidthPropertyMetadata;
			public static readonly PropertyMetadata EffectiveValueWidthPropertyMetadata;
			/// <summary>
			/// Descriptors pair a PropertyDescriptorInfo with the matching metadata and the
			/// property-level getter and setter. SpecificPropertyCollection exposes them in a fixed
			/// order.
			/// </summary>
			public static readonly NamePropertyDescriptor<AbstractSingleRecordTable> NamePropertyDescriptor;
			public static readonly EnumPropertyDescriptor<AbstractSingleRecordTable, DisplayColumns> DisplayColumnsPropertyDescriptor;
			public static readonly WidthPropertyDescriptor<AbstractSingleRecordTable> CaptionWidthPropertyDescriptor;
			public static readonly EnumPropertyDescriptor<AbstractSingleRecordTable, EffectiveWidthType> EffectiveCaptionWidthPropertyDescriptor;
			public static readonly WidthPropertyDescriptor<AbstractSingleRecordTable> ValueWidthPropertyDescriptor;
			public static readonly EnumPropertyDescriptor<AbstractSingleRecordTable, EffectiveWidthType> EffectiveValueWidthPropertyDescriptor;
			/// <summary>
			/// This is a lazily built cache shared by every instance of the type. It stays null
			/// until SpecificPropertyCollection is first read.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// The order of steps matters only for the metadata fields. Each descriptor's metadata
			/// lambda reads its static field when invoked, so that field must be assigned before
			/// any descriptor is used.
			/// </summary>
			static AbstractSingleRecordTable()
			{
				_nameGetter = (obj => obj._name);
				_nameSetter = ((obj, val) => obj._name = val);
				_displayColumnsGetter = (obj => obj._displayColumns);
				_displayColumnsSetter = ((obj, val) => obj._displayColumns = val);
				_captionWidthGetter = (obj => obj._captionWidth);
				_captionWidthSetter = ((obj, val) => obj._captionWidth = val);
				_effectiveCaptionWidthGetter = (obj => obj._effectiveCaptionWidth);
				_effectiveCaptionWidthSetter = ((obj, val) => obj._effectiveCaptionWidth = val);
				_valueWidthGetter = (obj => obj._valueWidth);
				_valueWidthSetter = ((obj, val) => obj._valueWidth = val);
				_effectiveValueWidthGetter = (obj => obj._effectiveValueWidth);
				_effectiveValueWidthSetter = ((obj, val) => obj._effectiveValueWidth = val);
				// Arguments are positional; the boolean flags are interpreted by PropertyMetadata.
				// The effective-width entries pass null as the second argument, where the other
				// four repeat the property name.
				NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
				DisplayColumnsPropertyMetadata = new PropertyMetadata("DisplayColumns", "DisplayColumns", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				CaptionWidthPropertyMetadata = new PropertyMetadata("CaptionWidth", "CaptionWidth", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				EffectiveCaptionWidthPropertyMetadata = new PropertyMetadata("EffectiveCaptionWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
				ValueWidthPropertyMetadata = new PropertyMetadata("ValueWidth", "ValueWidth", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
				EffectiveValueWidthPropertyMetadata = new PropertyMetadata("EffectiveValueWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

				// These accessors go through the public members rather than the fields. Name is
				// written through SetName, unlike the other five, which use property setters.
				Func<AbstractSingleRecordTable, string> NamePropertyGetter = (obj => obj.Name);
				Action<AbstractSingleRecordTable, string> NamePropertySetter = ((obj, val) => obj.SetName(val));
				Func<AbstractSingleRecordTable, DisplayColumns> DisplayColumnsPropertyGetter = (obj => obj.DisplayColumns);
				Action<AbstractSingleRecordTable, DisplayColumns> DisplayColumnsPropertySetter = ((obj, val) => obj.DisplayColumns = val);
				Func<AbstractSingleRecordTable, string> CaptionWidthPropertyGetter = (obj => obj.CaptionWidth);
				Action<AbstractSingleRecordTable, string> CaptionWidthPropertySetter = ((obj, val) => obj.CaptionWidth = val);
				Func<AbstractSingleRecordTable, EffectiveWidthType> EffectiveCaptionWidthPropertyGetter = (obj => obj.EffectiveCaptionWidth);
				Action<AbstractSingleRecordTable, EffectiveWidthType> EffectiveCaptionWidthPropertySetter = ((obj, val) => obj.EffectiveCaptionWidth = val);
				Func<AbstractSingleRecordTable, string> ValueWidthPropertyGetter = (obj => obj.ValueWidth);
				Action<AbstractSingleRecordTable, string> ValueWidthPropertySetter = ((obj, val) => obj.ValueWidth = val);
				Func<AbstractSingleRecordTable, EffectiveWidthType> EffectiveValueWidthPropertyGetter = (obj => obj.EffectiveValueWidth);
				Action<AbstractSingleRecordTable, EffectiveWidthType> EffectiveValueWidthPropertySetter = ((obj, val) => obj.EffectiveValueWidth = val);

				// The default-value lambdas differ by property. Name and both width strings report
				// null. DisplayColumns and both effective width types cast the object and return
				// its instance default. The two width descriptors share one PropertyType, and the
				// two effective-width descriptors share another.
				NamePropertyDescriptor = new NamePropertyDescriptor<AbstractSingleRecordTable>(new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null), (o => NamePropertyMetadata), NamePropertyGetter, NamePropertySetter);
				DisplayColumnsPropertyDescriptor = new EnumPropertyDescriptor<AbstractSingleRecordTable, DisplayColumns>(new PropertyDescriptorInfo(PropertyType.DisplayColumns, "DisplayColumns", "Display Columns", null, null, false, false, false, true, true, false, false, (obj => ((AbstractSingleRecordTable)obj).DisplayColumnsDefaultValue), null), (o => DisplayColumnsPropertyMetadata), DisplayColumnsPropertyGetter, DisplayColumnsPropertySetter);
				CaptionWidthPropertyDescriptor = new WidthPropertyDescriptor<AbstractSingleRecordTable>(new PropertyDescriptorInfo(PropertyType.CustomPropertyType_67BA29AE_950C_4EC7_8357_1FBF15775F26, "CaptionWidth", "Label Width", null, null, false, false, false, true, true, true, false, obj => null, null), (o => CaptionWidthPropertyMetadata), CaptionWidthPropertyGetter, CaptionWidthPropertySetter);
				EffectiveCaptionWidthPropertyDescriptor = new EnumPropertyDescriptor<AbstractSingleRecordTable, EffectiveWidthType>(new PropertyDescriptorInfo(PropertyType.CustomPropertyType_944D2DFB_F8D6_43F8_B58E_6BD2889F745F, "EffectiveCaptionWidth", "EffectiveCaptionWidth", null, null, false, false, false, false, false, false, false, (obj => ((AbstractSingleRecordTable)obj).EffectiveCaptionWidthDefaultValue), null), (o => EffectiveCaptionWidthPropertyMetadata), EffectiveCaptionWidthPropertyGetter, EffectiveCaptionWidthPropertySetter);
				ValueWidthPropertyDescriptor = new WidthPropertyDescriptor<AbstractSingleRecordTable>(new PropertyDescriptorInfo(PropertyType.CustomPropertyType_67BA29AE_950C_4EC7_8357_1FBF15775F26, "ValueWidth", "Vaue Width", null, null, false, false, false, false, false, true, false, obj => null, null), (o => ValueWidthPropertyMetadata), ValueWidthPropertyGetter, ValueWidthPropertySetter);
				EffectiveValueWidthPropertyDescriptor = new EnumPropertyDescriptor<AbstractSingleRecordTable, EffectiveWidthType>(new PropertyDescriptorInfo(PropertyType.CustomPropertyType_944D2DFB_F8D6_43F8_B58E_6BD2889F745F, "EffectiveValueWidth", "EffectiveValueWidth", null, null, false, false, false, false, false, false, false, (obj => ((AbstractSingleRecordTable)obj).EffectiveValueWidthDefaultValue), null), (o => EffectiveValueWidthPropertyMetadata), EffectiveValueWidthPropertyGetter, EffectiveValueWidthPropertySetter);
			}

			/// <summary>
			/// A value of 0 is treated as unset. For example, a freshly constructed table has
			/// _displayColumns equal to default(DisplayColumns), which is 0, so it receives
			/// DisplayColumnsDefaultValue. An enum value whose numeric form is 0 would be replaced
			/// in the same way. Assignments go through the property setters, not the fields.
			/// </summary>
			private void InitializeDefaultValues()
			{
				if (DisplayColumns == 0)
				{
					DisplayColumns = DisplayColumnsDefaultValue;
				}
				if (EffectiveCaptionWidth == 0)
				{
					EffectiveCaptionWidth = EffectiveCaptionWidthDefaultValue;
				}
				if (EffectiveValueWidth == 0)
				{
					EffectiveValueWidth = EffectiveValueWidthDefaultValue;
				}
			}

			/// <summary>
			/// Each typed-parent overload casts its parent to IParent&lt;AbstractTopLevelWidget&gt;
			/// and forwards to the constructor that does the real initialization. They differ only
			/// in the static type they accept.
			/// </summary>
			protected AbstractSingleRecordTable(Nodes.AbstractWebContentNode parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
			{
			}

			protected AbstractSingleRecordTable(CustomPlaceholderWidget parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
			{
			}

			protected AbstractSingleRecordTable(AbstractCell parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
			{
			}

			protected AbstractSingleRecordTable(AbstractContainer parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
			{
			}

			protected AbstractSingleRecordTable(IfBranch parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
			{
			}

			protected AbstractSingleRecordTable(ListRecords parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
			{
			}

			protected AbstractSingleRecordTable(Link parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
			{
			}

			protected AbstractSingleRecordTable(EmailLink parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
			{
			}

			protected AbstractSingleRecordTable(Placeholder parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
			{
			}

			protected AbstractSingleRecordTable(PlaceholderArgument parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
			{
			}

			/// <summary>
			/// The name and defaults are written while holding the write lock. The finally block
			/// releases the lock even if SetName or a setter throws.
			/// </summary>
			protected AbstractSingleRecordTable(IParent<AbstractTopLevelWidget> parent, string name) : base(parent)
			{
				// Acquired after base(parent) has finished, so the base class is fully built
				// before these properties are set.
				this.EnterWriteLock();
				try
				{
					SetName(name);
					this.InitializeDefaultValues();
				}
				finally
				{
					this.ExitWriteLock();
				}
			}

			/// <summary>
			/// Creates the object from its key alone. The name is not set and
			/// InitializeDefaultValues is not run, so the enum fields stay at 0 until something
			/// else assigns them.
			/// </summary>
			protected AbstractSingleRecordTable(ObjectKey key) : base(key)
			{
			}

			/// <summary>
			/// Same sequence as the parent-only constructor, but the object keeps the supplied key.
			/// </summary>
			protected internal AbstractSingleRecordTable(IParent<AbstractTopLevelWidget> parent, ObjectKey key, string name) : base(parent, key)
			{
				this.EnterWriteLock();
				try
				{
					SetName(name);
					this.InitializeDefaultValues();
				}
				finally
				{
					this.ExitWriteLock();
				}
			}
			
			/// <summary>
			/// Reads the six fields straight from the undo stream in the same order Serialize
			/// writes them, after the base class has consumed its part. No defaults are applied and
			/// no setters run.
			/// </summary>
			protected AbstractSingleRecordTable(IUndoDeserializer reader) : base(reader)
			{
				reader.Read(out _name);
				reader.Read<DisplayColumns>(out _displayColumns);
				reader.Read(out _captionWidth);
				reader.Read<EffectiveWidthType>(out _effectiveCaptionWidth);
				reader.Read(out _valueWidth);
				reader.Read<EffectiveWidthType>(out _effectiveValueWidth);
			}

			/// <summary>
			/// Base data is written first, matching the undo constructor, which reads base data
			/// first. Each field is then written only when the writer accepts that field's
			/// metadata.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(NamePropertyMetadata))
				{
					writer.Write(_name);
				}
				if (writer.ShouldSerialize(DisplayColumnsPropertyMetadata))
				{
					writer.Write(_displayColumns);
				}
				if (writer.ShouldSerialize(CaptionWidthPropertyMetadata))
				{
					writer.Write(_captionWidth);
				}
				if (writer.ShouldSerialize(EffectiveCaptionWidthPropertyMetadata))
				{
					writer.Write(_effectiveCaptionWidth);
				}
				if (writer.ShouldSerialize(ValueWidthPropertyMetadata))
				{
					writer.Write(_valueWidth);
				}
				if (writer.ShouldSerialize(EffectiveValueWidthPropertyMetadata))
				{
					writer.Write(_effectiveValueWidth);
				}
			}

			/// <summary>
			/// Assigns the backing fields directly from the loader, bypassing setters and
			/// InitializeDefaultValues. Loaded values therefore raise no property-update
			/// notifications here.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				 _name = loader.GetString(NamePropertyMetadata);
				 _displayColumns = loader.GetEnum<DisplayColumns>(DisplayColumnsPropertyMetadata);
				 _captionWidth = loader.GetString(CaptionWidthPropertyMetadata);
				 _effectiveCaptionWidth = loader.GetEnum<EffectiveWidthType>(EffectiveCaptionWidthPropertyMetadata);
				 _valueWidth = loader.GetString(ValueWidthPropertyMetadata);
				 _effectiveValueWidth = loader.GetEnum<EffectiveWidthType>(EffectiveValueWidthPropertyMetadata);
			}
			
			/// <summary>
			/// Attributes are added only for properties the saver accepts for this object. The
			/// metadata object serves as the attribute key, the same key LoadPropertyAttributes
			/// uses to read values back.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, NamePropertyMetadata))
				{
					saver.AddAttribute(NamePropertyMetadata, _name);
				}
				if (saver.ShouldSave(this, DisplayColumnsPropertyMetadata))
				{
					saver.AddAttribute(DisplayColumnsPropertyMetadata, _displayColumns);
				}
				if (saver.ShouldSave(this, CaptionWidthPropertyMetadata))
				{
					saver.AddAttribute(CaptionWidthPropertyMetadata, _captionWidth);
				}
				if (saver.ShouldSave(this, EffectiveCaptionWidthPropertyMetadata))
				{
					saver.AddAttribute(EffectiveCaptionWidthPropertyMetadata, _effectiveCaptionWidth);
				}
				if (saver.ShouldSave(this, ValueWidthPropertyMetadata))
				{
					saver.AddAttribute(ValueWidthPropertyMetadata, _valueWidth);
				}
				if (saver.ShouldSave(this, EffectiveValueWidthPropertyMetadata))
				{
					saver.AddAttribute(EffectiveValueWidthPropertyMetadata, _effectiveValueWidth);
				}
			}

			/// <summary>
			/// Raises OnPropertyUpdate once for each of the six properties the merge reports as
			/// set. The wasSet callback decides which ones fire.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(NamePropertyMetadata))
				{
					OnPropertyUpdate(NamePropertyMetadata);
				}
				if (wasSet(DisplayColumnsPropertyMetadata))
				{
					OnPropertyUpdate(DisplayColumnsPropertyMetadata);
				}
				if (wasSet(CaptionWidthPropertyMetadata))
				{
					OnPropertyUpdate(CaptionWidthPropertyMetadata);
				}
				if (wasSet(EffectiveCaptionWidthPropertyMetadata))
				{
					OnPropertyUpdate(EffectiveCaptionWidthPropertyMetadata);
				}
				if (wasSet(ValueWidthPropertyMetadata))
				{
					OnPropertyUpdate(ValueWidthPropertyMetadata);
				}
				if (wasSet(EffectiveValueWidthPropertyMetadata))
				{
					OnPropertyUpdate(EffectiveValueWidthPropertyMetadata);
				}
			}

			/// <summary>
			/// Copies values from the matched foreign object through the typed setters with
			/// SetReason.Merge. Any property the match says to skip is added to skippedProperties
			/// so the caller knows it was left untouched.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				// The cast assumes the merge match pairs this table with another
				// AbstractSingleRecordTable. A foreign object of any other type would make this
				// cast throw.
				AbstractSingleRecordTable typedMatch = (AbstractSingleRecordTable) Match.ForeignObject;
				if (Match.SkipProperty(NamePropertyMetadata))
				{
					skippedProperties.Add(NamePropertyMetadata);
				}
				else
				{
					SetName(typedMatch.Name, SetReason.Merge);
				}
				if (Match.SkipProperty(DisplayColumnsPropertyMetadata))
				{
					skippedProperties.Add(DisplayColumnsPropertyMetadata);
				}
				else
				{
					SetDisplayColumns(typedMatch.DisplayColumns, SetReason.Merge);
				}
				if (Match.SkipProperty(CaptionWidthPropertyMetadata))
				{
					skippedProperties.Add(CaptionWidthPropertyMetadata);
				}
				else
				{
					SetCaptionWidth(typedMatch.CaptionWidth, SetReason.Merge);
				}
				if (Match.SkipProperty(EffectiveCaptionWidthPropertyMetadata))
				{
					skippedProperties.Add(EffectiveCaptionWidthPropertyMetadata);
				}
				else
				{
					SetEffectiveCaptionWidth(typedMatch.EffectiveCaptionWidth, SetReason.Merge);
				}
				if (Match.SkipProperty(ValueWidthPropertyMetadata))
				{
					skippedProperties.Add(ValueWidthPropertyMetadata);
				}
				else
				{
					SetValueWidth(typedMatch.ValueWidth, SetReason.Merge);
				}
				if (Match.SkipProperty(EffectiveValueWidthPropertyMetadata))
				{
					skippedProperties.Add(EffectiveValueWidthPropertyMetadata);
				}
				else
				{
					SetEffectiveValueWidth(typedMatch.EffectiveValueWidth, SetReason.Merge);
				}
			}

			/// <summary>
			/// Only layout-related properties force a preview refresh; a change to Name alone does
			/// not. If any of the five layout properties was set, both this object's preview
			/// generation and those of its referers are advanced.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				if (wasSet(DisplayColumnsPropertyMetadata) || wasSet(CaptionWidthPropertyMetadata) || wasSet(EffectiveCaptionWidthPropertyMetadata) || wasSet(ValueWidthPropertyMetadata) || wasSet(EffectiveValueWidthPropertyMetadata))
				{
					// Self marks the change as belonging to this object itself. The next call then
					// propagates the refresh to objects that refer to it.
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}
			}

			/// <summary>
			/// Reports a name as required for this widget, so tools built on
			/// IObjectWithWritableName treat it as mandatory.
			/// </summary>
			bool IObjectWithWritableName.NameIsOptional => false;
			/// <summary>
			/// Exposes the static descriptor through the interface. Callers holding only
			/// IObjectWithWritableName can then edit the name through the same descriptor used in
			/// SpecificPropertyCollection.
			/// </summary>
			PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

			/// <summary>
			/// Builds the list on first access and returns the same list on every later access for
			/// any instance. The list order is Name, DisplayColumns, CaptionWidth,
			/// EffectiveCaptionWidth, ValueWidth, EffectiveValueWidth.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
				    if (specificProperties == null)
				    {
					   specificProperties = new List<IPropertyDescriptor>{NamePropertyDescriptor, DisplayColumnsPropertyDescriptor, CaptionWidthPropertyDescriptor, EffectiveCaptionWidthPropertyDescriptor, ValueWidthPropertyDescriptor, EffectiveValueWidthPropertyDescriptor};
				    }
				    return specificProperties;
				}
			}
		}
	}
}
