/*
 * Adapts the CheckBox widget to the public model API interfaces and holds its private field
 * setters. The explicit interface members mostly forward to the class's own properties and
 * setters. They convert between the API and implementation enum types, wrap collections in live
 * sequences, and turn a null TextResources into an empty sequence. Each private setter normalizes
 * its input where needed, compares it with the current field, and takes the write lock. It records
 * the change through Operations.CreateChangeField, assigns the field, raises OnPropertyUpdate and
 * then releases the lock in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Enumerations;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using SkiaSharp;
using ModelApi = BridaNia.Model;
using Model = ServiceStudio.Model;
using PluginModel = ServiceStudio.PluginAPI.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;

using ServiceStudio.Model;
namespace ServiceStudio.Model
{
/// <summary>
/// Class to represent <span style="font-size: small; font-family: Arial, Verdana">CheckBox</span> concept.<br>
/// <br>
/// A <span style="font-size: small; font-family: Arial, Verdana">CheckBox</span> is widget that allows you to set boolean or array values. 
/// <span style="font-size: small; font-family: Arial, Verdana">CheckBox</span>, if used no the record list, can be use to select multiple records at a time.
/// </summary>
public static partial class WebWidgets
{
    public sealed partial class CheckBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, ICheckBox
    {
        #region Generated code
        // Explicit API interface implementations
        ModelApi.ISequence<ModelApi.IMetadata> ModelApi.UI.IWidget.Metadata => new SequenceOfModelObjects<ModelApi.IMetadata, AbstractMetadata>(() => Metadata, c => c);
        /// <summary>
        /// The new metadata is created through ModelFactory with this CheckBox as its parent; the
        /// third argument is null.
        /// </summary>
        T ModelApi.UI.IWidget.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
        /// <summary>
        /// When TextResources is null, this yields an empty sequence rather than null.
        /// </summary>
        IEnumerable<ModelApi.ITextResource> ModelApi.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<ModelApi.ITextResource>();
        /// <summary>
        /// The API culture is turned into a CultureInfo before the translation is created or
        /// updated.
        /// </summary>
        void ModelApi.UI.IWidgetSignature.CreateOrUpdateTranslation(ModelApi.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        void ModelApi.UI.IWidgetSignature.SetTranslationBehavior(string id, ModelApi.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);
        /// <summary>
        /// Both directions are plain enum casts, so members of the two enum types are paired by
        /// their underlying numeric value.
        /// </summary>
        ModelApi.Enumerations.EffectiveMarginLeftType ModelApi.UI.Web.Widgets.ICheckBoxWidget.EffectiveMarginLeft { get => (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft; set => EffectiveMarginLeft = (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)value; }
        ModelApi.Enumerations.EffectiveWidthType ModelApi.UI.Web.Widgets.ICheckBoxWidget.EffectiveWidth { get => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth; set => EffectiveWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value; }
        ModelApi.IExpression ModelApi.UI.Web.Widgets.ICheckBoxWidget.Enabled => Enabled;
        void ModelApi.UI.Web.Widgets.ICheckBoxWidget.SetEnabled(string value) => SetEnabled(value);
        string ModelApi.UI.Web.Widgets.ICheckBoxWidget.MarginLeft { get => MarginLeft; set => MarginLeft = value; }
        string ModelApi.UI.Web.Widgets.ICheckBoxWidget.MarginTop { get => MarginTop; set => MarginTop = value; }
        /// <summary>
        /// Writes go through SetName rather than straight to the field.
        /// </summary>
        string ModelApi.UI.Web.Widgets.ICheckBoxWidget.Name { get => Name; set => SetName(value); }
        /// <summary>
        /// The API name StyleClasses maps onto this widget's Style property.
        /// </summary>
        string ModelApi.UI.Web.Widgets.ICheckBoxWidget.StyleClasses { get => Style; set => Style = value; }
        ModelApi.IObject ModelApi.UI.Web.Widgets.ICheckBoxWidget.ValidationParent
        {
            get => (ModelApi.IObject)ParentEditRecord;
            // The value is cast to IValidationWidget with TryCast, and the property name
            // "ValidationParent" is passed along with it.
            set => ParentEditRecord = this.TryCast<IValidationWidget>(value, "ValidationParent");
        }

        ModelApi.IExpression ModelApi.UI.Web.Widgets.ICheckBoxWidget.Variable => Variable;
        void ModelApi.UI.Web.Widgets.ICheckBoxWidget.SetVariable(string value) => SetVariable(value);
        ModelApi.IExpression ModelApi.UI.Web.Widgets.ICheckBoxWidget.Visible => Visible;
        void ModelApi.UI.Web.Widgets.ICheckBoxWidget.SetVisible(string value) => SetVisible(value);
        string ModelApi.UI.Web.Widgets.ICheckBoxWidget.Width { get => Width; set => Width = value; }
        /// <summary>
        /// The sequence reads ExtendedProperties through a delegate, so it reflects the
        /// collection's current contents.
        /// </summary>
        ModelApi.ISequence<ModelApi.IExtendedProperty> ModelApi.UI.Web.Widgets.ICheckBoxWidget.ExtendedProperties => new SequenceOfModelObjects<ModelApi.IExtendedProperty, ExtendedProperty>(() => ExtendedProperties, c => c);
        ModelApi.UI.Web.Events.IOnChange ModelApi.UI.Web.Widgets.ICheckBoxWidget.OnChange => OnChange;
        /// <summary>
        /// The new ExtendedProperty is built with this CheckBox as its constructor argument.
        /// </summary>
        ModelApi.IExtendedProperty ModelApi.UI.Web.Widgets.ICheckBoxWidget.CreateExtendedProperty() => new ExtendedProperty(this);
        /// <summary>
        /// The signature interface members are read-only views over the same fields the widget
        /// interface exposes.
        /// </summary>
        ModelApi.Enumerations.EffectiveMarginLeftType ModelApi.UI.Web.Widgets.ICheckBoxWidgetSignature.EffectiveMarginLeft => (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft;
        ModelApi.Enumerations.EffectiveWidthType ModelApi.UI.Web.Widgets.ICheckBoxWidgetSignature.EffectiveWidth => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth;
        string ModelApi.UI.Web.Widgets.ICheckBoxWidgetSignature.MarginLeft => MarginLeft;
        string ModelApi.UI.Web.Widgets.ICheckBoxWidgetSignature.MarginTop => MarginTop;
        string ModelApi.UI.Web.Widgets.ICheckBoxWidgetSignature.StyleClasses => Style;
        ModelApi.IExpression ModelApi.UI.Web.Widgets.ICheckBoxWidgetSignature.Visible => Visible;
        string ModelApi.UI.Web.Widgets.ICheckBoxWidgetSignature.Width => Width;
        /// <summary>
        /// Filters ExtendedProperties down to the items that implement the signature interface.
        /// </summary>
        IEnumerable<ModelApi.IExtendedPropertySignature> ModelApi.UI.Web.Widgets.ICheckBoxWidgetSignature.ExtendedProperties => this.ExtendedProperties.OfType<ModelApi.IExtendedPropertySignature>();

        /// <summary>
        /// Returns the shared Kind instance rather than a new object for each widget.
        /// </summary>
        public sealed override AbstractTopLevelWidgetWithParentEditRecordAndValidationKind AbstractTopLevelWidgetWithParentEditRecordAndValidationKind => 
            AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<Kind>.Instance;

        /// <summary>
        /// The value is normalized first, and only UI edits pass through NameClash. A value that
        /// normalizes to the current name changes nothing and records nothing.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.UI)
                value = NameClash(this, value);

            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    

            // The before-change callback runs while Name still holds the old value, unless the
            // eSpace has SkipOnBeforeNameChange set.
            if (!OwnerESpace.SkipOnBeforeNameChange)
            {
                CallOnBeforeNameChange(Name, value, reason);
            }    
        
                    // The change is recorded while _name still holds the old value, so the getter
                    // and setter pair describes the field before the assignment.
                    Operations.CreateChangeField(
                        this,
                        _nameGetter,
                        _nameSetter,
                        NamePropertyDescriptor.PropertyCSharpType
                    );

                    _name = value;

            OnPropertyUpdate(NamePropertyMetadata);
                }
                finally 
                {
                    // The write lock is released even if the callback or the change recording
                    // throws.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Uses reference equality, so a different expression object counts as a change even if its
        /// content matches the current one.
        /// </summary>
        private void SetVariable(AbstractExpression value, SetReason reason)
        {
            if (!ReferenceEquals(_variable, value))
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(
                        this,
                        _variableGetter,
                        _variableSetter,
                        VariablePropertyDescriptor.PropertyCSharpType
                    );

                    _variable = value;

            // The field is updated in every case, but the update event is raised only when
            // SkipPropertyUpdate returns false for the new expression.
            if (!SkipPropertyUpdate(value))
                OnPropertyUpdate(VariablePropertyMetadata);
                }
                finally 
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Follows the same locked pattern as SetName, with one extra step: GridLayout is told the
        /// new width first, while _width still holds the old value.
        /// </summary>
        private void SetWidth(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            
            if (_width != value)
            {
                EnterWriteLock();
                try
                {

                GridLayout.OnBeforeWidthChanged(value);
            
                    Operations.CreateChangeField(
                        this,
                        _widthGetter,
                        _widthSetter,
                        WidthPropertyDescriptor.PropertyCSharpType
                    );

                    _width = value;

            OnPropertyUpdate(WidthPropertyMetadata);
                }
                finally 
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as SetWidth but without the grid notification; values that
        /// normalize to the current margin make no change.
        /// </summary>
        private void SetMarginLeft(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_marginLeft != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(
                        this,
                        _marginLeftGetter,
                        _marginLeftSetter,
                        MarginLeftPropertyDescriptor.PropertyCSharpType
                    );

                    _marginLeft = value;

            OnPropertyUpdate(MarginLeftPropertyMetadata);
                }
                finally 
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same pattern as SetMarginLeft, applied to the top margin field.
        /// </summary>
        private void SetMarginTop(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_marginTop != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(
                        this,
                        _marginTopGetter,
                        _marginTopSetter,
                        MarginTopPropertyDescriptor.PropertyCSharpType
                    );

                    _marginTop = value;

            OnPropertyUpdate(MarginTopPropertyMetadata);
                }
                finally 
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion
    }
}
}
