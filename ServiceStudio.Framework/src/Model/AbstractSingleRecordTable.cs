/*
 * Holds the editable layout state of a single-record table widget (its name, column count, caption
 * and value widths, and the two effective-width kinds) and connects it to undo, change events and
 * property descriptors. Each public setter passes SetReason.PropertyChanged to a private Set
 * method. That method normalizes string input and returns early when nothing changes. Otherwise it
 * takes the write lock, records an undo step, stores the value and raises a property update before
 * releasing the lock. Explicit interface members adapt the table to the widget model API for
 * metadata, text resources and translations, and the descriptor list is built lazily beside a name
 * lookup and width validation.
 */
using BridaNia.MetaModel;
using BridaNia.Model.UI;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region AbstractSingleRecordCell

        #endregion

        #region AbstractSingleRecordRow

        #endregion

        #region AbstractSingleRecordTable

        /// <summary>
        /// Base class for a regular table of content.
        /// </summary>
        public abstract partial class AbstractSingleRecordTable : AbstractTable, IAbstractSingleRecordTable
        {
            /// <summary>
            /// Backing field for Name. SetName(string, SetReason) assigns it under the write lock
            /// after the undo record is made, and the Name getter returns it without locking.
            /// </summary>
            private string _name;
            /// <summary>
            /// Lazily filled cache for the Properties getter. It stays null until the first read,
            /// and from then on that same array is returned.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            #region AbstractSingleRecordTable Members

            #region Model API

            /// <summary>
            /// Explicit implementation of IWidget.Metadata, so it is reachable only through an
            /// IWidget reference. Every get builds a new wrapper that reads the class's own
            /// Metadata through a delegate and casts each element to IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get
                {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(
                        () => Metadata,
                        c => (IMetadata)c
                    );
                }
            }

            /// <summary>
            /// Explicit implementation, so callers reach it only through IWidget. The type argument
            /// is passed unchanged to the factory.
            /// </summary>
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // The new metadata is created with this table as owner and a null second argument.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    // A table with no text resources yields an empty sequence, never null.
                    var resources = this.TextResources?.Resources;
                    return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            /// <summary>
            /// The interface takes the model's Culture enumeration, so it is turned into a
            /// CultureInfo with ToCultureInfo. The class's own overload is then called with the
            /// same id and value.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            /// <summary>
            /// Only the names differ: the interface's SetTranslationBehavior forwards its id and
            /// behavior unchanged to CreateOrUpdateTranslationBehavior.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            /// <summary>
            /// The kind is taken from the single-record kind, which makes every subclass report
            /// itself as a single-record table.
            /// </summary>
            public sealed override AbstractTableKind AbstractTableKind { get { return this.AbstractSingleRecordTableKind; } }

            #region Name

            /// <summary>
            /// The name is normalized before the compare, so an input that differs only by newlines
            /// or an empty form may cause no change at all.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                // Normalizing first means NameClash, the compare below and the stored field all
                // work on the same text.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                // Clash resolution runs only for user edits; merge and other reasons keep the
                // incoming name as it is.
                if (reason == SetReason.PropertyChanged)
                    value = NameClash(this, value);

                // String != is an ordinal compare, so a value equal to the stored name returns at
                // once. In that case there is no lock, no hook call, no undo record and no update
                // event.
                if (_name != value)
                {
                    // The lock is taken only after the compare, so the early-exit check reads
                    // _name outside the lock.
                    EnterWriteLock();
                    try
                    {
                        // The before-change hook receives the old name, so it must be called
                        // before the field is overwritten.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                            CallOnBeforeNameChange(Name, value, reason);

                        // The undo record captures the old value through the getter, so it has to
                        // be made before the assignment.
                        Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        // Update events fire while the write lock is still held, so listeners run
                        // inside the lock.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // The finally runs ExitWriteLock even when the hook, the undo call or a
                        // listener throws, so an exception does not skip the release.
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region DisplayColumns

            /// <summary>
            /// Unlike the string setters, enum values are compared as they arrive, with no
            /// normalization.
            /// </summary>
            private void SetDisplayColumns(BridaNia.Model.Implementation.Enumerations.DisplayColumns value, SetReason reason)
            {
                // Enum values compare by their underlying number, so assigning the current value
                // is a no-op that creates no undo step and fires no event.
                if (_displayColumns != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Same order as in SetName: the undo record comes before the assignment
                        // and the update after it, all inside the lock. Unlike SetName, there is
                        // no before-change hook here.
                        Undo.Operations.CreateChangeField(this, _displayColumnsGetter, _displayColumnsSetter, DisplayColumnsPropertyDescriptor.PropertyCSharpType);
                        _displayColumns = value;
                        OnPropertyUpdate(DisplayColumnsPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region CaptionWidth

            private void SetCaptionWidth(string value, SetReason reason)
            {
                // Widths are normalized the same way as the name, but without any clash check.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                // Comparing after normalization means an input that normalizes to the stored width
                // changes nothing. The getter afterwards returns the normalized form.
                if (_captionWidth != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _captionWidthGetter, _captionWidthSetter, CaptionWidthPropertyDescriptor.PropertyCSharpType);
                        _captionWidth = value;
                        OnPropertyUpdate(CaptionWidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region EffectiveCaptionWidth

            /// <summary>
            /// Follows the same steps as SetDisplayColumns. Equal values return early; otherwise
            /// the undo record, assignment and update event happen under the write lock.
            /// </summary>
            private void SetEffectiveCaptionWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
            {
                if (_effectiveCaptionWidth != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _effectiveCaptionWidthGetter, _effectiveCaptionWidthSetter, EffectiveCaptionWidthPropertyDescriptor.PropertyCSharpType);
                        _effectiveCaptionWidth = value;
                        OnPropertyUpdate(EffectiveCaptionWidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region ValueWidth

            private void SetValueWidth(string value, SetReason reason)
            {
                // Same normalization as CaptionWidth, so both free-text widths are stored and
                // compared in one normalized form.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_valueWidth != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _valueWidthGetter, _valueWidthSetter, ValueWidthPropertyDescriptor.PropertyCSharpType);
                        _valueWidth = value;
                        OnPropertyUpdate(ValueWidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region EffectiveValueWidth

            /// <summary>
            /// Mirrors SetEffectiveCaptionWidth for the value side, with its own field, undo
            /// delegates and property metadata.
            /// </summary>
            private void SetEffectiveValueWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
            {
                if (_effectiveValueWidth != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _effectiveValueWidthGetter, _effectiveValueWidthSetter, EffectiveValueWidthPropertyDescriptor.PropertyCSharpType);
                        _effectiveValueWidth = value;
                        OnPropertyUpdate(EffectiveValueWidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Name

            /// <summary>
            /// Sealed and getter-only here, so subclasses cannot override it and writes must go
            /// through SetName. The getter reads the field without taking the lock.
            /// </summary>
            public sealed override string Name
            {
                get
                {
                    return _name;
                }
            }

            /// <summary>
            /// Public entry for renaming. It always passes PropertyChanged, so a rename made here
            /// goes through the clash check. It also calls the before-change hook unless
            /// OwnerESpace.SkipOnBeforeNameChange is set.
            /// </summary>
            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }

            
            
            /// <summary>
            /// Setting this property is the same as calling SetDisplayColumns with PropertyChanged.
            /// Nothing checks or normalizes the value, so any enum value passed in is stored as it
            /// is.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.DisplayColumns DisplayColumns
            {
                get
                {
                    return _displayColumns;
                }
                set
                {
                    SetDisplayColumns(value, SetReason.PropertyChanged);
                }
            }

            
            
            /// <summary>
            /// The getter returns the stored kind directly; the setter routes through
            /// SetEffectiveValueWidth with PropertyChanged.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveValueWidth
            {
                get
                {
                    return _effectiveValueWidth;
                }

                set
                {
                    SetEffectiveValueWidth(value, SetReason.PropertyChanged);
                }
            }

            
            
            /// <summary>
            /// A read right after a write may return text different from what was assigned, because
            /// the setter stores the normalized value.
            /// </summary>
            public string ValueWidth
            {
                get
                {
                    return _valueWidth;
                }

                set
                {
                    SetValueWidth(value, SetReason.PropertyChanged);
                }
            }

            
            
            /// <summary>
            /// Like EffectiveValueWidth, this is a direct read and a PropertyChanged write through
            /// the private setter.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveCaptionWidth
            {
                get
                {
                    return _effectiveCaptionWidth;
                }

                set
                {
                    SetEffectiveCaptionWidth(value, SetReason.PropertyChanged);
                }
            }

            
            
            /// <summary>
            /// As with ValueWidth, the stored and returned text is the normalized form of what the
            /// setter received.
            /// </summary>
            public string CaptionWidth
            {
                get
                {
                    return _captionWidth;
                }

                set
                {
                    SetCaptionWidth(value, SetReason.PropertyChanged);
                }
            }

            #endregion

            #region DisplayColumns

            #endregion

            #region CaptionWidth

            #endregion

            #region EffectiveCaptionWidth

            #endregion

            #region ValueWidth

            #endregion

            #region EffectiveValueWidth

            #endregion

            #region Properties

            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    // Example: if base.Properties yields N descriptors, the cached array has N + 6
                    // entries, with Name at index N and EffectiveValueWidth at index N + 5.
                    // ToArray fixes the result, so later reads do not re-run Concat.
                    if (properties == null)
                    {
                        // The array is built once per instance from base.Properties; descriptors
                        // the base adds later are not picked up.
                        properties = base.Properties.Concat(
                            new PropertyDescriptors.PropertyDescriptor[]{
                                NamePropertyDescriptor,
                                DisplayColumnsPropertyDescriptor,
                                CaptionWidthPropertyDescriptor,
                                EffectiveCaptionWidthPropertyDescriptor,
                                ValueWidthPropertyDescriptor,
                                EffectiveValueWidthPropertyDescriptor}
                            ).ToArray();
                    }

                    return properties;
                }
            }

            /// <summary>
            /// Names are matched by exact, case-sensitive compare, and anything unmatched goes to
            /// the base.
            /// </summary>
            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // These six are tried before the base lookup. If a base descriptor shared one of
                // these names, this class's descriptor would be returned instead.
                if (name == NamePropertyDescriptor.Name)
                    return NamePropertyDescriptor;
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

            #region Validation

            /// <summary>
            /// The base checks run first, so their messages are reported before the width messages,
            /// which come in caption-then-value order.
            /// </summary>
            protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // Only the two free-text widths are checked here; the enum properties cannot hold
                // an out-of-range string.
                CaptionWidthPropertyDescriptor.ValidateValue(this, addMessage);
                ValueWidthPropertyDescriptor.ValidateValue(this, addMessage);
            }

            #endregion

            /// <summary>
            /// These defaults are two columns and a column width for both effective widths; the
            /// getters return them as constants, never from stored state.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.DisplayColumns DisplayColumnsDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.DisplayColumns.Two; } }
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveCaptionWidthDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Column; } }
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveValueWidthDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Column; } }

            #endregion
        }

        #endregion
    }
}
