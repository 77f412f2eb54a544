/*
 * Holds EditRecord's stored properties and their change logic. Each public setter calls a private
 * Set method with SetReason.PropertyChanged. That method compares the new value with the old one
 * and takes the write lock. It records an undo change while the old value is still in place,
 * assigns the field, raises OnPropertyUpdate with that property's metadata, and releases the lock
 * in a finally block. Type and MasterEntity also keep referer links on the objects they point to.
 * When Type is cleared by a replaced reference, the old type is kept in PreviousTypeValue, which
 * registers itself as a named reference on the owner eSpace.
 */
using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class EditRecord : AbstractSingleRecordTable, BridaNia.Model.UI.IWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IEditRecordWidget, BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature, IEditRecord, IHtmlElementWidget, IValidationWidget, IObjectWithTypeProperty, IObjectWithTypeDependentOnRecordDefinition, IReferedInScope, IObjectWithPropertiesReferedByName {
            /// <summary>
            /// Cache for the Properties getter; stays null until that getter first runs, then holds
            /// the built array for the object's lifetime.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;

            /// <summary>
            /// Every EditRecord reports the same shared kind instance rather than one per object.
            /// </summary>
            public sealed override WebWidgets.AbstractSingleRecordTableKind AbstractSingleRecordTableKind => WebWidgets.AbstractSingleRecordTableKind<WebWidgets.EditRecord.Kind>.Instance;

            /// <summary>
            /// The three visitor hooks pass the concrete EditRecord, so visitors pick their
            /// EditRecord overloads.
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

            #region Properties

            // Metadata (assigned in the static constructor, WebWidgets.EditRecord.generated.cs), backing fields and properties; EditRecord.LoaderAndSetters.cs
            // holds them in another generator's form.
            public static readonly PropertyMetadata SourceRecordPropertyMetadata;
            public static readonly PropertyMetadata TypePropertyMetadata;
            public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata;
            public static readonly PropertyMetadata MasterEntityPropertyMetadata;
            public static readonly PropertyMetadata StylePropertyMetadata;
            public static readonly PropertyMetadata DefaultCaptionStylePropertyMetadata;
            public static readonly PropertyMetadata DefaultValueStylePropertyMetadata;
            internal static readonly CollectionMetadata RowsCollectionMetadata;
            private AbstractExpression _sourceRecord;
            private AbstractRecord _type = null;
            private PreviousValue _previousTypeValue = null;
            private AbstractEntity _masterEntity = null;
            private string _style = null;
            private string _defaultCaptionStyle = null;
            private string _defaultValueStyle = null;
            /// <summary>
            /// Starts as an empty sequence rather than null, so Rows can be enumerated on a fresh
            /// object.
            /// </summary>
            internal ISSSequence<EditRecordRow> _rows = Collections.EmptySequence<EditRecordRow>();
            public AbstractExpression SourceRecord {
                get { return _sourceRecord; }
                set { SetSourceRecord(value, SetReason.PropertyChanged); }
            }
            public AbstractRecord Type {
                get { return _type; }
                set { SetType(value, SetReason.PropertyChanged); }
            }
            public PreviousValue PreviousTypeValue {
                get { return _previousTypeValue; }
                set { SetPreviousTypeValue(value, SetReason.PropertyChanged); }
            }
            public AbstractEntity MasterEntity {
                get { return _masterEntity; }
                set { SetMasterEntity(value, SetReason.PropertyChanged); }
            }
            public string Style {
                get { return _style; }
                set { SetStyle(value, SetReason.PropertyChanged); }
            }
            public string DefaultCaptionStyle {
                get { return _defaultCaptionStyle; }
                set { SetDefaultCaptionStyle(value, SetReason.PropertyChanged); }
            }
            public string DefaultValueStyle {
                get { return _defaultValueStyle; }
                set { SetDefaultValueStyle(value, SetReason.PropertyChanged); }
            }
            public ISSSequence<EditRecordRow> Rows {
                get { return _rows; }
                // Unlike the other properties, this assigns the field directly, with no lock, undo
                // record or update notification.
                set { _rows = value; }
            }

            private void SetSourceRecord(AbstractExpression value, SetReason reason) {
                // An unchanged value returns at once: no lock, no undo entry, no notification.
                if (_sourceRecord != value) {
                    this.EnterWriteLock();
                    try {
                        // Called before the assignment, so the getter it is given still reads the
                        // old value for the undo record.
                        Operations.CreateChangeField(this, _sourceRecordGetter, _sourceRecordSetter, SourceRecordPropertyDescriptor.PropertyCSharpType);
                        _sourceRecord = value;
                        // Only the notification depends on SkipPropertyUpdate; the undo record and
                        // the assignment happen in either case.
                        if (!SkipPropertyUpdate(value)) {
                            this.OnPropertyUpdate(SourceRecordPropertyMetadata);
                        }
                    }
                    finally {
                        this.ExitWriteLock();
                    }
                }
            }

            private void SetType(AbstractRecord value, SetReason reason) {
                if (_type != value) {
                    this.EnterWriteLock();
                    try {
                        // The follow-up actions are computed from the old and new type before the
                        // field changes. They run at the end, after the update notification.
                        IEnumerable<Action> typeActions = AbstractType.HandleTypeChange(this, _type, value);
                        AbstractRecord prevType = _type;
                        Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                        _type = value;
                        // The new type gains this object as a referer before the old one loses it;
                        // both sides are null-checked.
                        if (_type != null) { _type.AddReferer(this); }
                        if (prevType != null) { prevType.RemoveReferer(this); }
                        if (value == null) {
                            // Reached only when Type goes from non-null to null, so prevType is
                            // never null here. A plain user edit (PropertyChanged) or a zombie
                            // object leaves PreviousTypeValue untouched.
                            if (reason == SetReason.ReferenceReplaced && !IsZombie && !(value is AnonymousStructure)) {
                                IReferedByName theType = prevType;
                                // Goes through the public property, so SetPreviousTypeValue
                                // records its own undo entry and registers the named reference.
                                PreviousTypeValue = new PreviousValue(this, theType);
                            }
                        } else {
                            // Any non-null type drops the remembered previous type, so
                            // PreviousTypeValue only survives while Type is null.
                            PreviousTypeValue = null;
                        }
                        this.OnPropertyUpdate(TypePropertyMetadata);
                        if (typeActions != null) {
                            typeActions.Apply(a => a());
                        }
                    }
                    finally {
                        this.ExitWriteLock();
                    }
                }
            }
            private void SetPreviousTypeValue(PreviousValue value, SetReason reason) {
                if (_previousTypeValue != value) {
                    this.EnterWriteLock();
                    try {
                        if (_previousTypeValue != null) {
                            // The old value is unregistered before and the new one registered
                            // after the assignment, so the owner eSpace's registration follows the
                            // field. OwnerESpace is dereferenced whenever either value is
                            // non-null.
                            OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
                        }
                        Operations.CreateChangeField(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
                        _previousTypeValue = value;
                        if (_previousTypeValue != null) {
                            OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
                        }
                        this.OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                    }
                    finally {
                        this.ExitWriteLock();
                    }
                }
            }
            private void SetMasterEntity(AbstractEntity value, SetReason reason) {
                if (_masterEntity != value) {
                    this.EnterWriteLock();
                    try {
                        // The old entity is kept so that its referer link can be removed after the
                        // new entity's link is added.
                        AbstractEntity prevMasterEntity = _masterEntity;
                        Operations.CreateChangeField(this, _masterEntityGetter, _masterEntitySetter, MasterEntityPropertyDescriptor.PropertyCSharpType);
                        _masterEntity = value;
                        if (_masterEntity != null) { _masterEntity.AddReferer(this); }
                        if (prevMasterEntity != null) { prevMasterEntity.RemoveReferer(this); }
                        this.OnPropertyUpdate(MasterEntityPropertyMetadata);
                    }
                    finally {
                        this.ExitWriteLock();
                    }
                }
            }
            private void SetStyle(string value, SetReason reason) {
                // The value is normalized before the comparison, so input that differs only in
                // what the normalizer changes records no undo entry. The two default style setters
                // below do the same.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_style != value) {
                    this.EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                        _style = value;
                        this.OnPropertyUpdate(StylePropertyMetadata);
                    }
                    finally {
                        this.ExitWriteLock();
                    }
                }
            }
            private void SetDefaultCaptionStyle(string value, SetReason reason) {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_defaultCaptionStyle != value) {
                    this.EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _defaultCaptionStyleGetter, _defaultCaptionStyleSetter, DefaultCaptionStylePropertyDescriptor.PropertyCSharpType);
                        _defaultCaptionStyle = value;
                        this.OnPropertyUpdate(DefaultCaptionStylePropertyMetadata);
                    }
                    finally {
                        this.ExitWriteLock();
                    }
                }
            }
            private void SetDefaultValueStyle(string value, SetReason reason) {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_defaultValueStyle != value) {
                    this.EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _defaultValueStyleGetter, _defaultValueStyleSetter, DefaultValueStylePropertyDescriptor.PropertyCSharpType);
                        _defaultValueStyle = value;
                        this.OnPropertyUpdate(DefaultValueStylePropertyMetadata);
                    }
                    finally {
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Built on first access as the base descriptors followed by these seven, then turned
            /// into an array by ToArray so that later reads reuse the same list. Type appears
            /// through its record-definition descriptor, while GetPropertyByName below also
            /// resolves the plain Type descriptor.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties {
                get {
                    if (properties == null) {
                        properties = base.Properties.Concat(new PropertyDescriptor[] {
                            SourceRecordPropertyDescriptor,
                            TypeRecordDefinitionPropertyDescriptor,
                            PreviousTypeValuePropertyDescriptor,
                            MasterEntityPropertyDescriptor,
                            StylePropertyDescriptor,
                            DefaultCaptionStylePropertyDescriptor,
                            DefaultValueStylePropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Checks each name in turn and returns the first match. An unknown name falls through
            /// to the base class lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name) {
                if (name == SourceRecordPropertyDescriptor.Name) { return SourceRecordPropertyDescriptor; }
                if (name == TypePropertyDescriptor.Name) { return TypePropertyDescriptor; }
                if (name == TypeRecordDefinitionPropertyDescriptor.Name) { return TypeRecordDefinitionPropertyDescriptor; }
                if (name == PreviousTypeValuePropertyDescriptor.Name) { return PreviousTypeValuePropertyDescriptor; }
                if (name == MasterEntityPropertyDescriptor.Name) { return MasterEntityPropertyDescriptor; }
                if (name == StylePropertyDescriptor.Name) { return StylePropertyDescriptor; }
                if (name == DefaultCaptionStylePropertyDescriptor.Name) { return DefaultCaptionStylePropertyDescriptor; }
                if (name == DefaultValueStylePropertyDescriptor.Name) { return DefaultValueStylePropertyDescriptor; }
                return base.GetPropertyByName(name);
            }
            #endregion

            /// <summary>
            /// Base checks run first. Type is only checked for being set, through its
            /// record-definition descriptor. PreviousTypeValue and MasterEntity get no checks of
            /// their own here.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                SourceRecordPropertyDescriptor.Validate(this, addMessage);
                TypeRecordDefinitionPropertyDescriptor.ValidateMandatory(this, addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
                DefaultCaptionStylePropertyDescriptor.Validate(this, addMessage);
                DefaultValueStylePropertyDescriptor.Validate(this, addMessage);
            }

            ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor { get { return TypePropertyDescriptor; } }

            PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata { get { return TypePropertyMetadata; } }

            /// <summary>
            /// The setter casts to AbstractRecord, so a non-record type throws InvalidCastException
            /// while null passes through and clears Type.
            /// </summary>
            AbstractType IObjectWithTypeProperty.Type { get { return Type; } set { Type = (AbstractRecord)value; } }

            /// <summary>
            /// Narrows by type test: an AbstractRecord comes back unchanged, and any other type, or
            /// null, yields null.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type) {
                return type as AbstractRecord;
            }
        }
    }
}
