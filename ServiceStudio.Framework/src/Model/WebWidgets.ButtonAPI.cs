/*
 * Exposes the Button model object through the BridaNia widget API and holds its private property
 * setters. Every explicit interface member forwards to a Button property or method. Enums are cast
 * between the API and implementation types, and names are remapped, for example StyleClasses to
 * Style. The Signature interface gives a read-only view of the same values. Each setter first
 * normalizes string input, then returns early when the value has not changed. Otherwise, under the
 * write lock, it records an undoable change through Operations.CreateChangeField, assigns the
 * field and raises a property update. The public Example, Width, MarginLeft and MarginTop
 * properties route through these setters with SetReason.PropertyChanged.
 */
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.Properties;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using System.IO;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Verify.Extensions;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class Button : 
            BridaNia.Model.UI.Web.Widgets.IButtonWidget,
            BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IButton,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractSubmitWidget  {
            public static readonly CollectionMetadata ExampleCollectionMetadata; // assigned nowhere in the first commit
            public static readonly CollectionMetadata MarginLeftCollectionMetadata; // assigned nowhere in the first commit
            public static readonly CollectionMetadata MarginTopCollectionMetadata; // assigned nowhere in the first commit
            public static readonly CollectionMetadata WidthCollectionMetadata; // assigned nowhere in the first commit

            /// <summary>
            /// The sequence gets a delegate to Metadata rather than the collection, and the
            /// identity function as its element conversion.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata {
                get { return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }

            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)  {
                // The button is passed to the factory as the owner, together with the requested
                // name and managedBy.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }
            /// <summary>
            /// A button without text resources yields an empty sequence rather than null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources { get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); } }

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                // The API culture enum is converted to a CultureInfo before the internal
                // translation method is called.
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IButtonWidget.EffectiveMarginLeft {
                // The two enum types share a name but not a namespace, and these casts keep the
                // numeric value; they only map correctly while both enums keep matching underlying
                // values.
                get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)this.EffectiveMarginLeft; }
                set { this.EffectiveMarginLeft = (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)value; }
            }

            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IButtonWidget.EffectiveWidth {
                get { return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveWidth; }
                set { this.EffectiveWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value; }
            }

            /// <summary>
            /// Enabled is read-only on the API; it is changed through SetEnabled, which takes the
            /// expression as a string.
            /// </summary>
            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IButtonWidget.Enabled {
                get { return this.Enabled; }
            }

            void BridaNia.Model.UI.Web.Widgets.IButtonWidget.SetEnabled(string value) {
                this.SetEnabled(value);
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidget.Example {
                get { return this.Example; }
                set { this.Example = value; }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidget.Height {
                get { return this.Height; }
                set { this.Height = value; }
            }

            bool BridaNia.Model.UI.Web.Widgets.IButtonWidget.IsDefault {
                get { return this.IsDefault; }
                set { this.IsDefault = value; }
            }

            /// <summary>
            /// Label follows the same pattern: a read-only expression here, written through
            /// SetLabel with a string.
            /// </summary>
            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IButtonWidget.Label {
                get { return this.Label; }
            }

            void BridaNia.Model.UI.Web.Widgets.IButtonWidget.SetLabel(string value) {
                this.SetLabel(value);
            }



            string BridaNia.Model.UI.Web.Widgets.IButtonWidget.MarginLeft {
                get { return this.MarginLeft; }
                set { this.MarginLeft = value; }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidget.MarginTop {
                get { return this.MarginTop; }
                set { this.MarginTop = value; }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidget.Name {
                get { return this.Name; }
                // The setter goes through SetName rather than assigning a field, so any naming
                // rules in SetName apply to API writes too.
                set { this.SetName(value); }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidget.StyleClasses {
                // The API name StyleClasses maps to the model's Style property.
                get { return this.Style; }
                set { this.Style = value; }
            }

            BridaNia.Model.IObject BridaNia.Model.UI.Web.Widgets.IButtonWidget.ValidationParent {
                // The getter casts ParentEditRecord to IObject; the setter uses TryCast to require
                // an IValidationWidget and passes the property name for its error handling.
                get { return (BridaNia.Model.IObject)this.ParentEditRecord; }
                set { this.ParentEditRecord = API.V1.ModelExtensions.TryCast<ServiceStudio.Model.Interfaces.IValidationWidget>(this, value, "ValidationParent"); }
            }

            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IButtonWidget.Visible {
                get { return this.Visible; }
            }

            void BridaNia.Model.UI.Web.Widgets.IButtonWidget.SetVisible(string value) {
                this.SetVisible(value);
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidget.Width {
                get { return this.Width; }
                set { this.Width = value; }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> BridaNia.Model.UI.Web.Widgets.IButtonWidget.ExtendedProperties {
                // Like Metadata, built from a delegate to ExtendedProperties with the identity
                // conversion.
                get { return new API.SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => ExtendedProperties, c => c); }
            }
            BridaNia.Model.UI.Web.Events.IBuiltinEvent BridaNia.Model.UI.Web.Widgets.IButtonWidget.OnClick {
                get { return OnClick; }
            }

            BridaNia.Model.IExtendedProperty BridaNia.Model.UI.Web.Widgets.IButtonWidget.CreateExtendedProperty() {
                // The button is cast to AbstractTopLevelWidgetWithParentEditRecord so that the new
                // extended property is created with it as owner.
                return new ExtendedProperty((AbstractTopLevelWidgetWithParentEditRecord)this);
            }
            /// <summary>
            /// The Signature members repeat the values above as getters only, with the same enum
            /// casts and the Style mapping.
            /// </summary>
            BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.EffectiveMarginLeft {
                get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)this.EffectiveMarginLeft; }
            }

            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.EffectiveWidth {
                get { return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveWidth; }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.Example {
                get { return this.Example; }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.Height {
                get { return this.Height; }
            }

            bool BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.IsDefault {
                get { return this.IsDefault; }
            }

            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.Label {
                get { return this.Label; }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.MarginLeft {
                get { return this.MarginLeft; }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.MarginTop {
                get { return this.MarginTop; }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.StyleClasses {
                get { return this.Style; }
            }

            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.Visible {
                get { return this.Visible; }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.Width {
                get { return this.Width; }
            }

            IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.ExtendedProperties {
                // OfType skips any extended property that does not implement the signature
                // interface instead of throwing.
                get { return this.ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>(); }
            }
            /// <summary>
            /// The submit widget kind is a shared Instance singleton for this button's Kind.
            /// </summary>
            public override AbstractSubmitWidgetKind AbstractSubmitWidgetKind => AbstractSubmitWidgetKind<Kind>.Instance;

            /// <summary>
            /// Unlike the string setters, the label is not normalized, and the change test uses the
            /// != operator on the expression objects.
            /// </summary>
            private void SetLabel(AbstractExpression value, SetReason reason) {
                if (_label != value) {
                    EnterWriteLock();
                    try {
                        // Called before the field is assigned, while it still holds the old value,
                        // so the recorded change can restore it.
                        Operations.CreateChangeField(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                        _label = value;
                        // The undo record and assignment always happen, but SkipPropertyUpdate can
                        // suppress the property update notification for some values.
                        if (!SkipPropertyUpdate(value)) {
                            OnPropertyUpdate(LabelPropertyMetadata);
                        }
                    } finally {
                        // The finally block releases the write lock even when recording, assigning
                        // or notifying throws.
                        ExitWriteLock();
                    }
                }
            }
            private void SetExample(string value, SetReason reason) {
                // Normalizing before the comparison means an input equal to the current value
                // after normalization creates no undo entry and no notification.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_example != value)  {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _exampleGetter, _exampleSetter, ExamplePropertyDescriptor.PropertyCSharpType);
                        _example = value;
                        OnPropertyUpdate(ExamplePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            private void SetWidth(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_width != value)  {
                    EnterWriteLock();
                    try {
                        // The grid layout is told about the new width before the undo record and
                        // the assignment, while the old width is still in the field.
                        GridLayout.OnBeforeWidthChanged(value);
                        Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                        _width = value;
                        OnPropertyUpdate(WidthPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            private void SetMarginLeft(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_marginLeft != value)  {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
                        _marginLeft = value;
                        OnPropertyUpdate(MarginLeftPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            private void SetMarginTop(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_marginTop != value)  {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
                        _marginTop = value;
                        OnPropertyUpdate(MarginTopPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            private void SetEffectiveWidth(EffectiveWidthType value, SetReason reason) {
                // Enum values need no normalization, so the comparison is on the raw value.
                if (_effectiveWidth != value)  {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _effectiveWidthGetter, _effectiveWidthSetter,EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                        _effectiveWidth = value;
                        OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            private void SetEffectiveMarginLeft(EffectiveMarginLeftType value, SetReason reason) {
                // Same lock, undo and notification sequence as SetEffectiveWidth, for the left
                // margin type.
                if (_effectiveMarginLeft != value)  {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter,EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                        _effectiveMarginLeft = value;
                        OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            private void SetHeight(string value, SetReason reason) {
                // Height uses the same normalization and sequence as the other string setters, but
                // only the interface property calls it here.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_height != value)  {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
                        _height = value;
                        OnPropertyUpdate(HeightPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// The public setter always passes SetReason.PropertyChanged; the setter itself does
            /// not read the reason.
            /// </summary>
            public string Example {
                get { return this._example; }
                set { this.SetExample(value, SetReason.PropertyChanged); }
            }
            public string Width {
                // Reading returns the normalized value that the setter stored, not necessarily the
                // string that was assigned.
                get { return this._width; }
                set { this.SetWidth(value, SetReason.PropertyChanged); }
            }
            public string MarginLeft {
                get { return this._marginLeft; }
                set { this.SetMarginLeft(value, SetReason.PropertyChanged); }
            }
            public string MarginTop {
                get { return this._marginTop; }
                set { this.SetMarginTop(value, SetReason.PropertyChanged); }
            }
        }
    }
}
