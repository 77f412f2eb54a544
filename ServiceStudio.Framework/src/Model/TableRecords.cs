/*
 * Adapts TableRecords to the BridaNia widget API interfaces through explicit interface members
 * that forward to the class's own properties and setters. Enum values are converted between the
 * public and implementation enumeration types by cast. The private setters share one pattern:
 * normalize or compare the new value, take the write lock, record a change entry with the field's
 * getter and setter delegates, assign the field, raise a property update, and release the lock in
 * a finally block. The Type and MasterEntity setters also keep referer links, so the newly
 * assigned object gains this table as a referer and the old one loses it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using ServiceStudio.Model.API;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ITableRecordsWidget = BridaNia.Model.UI.Web.Widgets.ITableRecordsWidget;
using IRowWidget = BridaNia.Model.UI.Web.Widgets.IRowWidget;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        // Represents a Table that is bound to a List of Records.
        public sealed partial class TableRecords : Interfaces.IReferer, ITableRecords
        {
            #region IWidget

            /// <summary>
            /// The delegate reads Metadata on each use, so the wrapped sequence follows the current
            /// collection and does not hold a snapshot.
            /// </summary>
            ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata =>
                new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);

           T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) =>
                ModelFactory.Create<T>(this, null, name, managedBy);

            #endregion IWidget

            #region IWidgetSignature

            /// <summary>
            /// A null TextResources gives an empty sequence rather than null.
            /// </summary>
            IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources =>
                TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

            /// <summary>
            /// The API Culture is turned into a CultureInfo before the internal translation method
            /// is called.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) =>
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) =>
                CreateOrUpdateTranslationBehavior(id, behavior);

            #endregion

            #region ITableRecordsWidget

            string ITableRecordsWidget.CellHeight
            {
                get => CellHeight;
                set => CellHeight = value;
            }

            int? ITableRecordsWidget.CellSpacing
            {
                get => CellSpacing;
                set => CellSpacing = value;
            }

            DesignMode ITableRecordsWidget.DesignMode
            {
                // The casts convert by underlying numeric value, so the public and implementation
                // DesignMode enums must keep the same value for each member.
                get => (BridaNia.Model.Enumerations.DesignMode)DesignMode;
                set => DesignMode = (BridaNia.Model.Implementation.Enumerations.DesignMode)value;
            }

            EffectiveMarginLeftType ITableRecordsWidget.EffectiveMarginLeft
            {
                get => (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft;
                set => EffectiveMarginLeft = (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)value;
            }

            EffectiveWidthType ITableRecordsWidget.EffectiveWidth
            {
                get => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth;
                set => EffectiveWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value;
            }

            IExpression ITableRecordsWidget.EmptyMessage => EmptyMessage;

            void ITableRecordsWidget.SetEmptyMessage(string value) => SetEmptyMessage(value);

            string ITableRecordsWidget.EvenLineStyle
            {
                get => EvenLineStyle;
                set => EvenLineStyle = value;
            }

            string ITableRecordsWidget.HeaderStyle
            {
                get => HeaderStyle;
                set => HeaderStyle = value;
            }

            IExpression ITableRecordsWidget.LineCount => LineCount;

            void ITableRecordsWidget.SetLineCount(string value) => SetLineCount(value);

            string ITableRecordsWidget.MarginLeft
            {
                get => MarginLeft;
                set => MarginLeft = value;
            }

            string ITableRecordsWidget.MarginTop
            {
                get => MarginTop;
                set => MarginTop = value;
            }

            IRecordTypeSignature ITableRecordsWidget.MasterEntity => MasterEntity;

            /// <summary>
            /// Unlike the other setters here, the name goes through SetName rather than a property
            /// assignment.
            /// </summary>
            string ITableRecordsWidget.Name
            {
                get => Name;
                set => SetName(value);
            }

            string ITableRecordsWidget.OddLineStyle
            {
                get => OddLineStyle;
                set => OddLineStyle = value;
            }

            bool ITableRecordsWidget.ShowHeader
            {
                get => ShowHeader;
                set => ShowHeader = value;
            }

            IExpression ITableRecordsWidget.SourceRecordList => SourceRecordList;

            void ITableRecordsWidget.SetSourceRecordList(string value) => SetSourceRecordList(value);

            IExpression ITableRecordsWidget.StartIndex => StartIndex;

            void ITableRecordsWidget.SetStartIndex(string value) => SetStartIndex(value);

            /// <summary>
            /// The API calls it StyleClasses, but it reads and writes the Style property.
            /// </summary>
            string ITableRecordsWidget.StyleClasses
            {
                get => Style;
                set => Style = value;
            }

            IListType ITableRecordsWidget.Type => Type;

            string ITableRecordsWidget.Width
            {
                get => Width;
                set => Width = value;
            }

            IRowWidget ITableRecordsWidget.DataRow => DataRow;

            ISequence<IExtendedProperty> ITableRecordsWidget.ExtendedProperties 
                => new SequenceOfModelObjects<IExtendedProperty, ExtendedProperty>(()=> ExtendedProperties, c => c);

            IRowWidget ITableRecordsWidget.HeaderRow => HeaderRow;

            /// <summary>
            /// Builds a new ExtendedProperty with this table passed to its constructor.
            /// </summary>
            IExtendedProperty ITableRecordsWidget.CreateExtendedProperty() => new ExtendedProperty(this);

            #endregion

            #region ITableRecordsWidgetSignature

            string ITableRecordsWidgetSignature.CellHeight => CellHeight;

            int? ITableRecordsWidgetSignature.CellSpacing => CellSpacing;

            DesignMode ITableRecordsWidgetSignature.DesignMode => (BridaNia.Model.Enumerations.DesignMode)DesignMode;

            EffectiveMarginLeftType ITableRecordsWidgetSignature.EffectiveMarginLeft => (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft;

            EffectiveWidthType ITableRecordsWidgetSignature.EffectiveWidth => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth;

            string ITableRecordsWidgetSignature.EvenLineStyle => EvenLineStyle;

            string ITableRecordsWidgetSignature.HeaderStyle => HeaderStyle;

            IExpression ITableRecordsWidgetSignature.LineCount => LineCount;

            string ITableRecordsWidgetSignature.MarginLeft => MarginLeft;

            string ITableRecordsWidgetSignature.MarginTop => MarginTop;

            string ITableRecordsWidgetSignature.OddLineStyle => OddLineStyle;

            bool ITableRecordsWidgetSignature.ShowHeader => ShowHeader;

            string ITableRecordsWidgetSignature.StyleClasses => Style;

            string ITableRecordsWidgetSignature.Width => Width;

            IRowWidgetSignature ITableRecordsWidgetSignature.DataRow => DataRow;

            /// <summary>
            /// OfType drops any extended property that does not implement
            /// IExtendedPropertySignature instead of throwing.
            /// </summary>
            IEnumerable<IExtendedPropertySignature> ITableRecordsWidgetSignature.ExtendedProperties => 
                ExtendedProperties.OfType<IExtendedPropertySignature>();

            IRowWidgetSignature ITableRecordsWidgetSignature.HeaderRow => HeaderRow;

            #endregion

            public sealed override AbstractTableKind AbstractTableKind =>
                AbstractTableKind<Kind>.Instance;

            #region SetMethods

            /// <summary>
            /// Newlines are stripped first, so a name that normalizes to the current value causes
            /// no change entry or event.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                // Remove newlines and fix empty rows on properties that are saved in the tag definition
                value = value.FixEmptyStringAndRemoveNewLines();
                if (reason == SetReason.UserAction)
                {
                    // Only user actions get the clash check; names set for other reasons are
                    // stored as given. The check may return a different name, which is why the
                    // comparison below uses the corrected value.
                    value = NameClash(this, value);
                }
                // Update value because user might have changed it by correcting clash
                if (_name != value)
                {
                    EnterWriteLock();

                    try
                    {
                        // Before-change callbacks get the old Name and the new value, and run
                        // before the field changes. The owning eSpace can turn them off with
                        // SkipOnBeforeNameChange.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            CallOnBeforeNameChange(Name, value, reason);
                        }
                        // The change entry is recorded before the assignment, while the getter
                        // still returns the old name.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // The finally block releases the write lock even if a callback or the
                        // update throws.
                        ExitWriteLock();
                    }
                }
            }

            private void SetSourceRecordList(AbstractExpression value, SetReason reason)
            {
                // This compares references, so a distinct but equal expression object still counts
                // as a change and replaces the old one.
                if (!ReferenceEquals(_sourceRecordList, value))
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField(this, _sourceRecordListGetter, _sourceRecordListSetter, SourceRecordListPropertyDescriptor.PropertyCSharpType);
                        _sourceRecordList = value;
                        // The field is always assigned, and SkipPropertyUpdate only decides
                        // whether the update event is raised for this value.
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(SourceRecordListPropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetType(ListType value, SetReason reason)
            {
                if (!ReferenceEquals(_type, value))
                {
                    EnterWriteLock();

                    try
                    {
                        // Handle the Referer first because it may need to change the value 
                        IEnumerable<Action> toApply = AbstractType.HandleTypeChange(this, _type, value);

                        ListType oldType = _type;
                        Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                        _type = value;

                        // The new type gains the referer before the old one loses it. The
                        // ReferenceEquals guard keeps both from being the same object, and a null
                        // on either side is skipped.
                        if (_type != null)
                        {
                            _type.AddReferer(this);
                        }

                        if (oldType != null)
                        {
                            oldType.RemoveReferer(this);
                        }

                        OnPropertyUpdate(TypePropertyMetadata);
                        // A null result means there are no follow-up actions to run.
                        if (toApply != null)
                        {
                            // Each deferred action is run in order while the write lock is still
                            // held.
                            toApply.Apply(a => a());
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetMasterEntity(AbstractEntity value, SetReason reason)
            {
                // Same referer handling as SetType, except that no deferred actions are computed.
                if (!ReferenceEquals(_masterEntity, value))
                {
                    EnterWriteLock();

                    try
                    {
                        AbstractEntity oldEntity = _masterEntity;
                        Operations.CreateChangeField(this, _masterEntityGetter, _masterEntitySetter, MasterEntityPropertyDescriptor.PropertyCSharpType);
                        _masterEntity = value;

                        if (_masterEntity != null)
                        {
                            _masterEntity.AddReferer(this);
                        }

                        if (oldEntity != null)
                        {
                            oldEntity.RemoveReferer(this);
                        }


                        OnPropertyUpdate(MasterEntityPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetEmptyMessage(AbstractExpression value, SetReason reason)
            {
                // Same flow as SetSourceRecordList: change by reference, and an event only if
                // SkipPropertyUpdate allows it.
                if (!ReferenceEquals(_emptyMessage, value))
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField(this, _emptyMessageGetter, _emptyMessageSetter, EmptyMessagePropertyDescriptor.PropertyCSharpType);
                        _emptyMessage = value;
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(EmptyMessagePropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetLineCount(AbstractExpression value, SetReason reason)
            {
                // Same flow as SetSourceRecordList, applied to the LineCount expression.
                if (!ReferenceEquals(_lineCount, value))
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField(this, _lineCountGetter, _lineCountSetter, LineCountPropertyDescriptor.PropertyCSharpType);
                        _lineCount = value;

                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(LineCountPropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetStartIndex(AbstractExpression value, SetReason reason)
            {
                // Same flow as SetSourceRecordList, applied to the StartIndex expression.
                if (!ReferenceEquals(_startIndex, value))
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField(this, _startIndexGetter, _startIndexSetter, StartIndexPropertyDescriptor.PropertyCSharpType);
                        _startIndex = value;
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(StartIndexPropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetShowHeader(bool value, SetReason reason)
            {
                // Compared by value, so setting the current bool again records nothing and raises
                // no event.
                if (_showHeader != value)
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField(this, _showHeaderGetter, _showHeaderSetter, ShowHeaderPropertyDescriptor.PropertyCSharpType);
                        _showHeader = value;
                        OnPropertyUpdate(ShowHeaderPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetStyle(string value, SetReason reason)
            {
                // Remove newlines and fix empty rows on properties that are saved in the tag definition
                value = value.FixEmptyStringAndRemoveNewLines();
                // The normalized string is compared by value, so a value that differs only in
                // removed newlines leaves the field untouched.
                if (_style != value)
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                        _style = value;
                        OnPropertyUpdate(StylePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetHeaderStyle(string value, SetReason reason)
            {
                // Remove newlines and fix empty rows on properties that are saved in the tag definition
                value = value.FixEmptyStringAndRemoveNewLines();
                // Same normalize-then-compare flow as SetStyle, for the header style.
                if (_headerStyle != value)
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField(this, _headerStyleGetter, _headerStyleSetter, HeaderStylePropertyDescriptor.PropertyCSharpType);
                        _headerStyle = value;
                        OnPropertyUpdate(HeaderStylePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetOddLineStyle(string value, SetReason reason)
            {
                // Remove newlines and fix empty rows on properties that are saved in the tag definition
                value = value.FixEmptyStringAndRemoveNewLines();
                // Same normalize-then-compare flow as SetStyle, for the odd line style.
                if (_oddLineStyle != value)
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField(this, _oddLineStyleGetter, _oddLineStyleSetter, OddLineStylePropertyDescriptor.PropertyCSharpType);
                        _oddLineStyle = value;
                        OnPropertyUpdate(OddLineStylePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetEvenLineStyle(string value, SetReason reason)
            {
                // Remove newlines and fix empty rows on properties that are saved in the tag definition
                value = value.FixEmptyStringAndRemoveNewLines();
                // Same normalize-then-compare flow as SetStyle, for the even line style.
                if (_evenLineStyle != value)
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField(this, _evenLineStyleGetter, _evenLineStyleSetter, EvenLineStylePropertyDescriptor.PropertyCSharpType);
                        _evenLineStyle = value;
                        OnPropertyUpdate(EvenLineStylePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion // SetMethods
        }
    }
}
