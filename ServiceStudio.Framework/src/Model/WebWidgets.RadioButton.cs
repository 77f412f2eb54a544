/*
 * Models a radio button widget in the web widget tree: it holds a name, two expressions (Variable
 * and SelectedValue), width and margin strings, two layout enums and at most one OnChange event
 * child. Explicit interface members expose these values to the BridaNia API. They convert between
 * matching enum types and route writes through the private setters. Each setter normalizes or
 * compares the value, takes the write lock, passes the field's getter and setter delegates to
 * Operations.CreateChangeField, stores the value and then raises a property update. Property
 * descriptors, validation, the lazily built grid layout helper and the child collection lookups
 * all read these same fields, so a new field must be added to each of those places.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Model.API;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.Model.API.V1;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class RadioButton : AbstractTopLevelWidgetWithParentEditRecord, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget, BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature, ServiceStudio.Model.Interfaces.ISubmittableWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IWidgetThatCanSubmit, ServiceStudio.Model.Interfaces.IWidgetWithVariables, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IRadioButton, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.PluginAPI.Model.UI.Legacy.IGenericInput, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName
        {
            // Created on the first read of GridLayout and reused until InvalidateGridLayout sets
            // it back to null.
            private AbstractGridLayoutHelper gridLayout;
            // Descriptor array cached on the first read of Properties; it stays null until then.
            private IEnumerable<PropertyDescriptor> properties;
            #region BridaNia.Model.UI.IWidget implementation

            // Each read builds a new SequenceOfModelObjects around a lambda that returns Metadata,
            // not around a snapshot of it; the identity conversion c => c works because
            // AbstractMetadata is usable as IMetadata.
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
                }
            }

            // Creates the metadata object through ModelFactory, with this widget as the first
            // argument and null as the second, forwarding the caller's name and managedBy
            // unchanged.
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, managedBy); 
            }
            #endregion

            #region BridaNia.Model.UI.IWidgetSignature implementation

            // The null-conditional chain returns an empty sequence when either TextResources or
            // its Resources is null, so API callers never receive null.
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }

            // The API culture enum is turned into a CultureInfo with
            // CultureExtensions.ToCultureInfo before it reaches the widget's own CultureInfo-based
            // overload.
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #region IRadioButtonWidget implementation

            // The two EffectiveMarginLeftType enums are cast by underlying numeric value, so they
            // must keep identical member values; the setter goes through EffectiveMarginLeft and
            // so gets change recording and notification.
            BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.EffectiveMarginLeft
            {
                get
                {
                    return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft;
                }
                set
                {
                    EffectiveMarginLeft = (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)value;
                }
            }

            // Same numeric cast as EffectiveMarginLeft, here between the two EffectiveWidthType
            // enums; writes go through SetEffectiveWidth.
            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.EffectiveWidth
            {
                get
                {
                    return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth;
                }
                set
                {
                    EffectiveWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value;
                }
            }

            // Read-only here; the API changes the expression through SetEnabled, which takes
            // expression text instead of an expression object.
            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.Enabled
            {
                get
                {
                    return Enabled;
                }
            }

            // Forwards the expression text to the widget's string overload of SetEnabled.
            void BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.SetEnabled(string value)
            {
                SetEnabled(value);
            }

            string BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.MarginLeft
            {
                get
                {
                    return MarginLeft;
                }
                set
                {
                    MarginLeft = value;
                }
            }

            string BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.MarginTop
            {
                get
                {
                    return MarginTop;
                }
                set
                {
                    MarginTop = value;
                }
            }

            // The setter calls SetName(string), which uses SetReason.PropertyChanged, so names set
            // through the API are also normalized and checked with NameClash.
            string BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.Name
            {
                get
                {
                    return Name;
                }
                set
                {
                    SetName(value);
                }
            }

            // The API's StyleClasses is stored in the widget's Style property; the two names refer
            // to the same value.
            string BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.StyleClasses
            {
                get
                {
                    return Style;
                }
                set
                {
                    Style = value;
                }
            }

            // The getter casts ParentEditRecord to IObject directly. The setter converts the
            // incoming object with TryCast to IValidationWidget, passing this property's name,
            // before assigning it.
            BridaNia.Model.IObject BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.ValidationParent
            {
                get
                {
                    return (BridaNia.Model.IObject)ParentEditRecord;
                }
                set
                {
                    ParentEditRecord = this.TryCast<IValidationWidget>(value, nameof(BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.ValidationParent));
                }
            }

            // The API's Value is the widget's SelectedValue expression.
            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.Value
            {
                get
                {
                    return SelectedValue;
                }
            }

            // Forwards the text to SetSelectedValue, so the API name Value and the model name
            // SelectedValue refer to the same field.
            void BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.SetValue(string value)
            {
                SetSelectedValue(value);
            }

            // Returns the Variable expression object; writes go through SetVariable(string).
            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.Variable
            {
                get
                {
                    return Variable;
                }
            }

            void BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.SetVariable(string value)
            {
                SetVariable(value);
            }

            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.Visible
            {
                get
                {
                    return Visible;
                }
            }

            void BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.SetVisible(string value)
            {
                SetVisible(value);
            }

            // Writes go through SetWidth, which notifies the grid layout helper before the stored
            // width changes.
            string BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.Width
            {
                get
                {
                    return Width;
                }
                set
                {
                    Width = value;
                }
            }


            // Wraps ExtendedProperties the same way Metadata is wrapped: a new sequence per read,
            // built around a lambda rather than a copy.
            BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.ExtendedProperties
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => ExtendedProperties, c => c);
                }
            }


            // Null whenever no OnChange child is attached; ChildCollectionIsEmpty uses exactly
            // that null check.
            BridaNia.Model.UI.Web.Events.IOnChange BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.OnChange
            {
                get
                {
                    return OnChange;
                }
            }

            // Builds an ExtendedProperty with this widget as its constructor argument; the cast
            // always succeeds because RadioButton derives from
            // AbstractTopLevelWidgetWithParentEditRecord.
            BridaNia.Model.IExtendedProperty BridaNia.Model.UI.Web.Widgets.IRadioButtonWidget.CreateExtendedProperty()
            {
                return new ExtendedProperty(this as AbstractTopLevelWidgetWithParentEditRecord);
            }

            #endregion

            #region IRadioButtonWidgetSignature implementation

            // Read-only signature view; it uses the same numeric enum cast as the writable
            // IRadioButtonWidget member.
            BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.EffectiveMarginLeft
            {
                get
                {
                    return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft;
                }
            }

            // Read-only counterpart of the EffectiveWidth cast above.
            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.EffectiveWidth
            {
                get
                {
                    return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth;
                }
            }

            string BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.MarginLeft
            {
                get
                {
                    return MarginLeft;
                }
            }

            string BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.MarginTop
            {
                get
                {
                    return MarginTop;
                }
            }

            // Like the writable member, this maps StyleClasses to Style.
            string BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.StyleClasses
            {
                get
                {
                    return Style;
                }
            }

            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.Visible
            {
                get
                {
                    return Visible;
                }
            }

            string BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.Width
            {
                get
                {
                    return Width;
                }
            }


            // OfType keeps only the extended properties that implement the signature interface and
            // silently drops any that do not.
            IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.ExtendedProperties
            {
                get
                {
                    return ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();
                }
            }


            #endregion

            #region AbstractTopLevelWidgetWithParentEditRecord members

            // Returns the shared kind singleton for RadioButton, so kind comparisons elsewhere can
            // use reference equality.
            public sealed override AbstractTopLevelWidgetWithParentEditRecordKind AbstractTopLevelWidgetWithParentEditRecordKind
            {
                get { return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordKind<WebWidgets.RadioButton.Kind>.Instance; }
            }
            #endregion

            #region Setters

            // Changes the name. Only a user-driven change (PropertyChanged) goes through
            // NameClash; any other reason stores the normalized text as given.
            private void SetName(string value, SetReason reason)
            {
                // Normalizes before comparing, so text that differs only in the way this helper
                // rewrites it counts as no change.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                // NameClash may return a different name from the one requested when this one
                // collides, so the comparison below uses the resolved name.
                if (reason == SetReason.PropertyChanged)
                {
                    value = NameClash(this, value);
                }

                // When the resolved name equals the stored one, nothing runs: no lock, no change
                // record and no notification.
                if (this._name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The owner can suppress the before-change callback. When it runs, it
                        // receives the still-current Name and the new value, which is why it must
                        // come before _name is assigned.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            CallOnBeforeNameChange(Name, value, reason);
                        }
                        // Called while the old name is still stored, so any read through
                        // _nameGetter at this point sees the previous value.
                        Operations.CreateChangeField<WebWidgets.RadioButton, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        this._name = value;

                        // Raised after assignment and still inside the lock, so listeners that
                        // read Name see the new value.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // Releases the lock even when the callback or the change recording throws;
                        // in that case _name may not have been assigned.
                        ExitWriteLock();
                    }
                }
            }

            // Replaces the Variable expression. Expressions are compared with != on the objects
            // themselves, not on their text.
            private void SetVariable(AbstractExpression value, SetReason reason)
            {
                if (this._variable != value)
                {
                    EnterWriteLock();

                    try
                    {
                        // Recorded before the field is overwritten, as in every setter here.
                        Operations.CreateChangeField<WebWidgets.RadioButton, AbstractExpression>(this, _variableGetter, _variableSetter, VariablePropertyDescriptor.PropertyCSharpType);

                        this._variable = value;

                        // SkipPropertyUpdate(value) only controls the notification; the change
                        // record and the stored value happen in either case.
                        if (!SkipPropertyUpdate(value))
                        {

                            OnPropertyUpdate(VariablePropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            // Same sequence as SetVariable, applied to the SelectedValue expression.
            private void SetSelectedValue(AbstractExpression value, SetReason reason)
            {
                if (this._selectedValue != value)
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField<WebWidgets.RadioButton, AbstractExpression>(this, _selectedValueGetter, _selectedValueSetter, SelectedValuePropertyDescriptor.PropertyCSharpType);

                        this._selectedValue = value;

                        // As in SetVariable, skipping the update leaves the field and the change
                        // record in place.
                        if (!SkipPropertyUpdate(value))
                        {

                            OnPropertyUpdate(SelectedValuePropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            // Width also drives grid layout: the helper is told about the new width before the
            // change is recorded and stored.
            private void SetWidth(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (this._width != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Reading GridLayout here builds the helper if it was invalidated, and it
                        // runs while _width still holds the old value, so the helper can compare
                        // old and new.
                        GridLayout.OnBeforeWidthChanged(value);
                        Operations.CreateChangeField<WebWidgets.RadioButton, string>(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                        this._width = value;

                        OnPropertyUpdate(WidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            // Same normalize, compare, lock, record, store and notify sequence as SetWidth, but
            // without the grid layout callback.
            private void SetMarginLeft(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (this._marginLeft != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<WebWidgets.RadioButton, string>(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
                        this._marginLeft = value;

                        OnPropertyUpdate(MarginLeftPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            // Same sequence as SetMarginLeft, for the top margin.
            private void SetMarginTop(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (this._marginTop != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<WebWidgets.RadioButton, string>(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
                        this._marginTop = value;

                        OnPropertyUpdate(MarginTopPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            // Enum values need no normalization; equal values return without touching the lock or
            // the change record.
            private void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
            {
                if (this._effectiveWidth != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<WebWidgets.RadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                        this._effectiveWidth = value;

                        OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            // Same as SetEffectiveWidth, for the left margin enum.
            private void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason)
            {
                if (this._effectiveMarginLeft != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<WebWidgets.RadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                        this._effectiveMarginLeft = value;

                        OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Getters and Setters

            // Read-only as a property; every write goes through SetName so the clash check and the
            // before-change callback cannot be bypassed.
            public sealed override string Name
            {
                get
                {
                    return this._name;
                }
            }

            // Public entry point that always uses PropertyChanged, so callers get clash
            // resolution.
            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }

            // The getter returns the stored, already normalized text; the setter goes through
            // SetWidth.
            public string Width
            {
                get
                {
                    return this._width;
                }
                set 
                {
                    SetWidth(value, SetReason.PropertyChanged);
                }
            }

            public string MarginLeft
            {
                get
                {
                    return this._marginLeft;
                }
                set 
                {
                    SetMarginLeft(value, SetReason.PropertyChanged);
                }
            }

            public string MarginTop
            {
                get
                {
                    return this._marginTop;
                }
                set 
                {
                    SetMarginTop(value, SetReason.PropertyChanged);
                }
            }

            // The setter routes through SetEffectiveWidth; the interface members above only cast
            // to this type.
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth
            {
                get
                {
                    return this._effectiveWidth;
                }
                set 
                {
                    SetEffectiveWidth(value, SetReason.PropertyChanged);
                }
            }

            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft
            {
                get
                {
                    return this._effectiveMarginLeft;
                }
                set 
                {
                    SetEffectiveMarginLeft(value, SetReason.PropertyChanged);
                }
            }
            #endregion

            #region Accept and Visitor methods

            // Double dispatch: the call resolves to the visitor's RadioButton overload of Visit.
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(ServiceStudio.Model.Visitor visitor)
            {
                visitor.Visit(this);
            }
            // Hands this widget to the recursive visitor's RadioButton-specific OnEnter and
            // returns its result to the base traversal.
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            // Counterpart of CallOnEnterOfVisitor, called with the same widget once the traversal
            // leaves it.
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion


            #region Properties access

            // Base descriptors come first, followed by this class's eight in a fixed order. The
            // result is built once, and later reads return the same array even if base.Properties
            // would now yield something else.
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // ToArray materializes the concatenation, so base.Properties is enumerated
                        // only on this first build.
                        properties = base.Properties.Concat(NamePropertyDescriptor, VariablePropertyDescriptor, SelectedValuePropertyDescriptor, WidthPropertyDescriptor, MarginLeftPropertyDescriptor, MarginTopPropertyDescriptor, EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor).ToArray();
                    }

                    return properties;
                }
            }

            // Checks this class's eight descriptors first, so a name matching one of them is
            // resolved here and never reaches base; any other name, including an unknown one, gets
            // whatever base returns.
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }
                if (name == VariablePropertyDescriptor.Name)
                {
                    return VariablePropertyDescriptor;
                }
                if (name == SelectedValuePropertyDescriptor.Name)
                {
                    return SelectedValuePropertyDescriptor;
                }
                if (name == WidthPropertyDescriptor.Name)
                {
                    return WidthPropertyDescriptor;
                }
                if (name == MarginLeftPropertyDescriptor.Name)
                {
                    return MarginLeftPropertyDescriptor;
                }
                if (name == MarginTopPropertyDescriptor.Name)
                {
                    return MarginTopPropertyDescriptor;
                }
                if (name == EffectiveWidthPropertyDescriptor.Name)
                {
                    return EffectiveWidthPropertyDescriptor;
                }
                if (name == EffectiveMarginLeftPropertyDescriptor.Name)
                {
                    return EffectiveMarginLeftPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            #endregion

            #region IVerify implementation

            // Adds this class's checks after the base ones, and every message goes to the same
            // addMessage callback. Width gets both a minimum-value check against 0 and a general
            // value check, while the margins get only the value check.
            protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                VariablePropertyDescriptor.Validate(this, addMessage);
                SelectedValuePropertyDescriptor.Validate(this, addMessage);
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
            }

            #endregion

            #region support for Grid-Layout
            // Overwrites whatever it receives with MarginLeft alone; it does not combine with the
            // incoming flags.
            private void SupportedGridDimensionsOverride(ref ServiceStudio.Model.Interfaces.Dimension dimension)
            {
                dimension = ServiceStudio.Model.Interfaces.Dimension.MarginLeft;
            }

            // Trace: the union Width | MarginLeft | MarginTop is built, then
            // SupportedGridDimensionsOverride replaces it, so the property returns MarginLeft
            // only.
            public ServiceStudio.Model.Interfaces.Dimension SupportedGridDimensions 
            {
                get
                {
                    ServiceStudio.Model.Interfaces.Dimension supportedDimensions = ServiceStudio.Model.Interfaces.Dimension.Width |
                          ServiceStudio.Model.Interfaces.Dimension.MarginLeft | ServiceStudio.Model.Interfaces.Dimension.MarginTop;
                    SupportedGridDimensionsOverride(ref supportedDimensions);
                    return supportedDimensions;
                }
            }

            public string WidthDefaultValue
            {
                get
                {
                    return string.Empty;
                }
            }

            // Created on first access with this widget, then reused until InvalidateGridLayout;
            // SetWidth reaches it through this getter as well.
            public AbstractGridLayoutHelper GridLayout 
            {
                get
                {
                    if (gridLayout == null)
                    {
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    }
                    return gridLayout;
                }
            }

            // Only clears the cached field: a caller that already holds the old helper keeps using
            // it, and the next GridLayout read builds a new one.
            public void InvalidateGridLayout()
            {
                // Invalidate object so it's recreated with latest values
                gridLayout = null;
            }
            #endregion

            #region ISSModelObject implementation

            // Maps a requested child type to the collections that may hold such children at any
            // depth. typeof equality is exact, so a subtype or implementing class does not match a
            // listed interface. The first match yields its collections and stops; an unmatched
            // type is passed to CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing
            // here. Example: IIntermediateObject yields Metadata, ExtendedProperties and OnChange.
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Argument and IObjectWithTypeConversions appear only in this variant, not in the
                // direct one, so they are reached through the OnChange child rather than as direct
                // children.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                // IReferenceableElement yields both collections here but only ExtendedProperties
                // in the direct variant; the OnChange match covers deeper descendants.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            // Direct-children variant of the lookup above: same exact type matching and same
            // fallback, but it lists only collections that hold such objects as immediate
            // children.
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion

            #region Collections logic access
            #region OnChange

            // The private setter records the change but takes no lock and raises no notification;
            // AddChild and RemoveChild call it inside their wrapper and send the collection update
            // themselves.
            public WebWidgetEvents.OnChange OnChange
            {
                get
                {
                    return this._onChange;
                }
                private set
                {
                    if (this._onChange != value)
                    {
                        Operations.CreateChangeField<WebWidgets.RadioButton, WebWidgetEvents.OnChange>(this, _onChangeGetter, _onChangeSetter);
                        this._onChange = value;
                    }
                }
            }

            #region ChildCollections support

            // Yields all eight child collections in a fixed order; the single-valued children
            // (OnChange, Variable, SelectedValue) are listed here alongside the list-like ones.
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return OnChangeCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return VariableCollectionMetadata;
                    yield return SelectedValueCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.EnabledCollectionMetadata;
                }
            }

            // The OnChange slot accepts only the exact OnChange kind singleton. The Variable and
            // SelectedValue slots accept any expression kind. In every case the kind must also be
            // allowed in this widget, and other indexes go to base.
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.OnChange)
                {
                    return childKind == WebWidgetEvents.AbstractBuiltinAjaxEventKind<WebWidgetEvents.OnChange.Kind>.Instance && childKind.IsAllowedIn(this);
                }
                if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
                {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                if (collectionIndex == SelectedValuePropertyDescriptor.CollectionIndex)
                {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            // Each single-valued slot is wrapped with Collections.ToSSSequence;
            // skipUnloadedObjects matters only for the collections handled by base.
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.OnChange)
                {
                    return Collections.ToSSSequence(_onChange);
                }
                if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
                {
                    return Collections.ToSSSequence(Variable);
                }
                if (collectionIndex == SelectedValuePropertyDescriptor.CollectionIndex)
                {
                    return Collections.ToSSSequence(SelectedValue);
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            // A single-valued slot is empty exactly when its field is null.
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.OnChange)
                {
                    return OnChange == null;
                }
                if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
                {
                    return Variable == null;
                }
                if (collectionIndex == SelectedValuePropertyDescriptor.CollectionIndex)
                {
                    return SelectedValue == null;
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            #endregion

            #region IChildHandler implementation

            // MustNotBeSet guards against a second OnChange replacing the first. The assignment
            // runs inside DoModelChangeAffectingScopeCaches with the caller's isLazyLoading flag,
            // while the after-add hook and the ChildCreated notification run after that wrapper
            // returns.
            void IParent<WebWidgetEvents.OnChange>.AddChild(WebWidgetEvents.OnChange child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    OnChange.MustNotBeSet();
                    this.OnChange = child;
                });
                this.OnAfterChildAdded(child);
                OnCollectionUpdate(OnChangeCollectionMetadata, UpdateReason.ChildCreated);
            }

            // There is no list position for a single slot, so childIndex stays -1 and is passed as
            // is. Unlike AddChild, the ChildDeleted notification is sent before the after-remove
            // hook, and the wrapper always gets isLazyLoading false.
            void IParent<WebWidgetEvents.OnChange>.RemoveChild(WebWidgetEvents.OnChange child)
            {
                int childIndex = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    OnChange.MustBeSet();
                    this.OnChange = null;
                });
                OnCollectionUpdate(OnChangeCollectionMetadata, UpdateReason.ChildDeleted);
                this.OnAfterChildRemoved(child, childIndex);
            }

            // Re-raises the child's change as a ChildUpdated collection update, carrying the
            // original metadata, its owner and the tracking flag unchanged, and only then runs the
            // after-update hook.
            void IParent<WebWidgetEvents.OnChange>.OnChildUpdate(WebWidgetEvents.OnChange child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(OnChangeCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            #endregion

            #endregion
            #endregion
        }
    }
}
