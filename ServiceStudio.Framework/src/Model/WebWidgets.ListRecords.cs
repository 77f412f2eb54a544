/*
 * Models a list-of-records web widget: it holds the widget's name, source list expression, record
 * list type, master entity, empty-list message, line separator, line count, start index, style
 * classes and design mode. Each private setter follows one pattern: compare the incoming value
 * with the stored one, take the write lock, record an undo step, assign, raise a property update,
 * and release the lock in a finally block. Public properties and the explicit interface members
 * pass SetReason.PropertyChanged into those setters. The rest supplies a lazily cached descriptor
 * list, lookup of descriptors by name, per-property validation, visitor dispatch and a lazily
 * built grid layout helper that can be discarded and rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.ExpressionParser;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ListRecords : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IListRecordsWidget, BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature, Interfaces.WebWidgetInterfaces.IListRecords, IObjectWithExtendedProperties
        {
            /// <summary>
            /// Cached helper built on first read of GridLayout; InvalidateGridLayout resets it to
            /// null so the next read creates a new one.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            private string _name;
            private ListType _type;
            private AbstractEntity _masterEntity;
            private BridaNia.Model.Implementation.Enumerations.ListRecordsLineSeparator _lineSeparator;
            private string _style;
            private string _emptyMessageStyle;
            private BridaNia.Model.Implementation.Enumerations.DesignMode _designMode;
            /// <summary>
            /// Cache for the Properties getter; it is filled on first access and nothing in this
            /// class resets it.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Returns early when the normalized value equals the stored name, so no lock is taken,
            /// no undo step is recorded and no update is raised.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                // Normalizes before the comparison below, so two inputs that become equal after
                // normalization do not count as a change.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);

                // Only names set with SetReason.CreatedInEditor go through NameClash; renames
                // through SetName(string) or the interface Name setter keep the value as given.
                if (reason == SetReason.CreatedInEditor)
                {
                    value = NameClash(this, value);
                }

                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The before-rename callback gets the current Name and the new value while
                        // _name still holds the old one, and it is skipped when the owning espace
                        // sets SkipOnBeforeNameChange.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                            CallOnBeforeNameChange(Name, value, reason);

                        // The undo step is recorded before the assignment, while the getter still
                        // returns the old name.
                        Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // Runs even if the callback or the update notification throws, so the
                        // write lock is always released.
                        ExitWriteLock();
                    }
                }
            }

            private void SetSourceRecordList(AbstractExpression value, SetReason reason)
            {
                // Uses reference equality, so passing a different expression object with the same
                // text still counts as a change and adds an undo step.
                if (!ReferenceEquals(_sourceRecordList, value))
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _sourceRecordListGetter, _sourceRecordListSetter, SourceRecordListPropertyDescriptor.PropertyCSharpType);
                        _sourceRecordList = value;
                        // The field and the undo step are written either way; SkipPropertyUpdate
                        // only controls whether listeners are told.
                        if (!SkipPropertyUpdate(value))
                            OnPropertyUpdate(SourceRecordListPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetType(ListType value, SetReason reason)
            {
                // ListType is compared by reference, so registering and unregistering referers
                // below never happens for the same object assigned twice.
                if (!ReferenceEquals(_type, value))
                {
                    EnterWriteLock();
                    try
                    {
                        // Computed before the field changes, because HandleTypeChange needs both
                        // the old and the new type; the actions it returns run only after the new
                        // type is stored and announced.
                        IEnumerable<Action> typeChangeActions = AbstractType.HandleTypeChange(this, _type, value);
                        ListType oldType = _type;
                        Undo.Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                        _type = value;
                        // The new type registers this widget as a referer before the old type
                        // drops it; either side may be null, for example clearing the type only
                        // removes the referer from the old one.
                        if (_type != null)
                            _type.AddReferer(this);
                        if (oldType != null)
                            oldType.RemoveReferer(this);
                        OnPropertyUpdate(TypePropertyMetadata);
                        // A null result from HandleTypeChange means nothing extra to do; otherwise
                        // each action runs in order while the write lock is still held.
                        if (typeChangeActions != null)
                            BridaNia.RuntimeCommon.CollectionsExtensions.Apply(typeChangeActions, (Action action) => action());
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetMasterEntity(AbstractEntity value, SetReason reason)
            {
                if (!ReferenceEquals(_masterEntity, value))
                {
                    EnterWriteLock();
                    try
                    {
                        // The old entity is captured before assignment so its referer link can be
                        // removed after the new entity's link is added.
                        AbstractEntity oldEntity = _masterEntity;
                        Undo.Operations.CreateChangeField(this, _masterEntityGetter, _masterEntitySetter, MasterEntityPropertyDescriptor.PropertyCSharpType);
                        _masterEntity = value;
                        if (_masterEntity != null)
                            _masterEntity.AddReferer(this);
                        if (oldEntity != null)
                            oldEntity.RemoveReferer(this);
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
                if (!ReferenceEquals(_emptyMessage, value))
                {
                    EnterWriteLock();
                    try
                    {
                        // Same ordering as the other setters: undo is recorded first, then the
                        // field changes, then the optional notification.
                        Undo.Operations.CreateChangeField(this, _emptyMessageGetter, _emptyMessageSetter, EmptyMessagePropertyDescriptor.PropertyCSharpType);
                        _emptyMessage = value;
                        if (!SkipPropertyUpdate(value))
                            OnPropertyUpdate(EmptyMessagePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetLineSeparator(BridaNia.Model.Implementation.Enumerations.ListRecordsLineSeparator value, SetReason reason)
            {
                // Enum values are compared by value, so setting the current separator again does
                // nothing.
                if (_lineSeparator != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _lineSeparatorGetter, _lineSeparatorSetter, LineSeparatorPropertyDescriptor.PropertyCSharpType);
                        _lineSeparator = value;
                        OnPropertyUpdate(LineSeparatorPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetLineCount(AbstractExpression value, SetReason reason)
            {
                // Reference comparison, as with the other expression-valued setters.
                if (!ReferenceEquals(_lineCount, value))
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _lineCountGetter, _lineCountSetter, LineCountPropertyDescriptor.PropertyCSharpType);
                        _lineCount = value;
                        if (!SkipPropertyUpdate(value))
                            OnPropertyUpdate(LineCountPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetStartIndex(AbstractExpression value, SetReason reason)
            {
                // Reference comparison; the start index expression follows the same undo and
                // SkipPropertyUpdate rules as the line count.
                if (!ReferenceEquals(_startIndex, value))
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _startIndexGetter, _startIndexSetter, StartIndexPropertyDescriptor.PropertyCSharpType);
                        _startIndex = value;
                        if (!SkipPropertyUpdate(value))
                            OnPropertyUpdate(StartIndexPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetStyle(string value, SetReason reason)
            {
                // Style strings are normalized the same way as the name before comparison, so
                // equal normalized text is not a change.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_style != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                        _style = value;
                        OnPropertyUpdate(StylePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetEmptyMessageStyle(string value, SetReason reason)
            {
                // Normalized like Style, so a value that differs only in what normalization
                // removes leaves the property unchanged.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_emptyMessageStyle != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _emptyMessageStyleGetter, _emptyMessageStyleSetter, EmptyMessageStylePropertyDescriptor.PropertyCSharpType);
                        _emptyMessageStyle = value;
                        OnPropertyUpdate(EmptyMessageStylePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetDesignMode(BridaNia.Model.Implementation.Enumerations.DesignMode value, SetReason reason)
            {
                // Enum comparison by value; an unchanged design mode produces no undo step or
                // update.
                if (_designMode != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _designModeGetter, _designModeSetter, DesignModePropertyDescriptor.PropertyCSharpType);
                        _designMode = value;
                        OnPropertyUpdate(DesignModePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Forwards the string unchanged to SetLineCount on this widget.
            /// </summary>
            void BridaNia.Model.UI.Web.Widgets.IListRecordsWidget.SetLineCount(string value)
            {
                this.SetLineCount(value);
            }

            /// <summary>
            /// Casts between the two separator enums convert by underlying numeric value, so a
            /// member with value 2 on one side becomes whichever member has value 2 on the other.
            /// </summary>
            BridaNia.Model.Enumerations.ListRecordsLineSeparator BridaNia.Model.UI.Web.Widgets.IListRecordsWidget.LineSeparator { get => (BridaNia.Model.Enumerations.ListRecordsLineSeparator)this.LineSeparator; set => this.LineSeparator = (BridaNia.Model.Implementation.Enumerations.ListRecordsLineSeparator)value; }
            BridaNia.Model.Types.IRecordTypeSignature BridaNia.Model.UI.Web.Widgets.IListRecordsWidget.MasterEntity { get => this.MasterEntity; }
            /// <summary>
            /// The interface setter goes through SetName(string), so it uses
            /// SetReason.PropertyChanged and never runs NameClash.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.IListRecordsWidget.Name { get => this.Name; set => this.SetName(value); }
            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IListRecordsWidget.SourceRecordList { get => this.SourceRecordList; }

            /// <summary>
            /// Forwards the string unchanged to SetSourceRecordList on this widget.
            /// </summary>
            void BridaNia.Model.UI.Web.Widgets.IListRecordsWidget.SetSourceRecordList(string value)
            {
                this.SetSourceRecordList(value);
            }

            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IListRecordsWidget.StartIndex { get => this.StartIndex; }

            /// <summary>
            /// Forwards the string unchanged to SetStartIndex on this widget.
            /// </summary>
            void BridaNia.Model.UI.Web.Widgets.IListRecordsWidget.SetStartIndex(string value)
            {
                this.SetStartIndex(value);
            }

            /// <summary>
            /// Exposes Style under the interface name StyleClasses, reading and writing the same
            /// field through the normalizing setter.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.IListRecordsWidget.StyleClasses { get => this.Style; set => this.Style = value; }
            BridaNia.Model.Types.IListType BridaNia.Model.UI.Web.Widgets.IListRecordsWidget.Type { get => this.Type; }
            BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> BridaNia.Model.UI.Web.Widgets.IListRecordsWidget.ExtendedProperties
            {
                // Builds the sequence from a delegate that returns ExtendedProperties plus an
                // identity projection, since each ExtendedProperty already implements the
                // interface element type.
                get { return new SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => this.ExtendedProperties, (ExtendedProperty c) => c); }
            }

            BridaNia.Model.ISequence<BridaNia.Model.UI.Web.Widgets.IWebWidget> BridaNia.Model.UI.Web.Widgets.IListRecordsWidget.Widgets
            {
                // Exposes ChildWidgets as the interface's widget sequence through a delegate and
                // an identity projection.
                get { return new SequenceOfModelObjects<BridaNia.Model.UI.Web.Widgets.IWebWidget, AbstractTopLevelWidget>(() => this.ChildWidgets, (AbstractTopLevelWidget c) => c); }
            }

            BridaNia.Model.IExtendedProperty BridaNia.Model.UI.Web.Widgets.IListRecordsWidget.CreateExtendedProperty()
            {
                // Constructs a new extended property with this widget passed in as its argument.
                return new ExtendedProperty(this);
            }

            T BridaNia.Model.UI.Web.Widgets.IListRecordsWidget.CreateWidget<T>(string name, BridaNia.Model.IKey key)
            {
                // Creates a widget of the requested type with this list as the first argument,
                // converting the interface key with ToObjectKey first.
                return ModelFactory.Create<T>(this, ToObjectKey(key), name);
            }

            /// <summary>
            /// Casts the implementation DesignMode to the public enum by its underlying numeric
            /// value.
            /// </summary>
            BridaNia.Model.Enumerations.DesignMode BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature.DesignMode { get => (BridaNia.Model.Enumerations.DesignMode)this.DesignMode; }
            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature.LineCount { get => this.LineCount; }
            BridaNia.Model.Enumerations.ListRecordsLineSeparator BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature.LineSeparator { get => (BridaNia.Model.Enumerations.ListRecordsLineSeparator)this.LineSeparator; }
            string BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature.StyleClasses { get => this.Style; }
            IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature.ExtendedProperties
            {
                // OfType skips any element that does not implement the signature interface instead
                // of throwing.
                get { return this.ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>(); }
            }
            IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature.Widgets
            {
                // Filters ChildWidgets with OfType, so widgets without the signature interface are
                // left out of this view.
                get { return this.ChildWidgets.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>(); }
            }

            public sealed override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind
            {
                // Returns the shared Instance of the kind type for ListRecords, so every list
                // records widget reports the same kind object.
                get { return AbstractTopLevelWidgetKind<ListRecords.Kind>.Instance; }
            }

            /// <summary>
            /// Read-only here; changes go through SetName so normalization, undo and notifications
            /// apply.
            /// </summary>
            public override sealed string Name { get { return _name; } }

            /// <summary>
            /// Public rename entry point; it uses PropertyChanged, so it does not resolve name
            /// clashes.
            /// </summary>
            public void SetName(string value)
            {
                this.SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Type of the records in the expression.
            /// <defaultFormating>inline</defaultFormating>
            /// </summary>
            public ListType Type
            {
                // Setting Type with the value already stored does nothing, because SetType
                // compares by reference.
                get { return _type; }
                set { this.SetType(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Entity that the record list holds values from.
            /// <defaultFormating>inline</defaultFormating>
            /// </summary>
            public AbstractEntity MasterEntity
            {
                // The setter keeps the referer links on old and new entities in sync.
                get { return _masterEntity; }
                set { this.SetMasterEntity(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Separator/Line to be placed after each item of the list.
            /// <defaultFormating>inline</defaultFormating>
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.ListRecordsLineSeparator LineSeparator
            {
                // Setter goes through SetLineSeparator with SetReason.PropertyChanged.
                get { return _lineSeparator; }
                set { this.SetLineSeparator(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// CSS classes for the records in the list section.
            /// <defaultFormating>inline</defaultFormating>
            /// </summary>
            public string Style
            {
                // Values are normalized on set, so a read can differ from the string that was
                // assigned.
                get { return _style; }
                set { this.SetStyle(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// CSS classes to be applied to the message when the list is empty.
            /// <defaultFormating>inline</defaultFormating>
            /// </summary>
            public string EmptyMessageStyle
            {
                // Normalized on set, like Style.
                get { return _emptyMessageStyle; }
                set { this.SetEmptyMessageStyle(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Design Time experience of the widget.
            /// <defaultFormating>inline</defaultFormating>
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.DesignMode DesignMode
            {
                // Setter goes through SetDesignMode with SetReason.PropertyChanged.
                get { return _designMode; }
                set { this.SetDesignMode(value, SetReason.PropertyChanged); }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Passes this with its static type ListRecords, so the compiler picks the
                // visitor's Visit overload for this class.
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The visitor's OnEnter result is returned as is, letting the recursive visitor
                // decide how to continue into this widget.
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Exit hook that pairs with CallOnEnterOfVisitor for a recursive walk.
                visitor.OnExit(this);
            }

            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    // Built once: base descriptors first, then the eleven declared here. For
                    // example, if the base supplies 5, the array holds 16 and
                    // NamePropertyDescriptor sits at index 5.
                    if (properties == null)
                    {
                        // ToArray materializes the concatenation so later reads return the same
                        // array instead of re-running Concat.
                        properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[]
                        {
                            NamePropertyDescriptor,
                            SourceRecordListPropertyDescriptor,
                            TypePropertyDescriptor,
                            MasterEntityPropertyDescriptor,
                            EmptyMessagePropertyDescriptor,
                            LineSeparatorPropertyDescriptor,
                            LineCountPropertyDescriptor,
                            StartIndexPropertyDescriptor,
                            StylePropertyDescriptor,
                            EmptyMessageStylePropertyDescriptor,
                            DesignModePropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }

            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // Checks run top to bottom with string equality, so if two descriptors shared a
                // name the one listed first would win.
                if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
                if (name == SourceRecordListPropertyDescriptor.Name) return SourceRecordListPropertyDescriptor;
                if (name == TypePropertyDescriptor.Name) return TypePropertyDescriptor;
                if (name == MasterEntityPropertyDescriptor.Name) return MasterEntityPropertyDescriptor;
                if (name == EmptyMessagePropertyDescriptor.Name) return EmptyMessagePropertyDescriptor;
                if (name == LineSeparatorPropertyDescriptor.Name) return LineSeparatorPropertyDescriptor;
                if (name == LineCountPropertyDescriptor.Name) return LineCountPropertyDescriptor;
                if (name == StartIndexPropertyDescriptor.Name) return StartIndexPropertyDescriptor;
                if (name == StylePropertyDescriptor.Name) return StylePropertyDescriptor;
                if (name == EmptyMessageStylePropertyDescriptor.Name) return EmptyMessageStylePropertyDescriptor;
                if (name == DesignModePropertyDescriptor.Name) return DesignModePropertyDescriptor;

                // Names not matched here are resolved by the base class.
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Base messages are added before this widget's own, so they come first in the
                // output.
                base.ValidateProperties(addMessage);
                // Only six of the eleven properties are validated here; Name, Type, MasterEntity,
                // LineSeparator and DesignMode have no check in this method.
                SourceRecordListPropertyDescriptor.Validate(this, addMessage);
                EmptyMessagePropertyDescriptor.Validate(this, addMessage);
                LineCountPropertyDescriptor.Validate(this, addMessage);
                StartIndexPropertyDescriptor.Validate(this, addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
                EmptyMessageStylePropertyDescriptor.Validate(this, addMessage);
            }

            /// <summary>
            /// Cast, unlike OfType, throws if any element is not an AbstractExtendedProperty.
            /// </summary>
            IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties { get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); } }
            CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata { get { return ExtendedPropertiesCollectionMetadata; } }

            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    // Created on demand from this widget and reused until InvalidateGridLayout
                    // clears it.
                    if (gridLayout == null)
                    {
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    }
                    return gridLayout;
                }
            }

            public void InvalidateGridLayout()
            {
                // Dropping the cached helper forces GridLayout to rebuild it on its next read.
                this.gridLayout = null;
            }
        }
    }
}
