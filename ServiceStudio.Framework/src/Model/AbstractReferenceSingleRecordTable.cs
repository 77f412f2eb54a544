/*
 * Holds the layout settings of a referenced single-record table: the number of display columns,
 * and the label and value widths, each paired with an effective width kind. Each of the five
 * values lives in its own field and is keyed by a PropertyMetadata object. The same five keys,
 * always in the same order, drive binary undo serialization, XML attribute load and save, merge
 * copying, update events and refresh checks. Constructors that take a parent fill in enum defaults
 * under the write lock; the key-only and deserializing constructors do not. A refresh bumps
 * preview generations for the table, for its referers and, on layout changes, for each cell in its
 * rows.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PropertyDescriptorInfo = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractReferenceSingleRecordTable : AbstractReferenceTable, IAbstractSingleRecordTable
        {
            #region Fields

            /// <summary>
            /// Stored column layout; the parent-taking constructors set it to
            /// DisplayColumnsDefaultValue when it is still the enum's zero value.
            /// </summary>
            DisplayColumns _displayColumns;

            /// <summary>
            /// Label width kept as a string, not a number. Its descriptor's default is null, so a
            /// new instance keeps null here until a value is set.
            /// </summary>
            string _captionWidth;

            /// <summary>
            /// Width kind paired with the label width. It starts as EffectiveWidthType.Automatic on
            /// the parent-taking construction paths.
            /// </summary>
            EffectiveWidthType _effectiveCaptionWidth;

            string _valueWidth;

            EffectiveWidthType _effectiveValueWidth;

            /// <summary>
            /// Static field accessors shared by all instances. They read and write the backing
            /// fields directly, so any logic in the matching property setters is skipped when they
            /// are used.
            /// </summary>
            static readonly Func<AbstractReferenceSingleRecordTable, DisplayColumns> _displayColumnsGetter = obj => obj._displayColumns;
            static readonly Action<AbstractReferenceSingleRecordTable, DisplayColumns> _displayColumnsSetter = (obj, val) => obj._displayColumns = val;
            static readonly Func<AbstractReferenceSingleRecordTable, string> _captionWidthGetter = obj => obj._captionWidth;
            static readonly Action<AbstractReferenceSingleRecordTable, string> _captionWidthSetter = (obj, val) => obj._captionWidth = val;
            static readonly Func<AbstractReferenceSingleRecordTable, EffectiveWidthType> _effectiveCaptionWidthGetter = obj => obj._effectiveCaptionWidth;
            static readonly Action<AbstractReferenceSingleRecordTable, EffectiveWidthType> _effectiveCaptionWidthSetter = (obj, val) => obj._effectiveCaptionWidth = val;
            static readonly Func<AbstractReferenceSingleRecordTable, string> _valueWidthGetter = obj => obj._valueWidth;
            static readonly Action<AbstractReferenceSingleRecordTable, string> _valueWidthSetter = (obj, val) => obj._valueWidth = val;
            static readonly Func<AbstractReferenceSingleRecordTable, EffectiveWidthType> _effectiveValueWidthGetter = obj => obj._effectiveValueWidth;
            static readonly Action<AbstractReferenceSingleRecordTable, EffectiveWidthType> _effectiveValueWidthSetter = (obj, val) => obj._effectiveValueWidth = val;

            #endregion

            #region PropertyMetadata

            /// <summary>
            /// Each metadata object is the key for one property. Serialize, SavePropertyAttributes,
            /// LoadPropertyAttributes, MergeRegularProperties and both refresh methods all look the
            /// property up by this reference.
            /// </summary>
            public static readonly PropertyMetadata DisplayColumnsPropertyMetadata = new PropertyMetadata("DisplayColumns", "DisplayColumns", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            public static readonly PropertyMetadata CaptionWidthPropertyMetadata = new PropertyMetadata("CaptionWidth", "CaptionWidth", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Unlike DisplayColumns and the two width strings, the effective-width metadata
            /// entries pass null as their second name argument.
            /// </summary>
            public static readonly PropertyMetadata EffectiveCaptionWidthPropertyMetadata = new PropertyMetadata("EffectiveCaptionWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            public static readonly PropertyMetadata ValueWidthPropertyMetadata = new PropertyMetadata("ValueWidth", "ValueWidth", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            public static readonly PropertyMetadata EffectiveValueWidthPropertyMetadata = new PropertyMetadata("EffectiveValueWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            #endregion

            #region Property descriptors

            /// <summary>
            /// Descriptors go through the public properties, not the fields, when they read or
            /// write. The enum descriptors take their default from the instance's DefaultValue
            /// members. The two width descriptors return null as their default.
            /// </summary>
            public static readonly EnumPropertyDescriptor<AbstractReferenceSingleRecordTable, DisplayColumns> DisplayColumnsPropertyDescriptor = new EnumPropertyDescriptor<AbstractReferenceSingleRecordTable, DisplayColumns>(new PropertyDescriptorInfo(PropertyType.Enumeration, "DisplayColumns", "Display Columns", null, null, false, false, false, true, false, false, false, obj => ((AbstractReferenceSingleRecordTable)obj).DisplayColumnsDefaultValue, null), obj => DisplayColumnsPropertyMetadata, obj => obj.DisplayColumns, (obj, val) => obj.DisplayColumns = val);
            public static readonly WidthPropertyDescriptor<AbstractReferenceSingleRecordTable> CaptionWidthPropertyDescriptor = new WidthPropertyDescriptor<AbstractReferenceSingleRecordTable>(new PropertyDescriptorInfo(PropertyType.CSSValue, "CaptionWidth", "Label Width", null, null, false, false, false, true, false, true, false, obj => null, null), obj => CaptionWidthPropertyMetadata, obj => obj.CaptionWidth, (obj, val) => obj.CaptionWidth = val);
            public static readonly EnumPropertyDescriptor<AbstractReferenceSingleRecordTable, EffectiveWidthType> EffectiveCaptionWidthPropertyDescriptor = new EnumPropertyDescriptor<AbstractReferenceSingleRecordTable, EffectiveWidthType>(new PropertyDescriptorInfo(PropertyType.Enumeration, "EffectiveCaptionWidth", "EffectiveCaptionWidth", null, null, false, false, false, false, false, false, false, obj => ((AbstractReferenceSingleRecordTable)obj).EffectiveCaptionWidthDefaultValue, null), obj => EffectiveCaptionWidthPropertyMetadata, obj => obj.EffectiveCaptionWidth, (obj, val) => obj.EffectiveCaptionWidth = val);
            public static readonly WidthPropertyDescriptor<AbstractReferenceSingleRecordTable> ValueWidthPropertyDescriptor = new WidthPropertyDescriptor<AbstractReferenceSingleRecordTable>(new PropertyDescriptorInfo(PropertyType.CSSValue, "ValueWidth", "Vaue Width", null, null, false, false, false, false, false, true, false, obj => null, null), obj => ValueWidthPropertyMetadata, obj => obj.ValueWidth, (obj, val) => obj.ValueWidth = val);
            public static readonly EnumPropertyDescriptor<AbstractReferenceSingleRecordTable, EffectiveWidthType> EffectiveValueWidthPropertyDescriptor = new EnumPropertyDescriptor<AbstractReferenceSingleRecordTable, EffectiveWidthType>(new PropertyDescriptorInfo(PropertyType.Enumeration, "EffectiveValueWidth", "EffectiveValueWidth", null, null, false, false, false, false, false, false, false, obj => ((AbstractReferenceSingleRecordTable)obj).EffectiveValueWidthDefaultValue, null), obj => EffectiveValueWidthPropertyMetadata, obj => obj.EffectiveValueWidth, (obj, val) => obj.EffectiveValueWidth = val);

            #endregion

            #region Region

            /// <summary>
            /// Calls the base validation first, then checks only the two free-form width strings
            /// through their descriptors. The enum values get no extra check here.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                CaptionWidthPropertyDescriptor.ValidateValue(this, addMessage);
                ValueWidthPropertyDescriptor.ValidateValue(this, addMessage);
            }

            #endregion

            #region Default Values

            public DisplayColumns DisplayColumnsDefaultValue => DisplayColumns.One;

            public EffectiveWidthType EffectiveCaptionWidthDefaultValue => EffectiveWidthType.Automatic;

            public EffectiveWidthType EffectiveValueWidthDefaultValue => EffectiveWidthType.Automatic;

            /// <summary>
            /// The fields of a new instance start at the enum's zero value, so each check passes
            /// and the setter stores the default. A value that is already non-zero is kept. The
            /// width strings are not touched and stay null.
            /// </summary>
            void InitializeDefaultValues()
            {
                // This compares against default(T), the zero value, and not against the
                // DefaultValue property, so a stored zero is always replaced.
                if (DisplayColumns == default(DisplayColumns))
                {
                    DisplayColumns = DisplayColumnsDefaultValue;
                }
                if (EffectiveCaptionWidth == default(EffectiveWidthType))
                {
                    EffectiveCaptionWidth = EffectiveCaptionWidthDefaultValue;
                }
                if (EffectiveValueWidth == default(EffectiveWidthType))
                {
                    EffectiveValueWidth = EffectiveValueWidthDefaultValue;
                }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Each typed overload casts its parent to
            /// IParent&lt;AbstractReferenceTopLevelWidget&gt; to reach the shared constructor
            /// below. The explicit cast compiles for any of these parent types, but it throws
            /// InvalidCastException at run time if the parent does not implement that interface.
            /// </summary>
            protected AbstractReferenceSingleRecordTable(ReferenceWebBlock parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            protected AbstractReferenceSingleRecordTable(ReferenceCustomPlaceholderWidget parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            protected AbstractReferenceSingleRecordTable(AbstractReferenceCell parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            protected AbstractReferenceSingleRecordTable(AbstractReferenceContainer parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            protected AbstractReferenceSingleRecordTable(ReferenceIfBranch parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            protected AbstractReferenceSingleRecordTable(ReferenceListRecords parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            protected AbstractReferenceSingleRecordTable(ReferenceLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            protected AbstractReferenceSingleRecordTable(ReferenceEmailLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            protected AbstractReferenceSingleRecordTable(ReferencePlaceholder parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            protected AbstractReferenceSingleRecordTable(ReferencePlaceholderArgument parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            protected AbstractReferenceSingleRecordTable(IParent<AbstractReferenceTopLevelWidget> parent) : base(parent)
            {
                // The defaults are written while the write lock is held. The finally block
                // releases the lock even when InitializeDefaultValues throws.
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
            /// This overload does not call InitializeDefaultValues, so the five fields keep their
            /// zero and null values unless they are assigned later.
            /// </summary>
            protected AbstractReferenceSingleRecordTable(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }
            /// <summary>
            /// This is the same default initialization as the parent-only constructor, but it also
            /// passes an explicit object key to the base.
            /// </summary>
            protected internal AbstractReferenceSingleRecordTable(IParent<AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key)
                : base(parent, key)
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

            #endregion

            #region Serialization

            /// <summary>
            /// The reads come after the base constructor, in the order DisplayColumns,
            /// CaptionWidth, EffectiveCaptionWidth, ValueWidth, EffectiveValueWidth. This matches
            /// the write order in Serialize, and changing the order on one side alone would load
            /// values into the wrong fields.
            /// </summary>
            protected AbstractReferenceSingleRecordTable(IUndoDeserializer reader)
                : base(reader)
            {
                // Only this call names the type argument. The other reads infer theirs from the
                // out field's declared type.
                reader.Read<DisplayColumns>(out _displayColumns);
                reader.Read(out _captionWidth);
                reader.Read(out _effectiveCaptionWidth);
                reader.Read(out _valueWidth);
                reader.Read(out _effectiveValueWidth);
            }

            /// <summary>
            /// The base data is written first, so this class's values follow it in the stream. Each
            /// field is written only when the writer's ShouldSerialize accepts that property's
            /// metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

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

            #endregion

            #region XML Serialization

            /// <summary>
            /// The loaded values are assigned straight to the fields, so the property setters and
            /// InitializeDefaultValues are not run for them.
            /// </summary>
            [SuppressMessage("Design", "CA1062:Validate arguments of public methods")]
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                this._displayColumns = loader.GetEnum<DisplayColumns>(DisplayColumnsPropertyMetadata);
                this._captionWidth = loader.GetString(CaptionWidthPropertyMetadata);
                this._effectiveCaptionWidth = loader.GetEnum<EffectiveWidthType>(EffectiveCaptionWidthPropertyMetadata);
                this._valueWidth = loader.GetString(ValueWidthPropertyMetadata);
                this._effectiveValueWidth = loader.GetEnum<EffectiveWidthType>(EffectiveValueWidthPropertyMetadata);
            }

            /// <summary>
            /// The base attributes are saved first. ShouldSave receives this instance, so whether
            /// an attribute is emitted can depend on the object's current state as well as on the
            /// metadata.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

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

            #endregion

            #region Property Update

            /// <summary>
            /// Runs after a merge. Once the base has raised its own events, OnPropertyUpdate is
            /// raised only for the properties that wasSet reports as changed.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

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
            /// The cast throws InvalidCastException if the matched foreign object is not a
            /// single-record table. Example: if SkipProperty returns true for CaptionWidth, its
            /// metadata goes into skippedProperties and the local width stays as it was; otherwise
            /// SetCaptionWidth copies the foreign value with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                var foreignEntity = (AbstractReferenceSingleRecordTable)Match.ForeignObject;

                if (Match.SkipProperty(DisplayColumnsPropertyMetadata))
                {
                    skippedProperties.Add(DisplayColumnsPropertyMetadata);
                }
                else
                {
                    SetDisplayColumns(foreignEntity.DisplayColumns, SetReason.Merge);
                }
                if (Match.SkipProperty(CaptionWidthPropertyMetadata))
                {
                    skippedProperties.Add(CaptionWidthPropertyMetadata);
                }
                else
                {
                    SetCaptionWidth(foreignEntity.CaptionWidth, SetReason.Merge);
                }
                if (Match.SkipProperty(EffectiveCaptionWidthPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveCaptionWidthPropertyMetadata);
                }
                else
                {
                    SetEffectiveCaptionWidth(foreignEntity.EffectiveCaptionWidth, SetReason.Merge);
                }
                if (Match.SkipProperty(ValueWidthPropertyMetadata))
                {
                    skippedProperties.Add(ValueWidthPropertyMetadata);
                }
                else
                {
                    SetValueWidth(foreignEntity.ValueWidth, SetReason.Merge);
                }
                if (Match.SkipProperty(EffectiveValueWidthPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveValueWidthPropertyMetadata);
                }
                else
                {
                    SetEffectiveValueWidth(foreignEntity.EffectiveValueWidth, SetReason.Merge);
                }
            }

            /// <summary>
            /// Refreshes the state of this object after some execution
            /// </summary>
            /// <param name="reason">The reason for the refresh.</param>
            /// <param name="wasSet">Function that checks whether a property was updated.</param>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // The base refresh runs before the preview checks below.
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // All five properties are checked here, the effective widths included. A change to
                // any one of them bumps this table's own preview generation and then those of its
                // referers.
                if (wasSet(DisplayColumnsPropertyMetadata) ||
                    wasSet(CaptionWidthPropertyMetadata) ||
                    wasSet(EffectiveCaptionWidthPropertyMetadata) ||
                    wasSet(ValueWidthPropertyMetadata) ||
                    wasSet(EffectiveValueWidthPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            /// <summary>
            /// Refreshes the state of this object after some execution
            /// </summary>
            /// <param name="reason">The reason for the refresh.</param>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // The base refresh runs before the cells are checked.
                base.RefreshState(reason, wasSet, additionalDataGetter);

                // Only the label width, the value width, the column layout and the two default
                // styles affect how the cells render. The effective widths do not trigger a
                // refresh of the cells.
                if (wasSet(CaptionWidthPropertyMetadata) || wasSet(ValueWidthPropertyMetadata) || wasSet(DisplayColumnsPropertyMetadata) || wasSet(GetDefaultCaptionStylePropertyMetadata()) || wasSet(GetDefaultValueStylePropertyMetadata()))
                {
                    // The walk goes down only two levels: the table's direct row children, then
                    // each row's direct cell children. Other child types, and cells nested any
                    // deeper, are not bumped.
                    foreach (AbstractReferenceSingleRecordCell cell in DirectChildren.OfType<AbstractReferenceSingleRecordRow>().SelectMany(row => row.DirectChildren.OfType<AbstractReferenceSingleRecordCell>()))
                    {
                        cell.IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    }
                }
            }
            #endregion
        }
    }
}
