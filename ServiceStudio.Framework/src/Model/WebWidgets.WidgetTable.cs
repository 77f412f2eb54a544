/*
 * Models a table widget and exposes it through the public ITableWidget and ITableWidgetSignature
 * interfaces. The interface members are implemented explicitly: they cast between the public and
 * implementation enumerations and wrap the model collections in SequenceOfModelObjects. Each of
 * the four fields held here (Name, Align, Style, Height) is changed only through a private setter.
 * Text values are normalised first, and nothing happens if the value is unchanged. Otherwise,
 * under the write lock, the setter records an undoable field change, assigns the value and raises
 * OnPropertyUpdate. The property list, the lookup by name and the validation all add these fields'
 * descriptors on top of the base ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.ProcessWatcher;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class Table: AbstractTable, ITableWidget {
            /// <summary>
            /// Backing fields. They are written only through their SetX methods, so every real
            /// change is recorded and announced.
            /// </summary>
            private string _name;
            private BridaNia.Model.Implementation.Enumerations.Align _align;
            private string _style;
            private string _height;
            /// <summary>
            /// Cached per instance on the first read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// A new wrapper is built on every read. It is given a function that returns Metadata,
            /// plus the identity conversion c =&gt; c, since each AbstractMetadata already is an
            /// IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata {
                get {
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
                }
            }

            /// <summary>
            /// Passes this table as the owner and null as the second argument to the model factory.
            /// </summary>
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources {
                // If TextResources or its Resources is null, callers get an empty sequence instead
                // of null.
                get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                // Converts the public culture value to a CultureInfo before passing it to the
                // table's own translation method.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// The casts convert between the public and implementation enums by underlying number.
            /// Both enums must therefore keep the same numbering for each member, or a value would
            /// change meaning when it crosses the interface.
            /// </summary>
            BridaNia.Model.Enumerations.Align BridaNia.Model.UI.Web.Widgets.ITableWidget.Align { get { return (BridaNia.Model.Enumerations.Align)Align; } set { Align = (BridaNia.Model.Implementation.Enumerations.Align)value; } }
            string BridaNia.Model.UI.Web.Widgets.ITableWidget.CellHeight { get { return CellHeight; } set { CellHeight = value; } }
            System.Nullable<int> BridaNia.Model.UI.Web.Widgets.ITableWidget.CellSpacing { get { return CellSpacing; } set { CellSpacing = value; } }
            BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.ITableWidget.EffectiveMarginLeft { get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft; } set { EffectiveMarginLeft = (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)value; } }
            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.ITableWidget.EffectiveWidth { get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth; } set { EffectiveWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value; } }
            string BridaNia.Model.UI.Web.Widgets.ITableWidget.Height { get { return Height; } set { Height = value; } }
            string BridaNia.Model.UI.Web.Widgets.ITableWidget.MarginLeft { get { return MarginLeft; } set { MarginLeft = value; } }
            string BridaNia.Model.UI.Web.Widgets.ITableWidget.MarginTop { get { return MarginTop; } set { MarginTop = value; } }
            /// <summary>
            /// Names set through the interface go through SetName, so they also get NameClash
            /// resolution.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.ITableWidget.Name { get { return Name; } set { SetName(value); } }
            /// <summary>
            /// StyleClasses on the interface maps to the table's Style field.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.ITableWidget.StyleClasses { get { return Style; } set { Style = value; } }
            string BridaNia.Model.UI.Web.Widgets.ITableWidget.Width { get { return Width; } set { Width = value; } }
            BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> BridaNia.Model.UI.Web.Widgets.ITableWidget.ExtendedProperties { get { return new SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => this.ExtendedProperties, c => c); } }
            BridaNia.Model.ISequence<BridaNia.Model.UI.Web.Widgets.IRowWidget> BridaNia.Model.UI.Web.Widgets.ITableWidget.Rows { get { return new SequenceOfModelObjects<BridaNia.Model.UI.Web.Widgets.IRowWidget, TableRow>(() => this.Rows, c => c); } }
            BridaNia.Model.IExtendedProperty BridaNia.Model.UI.Web.Widgets.ITableWidget.CreateExtendedProperty() {
                return new ExtendedProperty(this);
            }

            /// <summary>
            /// Converts the public key to an object key and creates a TableRow with this table as
            /// its parent.
            /// </summary>
            BridaNia.Model.UI.Web.Widgets.IRowWidget BridaNia.Model.UI.Web.Widgets.ITableWidget.CreateRow(string name, BridaNia.Model.IKey key) {
                return new TableRow(this, AbstractObject.ToObjectKey(key), name);
            }

            /// <summary>
            /// A read-only view that applies the same enum casts and field mappings as the
            /// ITableWidget members above.
            /// </summary>
            BridaNia.Model.Enumerations.Align BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.Align { get { return (BridaNia.Model.Enumerations.Align)Align; } }
            string BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.CellHeight { get { return CellHeight; } }
            System.Nullable<int> BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.CellSpacing { get { return CellSpacing; } }
            BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.EffectiveMarginLeft { get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft; } }
            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.EffectiveWidth { get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth; } }
            string BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.Height { get { return Height; } }
            string BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.MarginLeft { get { return MarginLeft; } }
            string BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.MarginTop { get { return MarginTop; } }
            string BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.StyleClasses { get { return Style; } }
            string BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.Width { get { return Width; } }
            /// <summary>
            /// OfType lazily keeps only the elements that implement the signature interface and
            /// skips any others.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.ExtendedProperties { get { return this.ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>(); } }
            System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature> BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.Rows { get { return this.Rows.OfType<BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature>(); } }

            /// <summary>
            /// Every Table reports the one shared instance kept for its Kind.
            /// </summary>
            public sealed override AbstractTableKind AbstractTableKind {
                get { return AbstractTableKind<Kind>.Instance; }
            }

#region Name
            void SetName(string value, SetReason reason) {
                // Normalised before the comparison below, so two values that differ only in what
                // normalisation removes, such as newlines, count as equal.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // Only a PropertyChanged set is checked for name clashes. Sets with any other
                // reason keep the value as given.
                if(reason == SetReason.PropertyChanged) {
                    value = NameClash(this, value);
                }
                // An unchanged value takes no lock, records no undo entry and sends no
                // notification.
                if(_name != value) {
                    EnterWriteLock();
                    try {
                        // Listeners get the old Name and the new value before _name changes,
                        // unless the owning space has asked for these calls to be skipped.
                        if(!OwnerESpace.SkipOnBeforeNameChange) {
                            CallOnBeforeNameChange(Name, value, reason);
                        }
                        // The change is recorded before the assignment, while the getter passed in
                        // still reads the previous value.
                        Operations.CreateChangeField<Table, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        // The notification is raised after the assignment and while the write lock
                        // is still held.
                        OnPropertyUpdate(NamePropertyMetadata);
                    } finally {
                        // Runs in finally so the lock is released even if a callback or the change
                        // record throws.
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Read-only here; writes go through SetName.
            /// </summary>
            public sealed override string Name {
                get { return _name; }
            }
            public void SetName(string value) {
                SetName(value, SetReason.PropertyChanged);
            }
#endregion
#region Align
            /// <summary>
            /// Follows the same steps as SetName, but without string normalisation or clash
            /// checking.
            /// </summary>
            void SetAlign(BridaNia.Model.Implementation.Enumerations.Align value, SetReason reason) {
                if(_align != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField<Table, BridaNia.Model.Implementation.Enumerations.Align>(this, _alignGetter, _alignSetter, AlignPropertyDescriptor.PropertyCSharpType);
                        _align = value;
                        OnPropertyUpdate(AlignPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            public BridaNia.Model.Implementation.Enumerations.Align Align {
                get { return _align; }
                set { SetAlign(value, SetReason.PropertyChanged);}
            }
#endregion
#region Style
            /// <summary>
            /// Normalised like Name, but a Style value is never checked for clashes.
            /// </summary>
            void SetStyle(string value, SetReason reason) {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if(_style != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField<Table, string>(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                        _style = value;
                        OnPropertyUpdate(StylePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            public string Style {
                get { return _style; }
                set { SetStyle(value, SetReason.PropertyChanged);}
            }
#endregion
#region Height
            /// <summary>
            /// Normalised and recorded like Style.
            /// </summary>
            void SetHeight(string value, SetReason reason) {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if(_height != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField<Table, string>(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
                        _height = value;
                        OnPropertyUpdate(HeightPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            public string Height {
                get { return _height; }
                set { SetHeight(value, SetReason.PropertyChanged);}
            }
#endregion
            /// <summary>
            /// Dispatches to the visitor's Table overload of Visit.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Built once per instance: the base descriptors followed by Name, Align, Style and
            /// Height. ToArray fixes this list, so it does not re-read base.Properties on later
            /// calls.
            /// </summary>
            public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
                get {
                    if(properties == null) {
                        properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { NamePropertyDescriptor, AlignPropertyDescriptor, StylePropertyDescriptor, HeightPropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// The table's own four descriptors are matched first, so a base descriptor with the
            /// same name would never be returned from here.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
                if(name == NamePropertyDescriptor.Name) {
                    return NamePropertyDescriptor;
                }
                if(name == AlignPropertyDescriptor.Name) {
                    return AlignPropertyDescriptor;
                }
                if(name == StylePropertyDescriptor.Name) {
                    return StylePropertyDescriptor;
                }
                if(name == HeightPropertyDescriptor.Name) {
                    return HeightPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Base validation runs first. Style and Height are then checked by their own
            /// descriptors, and both report problems through addMessage.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
                HeightPropertyDescriptor.ValidateValue(this, addMessage);
            }
        }
    }
}
