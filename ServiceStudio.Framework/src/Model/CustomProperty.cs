/*
 * Represents one named property of a plugin-defined custom object and keeps either a plain value,
 * which may be a reference to another model object, or an expression. Which of the two is used
 * depends on the plugin Property, and this class resolves that Property lazily through
 * CustomPropertyCommonBehaviors. Each setter takes the write lock, records the old field for undo
 * through Operations.CreateChangeField, assigns the field and raises OnPropertyUpdate.
 * InnerOnPropertyUpdate then forwards value and expression changes to the parent's custom object
 * descriptor. When a referenced object goes away, its name is kept as a PreviousValue and
 * registered with the eSpace, so Rebind or a later refresh can restore the reference by name.
 * PropertyName has to be set and the descriptors initialized before any value is read, written or
 * saved, and the constructors, loaders, deserializer and merge all keep that order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Hashes;
using ServiceStudio.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Expressions;
using ServiceStudio.CopyPaste;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Merge;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.Implementation;
using ServiceStudio.Common.FeatureManagement;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;
using IPluginCustomObject = ServiceStudio.PluginAPI.Model.ICustomObject;
using ICustomProperty = ServiceStudio.Model.Interfaces.ICustomProperty;
using Property = ServiceStudio.PluginAPI.Descriptors.Properties.Property;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using PluginPropertyType = BridaNia.Model.Plugins.PropertyType;
using BuiltinFunctions = ServiceStudio.Scope.BuiltinFunctions;
using IObject = ServiceStudio.Model.Interfaces.IObject;
using RuntimeProperty = ServiceStudio.Scope.RuntimeProperty;

namespace ServiceStudio.Model {
    
    public sealed partial class CustomProperty: AbstractObject, 
                                                ICustomProperty, 
                                                IIntermediateObject,
                                                IReferenceableElement,
                                                IObjectWithPropertiesReferedByName,
                                                CustomPropertyCommonBehaviors<CustomProperty>.ICustomProperty, IParent<AbstractMetadata>
    {
        /// <summary>
        /// These descriptors belong to each instance rather than being static, because the shape of
        /// the value depends on the plugin Property named by PropertyName. The explicit interface
        /// setters further down let CustomPropertyCommonBehaviors assign them. They stay null until
        /// that happens, and SetValue, GetPropertyByName and the collection lookups all dereference
        /// them.
        /// </summary>
        public PropertyDescriptor ValuePropertyDescriptor;
        public ExpressionPropertyDescriptor<CustomProperty> ValueExpressionPropertyDescriptor;
        public PreviousValuePropertyDescriptor<CustomProperty> PreviousValueValuePropertyDescriptor;
        
        #region Fields
        
        /// <summary>
        /// These getter and setter pairs give Operations.CreateChangeField direct access to each
        /// backing field. The change record can then read and write the raw field without running
        /// the public setters and their side effects again.
        /// </summary>
        private static readonly Func<CustomProperty, string> _propertyNameGetter = obj => obj._propertyName;
        private static readonly Action<CustomProperty, string> _propertyNameSetter = (obj, val) => obj._propertyName = val;
        private static readonly Func<CustomProperty, object> _valueGetter = obj => obj._value;
        private static readonly Action<CustomProperty, object> _valueSetter = (obj, val) => obj._value = val;
        private static readonly Func<CustomProperty, PreviousValue> _previousValueValueGetter = obj => obj._previousValueValue;
        private static readonly Action<CustomProperty, PreviousValue> _previousValueValueSetter = (obj, val) => obj._previousValueValue = val;
        
        /// <summary>
        /// The static metadata objects identify each persisted property. Code in this class
        /// compares against them by reference, for example in InnerOnPropertyUpdate,
        /// GetPropertyType, Serialize and CallEventsForMergedProperties, to tell which property
        /// changed or is being written.
        /// </summary>
        public static readonly PropertyMetadata PropertyNamePropertyMetadata = new PropertyMetadata("PropertyName", "Name", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata("Value", "Value", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata PreviousValueValuePropertyMetadata = new PropertyMetadata("PreviousValueValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata ValueExpressionPropertyMetadata = new PropertyMetadata("ValueExpression", "ValueExpression", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        
        private static readonly Func<CustomProperty, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<CustomProperty, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        
        /// <summary>
        /// Describes the child collection at CollectionIndex.Metadata, which holds AbstractMetadata
        /// children. AcceptsKindInCollection, TryGetChildCollection, the
        /// IParent&lt;AbstractMetadata&gt; members and Kind.Children all refer to it.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        
        private static readonly Func<CustomProperty, AbstractExpression> _valueExpressionGetter = obj => obj._valueExpression;
        private static readonly Action<CustomProperty, AbstractExpression> _valueExpressionSetter = (obj, val) => obj._valueExpression = val;
        
        /// <summary>
        /// The value expression is exposed as its own child collection even though it holds at most
        /// one element. TryGetChildCollection wraps the single expression with ToSSSequence, and
        /// ChildCollectionIsEmpty treats a null expression as empty.
        /// </summary>
        public static readonly CollectionMetadata ValueExpressionCollectionMetadata = new CollectionMetadata(CollectionIndex.ValueExpression, "ValueExpression", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
        
        /// <summary>
        /// This descriptor is static because the name property looks the same on every custom
        /// property. Its value getter reads PropertyName.
        /// </summary>
        public static readonly StringPropertyDescriptor<CustomProperty> PropertyNamePropertyDescriptor = new StringPropertyDescriptor<CustomProperty>(
            new PropertyDescriptorInfo(PropertyType.Name, "PropertyName", "PropertyName", null, null, true, false, false, false, false, false, false, obj => null, null),
            o => PropertyNamePropertyMetadata,
            obj => obj.PropertyName,
            null,
            false);
        
        private string _propertyName;
        private object _value;
        private PreviousValue _previousValueValue;
        private AbstractExpression _valueExpression;
        /// <summary>
        /// Starts as the shared empty sequence. AddChild reassigns it through Metadata.Initialize,
        /// and InitializeCollectionDuringLoad replaces it with a sequence sized for the load.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Stays null until the CommonBehaviors getter first runs.
        /// </summary>
        private CustomPropertyCommonBehaviors<CustomProperty> commonBehaviors;
        /// <summary>
        /// Re-entrancy guard for RefreshState. While the parent's CustomPropertyChanged callback
        /// runs, a nested refresh of this object does not notify the parent again.
        /// </summary>
        private bool customPropertyChanging;
        
        #endregion
        
        #region Common Behaviors
        
        /// <summary>
        /// Returns the value expression, which is null when the property holds a plain value or no
        /// expression has been set.
        /// </summary>
        internal override IObjectSignature AsV1Object {
            get { return ValueExpression; }
        }
        
        /// <summary>
        /// Created on first access, so members that delegate to it work even if they are reached
        /// before OnAfterInit.
        /// </summary>
        private CustomPropertyCommonBehaviors<CustomProperty> CommonBehaviors {
            get {
                if (commonBehaviors == null) {
                    commonBehaviors = new CustomPropertyCommonBehaviors<CustomProperty>(this);
                }
                return commonBehaviors;
            }
        }
        
        /// <summary>
        /// Rebuilds the per-instance descriptors from the current PropertyName. The same call is
        /// also made from OnAfterInit, from InnerOnPropertyUpdate after a rename, from
        /// ExtraDeserialize, from ExtraLoadCriticalPropertyAttributes and from
        /// MergeRegularProperties.
        /// </summary>
        public void InitializeCommonBehaviors() {
            CommonBehaviors.InitializePropertyDescriptors();
        }
        
        /// <summary>
        /// The plugin Property definition that CommonBehaviors resolves. Description, IsMandatory,
        /// HasInlineEditing, IsPassword, ModelFeature and the other getters below read it directly,
        /// so they reflect whatever Property the current name resolves to.
        /// </summary>
        public Property Property { get { return CommonBehaviors.Property; } }
        
        internal bool IsUnknown { get { return CommonBehaviors.IsUnknown; } }
        
        public ICustomProperty DependsOn { get { return CommonBehaviors.DependsOn; } }
        
        public string Description { get { return Property.Description; } }
        
        /// <summary>
        /// Group and IsBuiltInProperty cast Property to AbstractProperty; the cast throws if
        /// Property is some other implementation.
        /// </summary>
        public string Group { get { return ((AbstractProperty)Property).Group; } }
        
        public bool IsMandatory { get { return Property.IsMandatory; } }
        
        public bool HasInlineEditing { get { return Property.HasInlineEditing; } }
        
        public bool ShownInProperties { get { return Property.IsShownInProperties; } }
        
        public bool IsPassword { get { return Property.IsPassword; } }
        
        public bool AllowsElementSelector { get { return Property.AllowsElementSelector; } }
        
        public ModelFeature ModelFeature { get { return Property.ModelFeature; } }
        
        public bool IsBuiltInProperty {
            get { return ((AbstractProperty)Property).UnderlyingType == PluginPropertyType.BuiltInProperty; }
        }
        
        public PropertyDescriptor GetBuiltInPropertyRealDescriptor() {
            return CommonBehaviors.GetBuiltInPropertyRealDescriptor();
        }
        
        /// <summary>
        /// Goes from the parent to its plugin descriptor through a double cast. When the parent has
        /// no descriptor, the property counts as read-only. Otherwise the descriptor decides for
        /// this Property.
        /// </summary>
        public override bool IsReadOnly {
            get {
                var customObject = (IPluginCustomObject)(ICustomObject)GetParent();
                var descriptor = customObject.GetCustomObjectDescriptor();
                return descriptor == null || descriptor.PropertyIsReadOnly(customObject, Property);
            }
        }
        
        /// <summary>
        /// Mirrors IsReadOnly, except that a missing descriptor makes the property visible rather
        /// than hidden. The prop argument is not consulted; visibility is decided only per plugin
        /// Property.
        /// </summary>
        internal override bool PropertyIsUserVisible(PropertyDescriptor prop) {
            var customObject = (IPluginCustomObject)(ICustomObject)GetParent();
            var descriptor = customObject.GetCustomObjectDescriptor();
            return descriptor == null || descriptor.PropertyIsVisible(customObject, Property);
        }
        
        /// <summary>
        /// Runs base refresh first, then the import or merge coercion, then the parent
        /// notification. Because of this order, the parent sees the value after any coercion.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            // After import or merge, a referable value the descriptor rejects is turned into a
            // PreviousValue. A null value skips this step, and the parent is still notified
            // below.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                if (Value != null) {
                    var referedByName = Value as IReferedByName;
                    if (referedByName != null) {
                        CoerceValueAndKeepPrevious(referedByName);
                    }
                }
            }
            // The parent is told only when this refresh set Value or ValueExpression, as reported
            // by wasSet. The flag is raised just around CustomPropertyChanged, and the finally
            // block clears it even if the callback throws.
            if (!customPropertyChanging) {
                try {
                    var customObject = Parent as ICustomObject;
                    if (customObject != null && (wasSet(ValuePropertyMetadata) || wasSet(ValueExpressionPropertyMetadata))) {
                        customPropertyChanging = true;
                        customObject.CustomPropertyChanged(this);
                    }
                } finally {
                    customPropertyChanging = false;
                }
            }
        }
        
        /// <summary>
        /// PreviousValueValue is assigned before Value is cleared. For a reference property,
        /// SetValue with null and reason PropertyChanged leaves PreviousValueValue alone, so the
        /// saved name survives. A value the descriptor can convert is left untouched.
        /// </summary>
        private void CoerceValueAndKeepPrevious(IReferedByName value) {
            if (!ValuePropertyDescriptor.CanConvertToModel(this, value)) {
                PreviousValueValue = new PreviousValue(this, value);
                Value = null;
            }
        }
        
        /// <summary>
        /// Lets the parent custom object contribute actions when the value expression's type
        /// changes. A parent that is not an ICustomObject yields null, meaning no actions.
        /// </summary>
        internal override IEnumerable<Action> OnBeforeExpressionTypeChange(IExpressionPropertyDescriptor property, AbstractType oldType, AbstractType newType) {
            var customObject = Parent as ICustomObject;
            if (customObject != null) {
                return customObject.OnBeforeExpressionTypeChange(this, oldType, newType);
            }
            return null;
        }
        
        /// <summary>
        /// Descriptors are built after base initialization, because they rely on PropertyName,
        /// which the public constructor sets just before calling this.
        /// </summary>
        public override void OnAfterInit() {
            base.OnAfterInit();
            CommonBehaviors.InitializePropertyDescriptors();
        }
        
        public PropertyType PropertyType { get { return CommonBehaviors.PropertyType; } }
        
        private bool IsExpressionCustomProperty { get { return CommonBehaviors.IsExpressionCustomProperty; } }
        
        private bool IsReferenceCustomProperty { get { return CommonBehaviors.IsReferenceCustomProperty; } }
        
        /// <summary>
        /// Delegates both ways to CommonBehaviors. This is the value handed to the plugin
        /// descriptor's OnPropertyUpdate and to both validation calls in InnerVerify.
        /// </summary>
        public object EffectiveValue {
            get { return CommonBehaviors.EffectiveValue; }
            set { CommonBehaviors.EffectiveValue = value; }
        }
        
        internal PropertyDescriptor EffectiveValuePropertyDescriptor {
            get { return CommonBehaviors.EffectiveValuePropertyDescriptor; }
        }
        
        /// <summary>
        /// Does nothing while loading, importing or zombie. A rename first rebuilds the descriptors
        /// so that Property and the descriptor lookup below see the new name. Only Value and
        /// ValueExpression changes reach the descriptor's OnPropertyUpdate, which gets
        /// EffectiveValue and the update reason.
        /// </summary>
        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
            base.InnerOnPropertyUpdate(metadata);
            if (IsLoadingOrImporting || IsZombie) {
                return;
            }
            if (metadata == PropertyNamePropertyMetadata) {
                CommonBehaviors.InitializePropertyDescriptors();
            }
            var customObject = (ICustomObject)GetParent();
            var pluginObject = (IPluginCustomObject)customObject;
            var descriptor = pluginObject.GetCustomObjectDescriptor();
            if (descriptor == null) {
                return;
            }
            if (metadata == ValuePropertyMetadata || metadata == ValueExpressionPropertyMetadata) {
                descriptor.OnPropertyUpdate(pluginObject, Property, EffectiveValue, this.GetUpdateReason());
            }
            // This check runs for every property change, including a rename or a PreviousValue
            // change. When the plugin Property affects preview and the parent is an HTML element
            // widget, the preview generation is bumped for the widget itself and for its child
            // collections.
            if (Property.AffectsPreview) {
                var htmlElementWidget = customObject as IHtmlElementWidget;
                if (htmlElementWidget != null) {
                    ((IContentObject)htmlElementWidget).IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    ((IContentObject)htmlElementWidget).IncreasePreviewGeneration(ContentObjectChangeType.ChildCollections);
                }
            }
        }
        
        /// <summary>
        /// Skips everything when the parent has no descriptor. Otherwise the mandatory check comes
        /// first, then the Property's own ValidateValue, then the descriptor's ValidateProperty.
        /// The last two share one ValidationMessageCreator bound to the effective descriptor, so
        /// their messages point at that descriptor.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage) {
            base.InnerVerify(addMessage);
            var customObject = (IPluginCustomObject)(ICustomObject)GetParent();
            var descriptor = customObject.GetCustomObjectDescriptor();
            if (descriptor == null) {
                return;
            }
            if (IsMandatory) {
                CommonBehaviors.EffectiveValuePropertyDescriptor.ValidateMandatory(this, addMessage);
            }
            var messageCreator = new ValidationMessageCreator(this, CommonBehaviors.EffectiveValuePropertyDescriptor, addMessage);
            Property.ValidateValue(EffectiveValue, customObject, messageCreator);
            descriptor.ValidateProperty(customObject, Property, EffectiveValue, messageCreator);
        }
        
        /// <summary>
        /// The value and expression descriptors both show the plugin Property's display name
        /// instead of a generic label. Any other descriptor falls back to the base.
        /// </summary>
        internal override string GetPropertyDisplayNameOverride(PropertyDescriptor prop) {
            if (prop == ValuePropertyDescriptor || prop == ValueExpressionPropertyDescriptor) {
                return DisplayName;
            }
            return base.GetPropertyDisplayNameOverride(prop);
        }
        
        /// <summary>
        /// Always false, whatever showHiddenProperties is.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool showHiddenProperties) {
            return false;
        }
        
        /// <summary>
        /// Predefined values come from the plugin Property, evaluated against the parent, which is
        /// cast to the plugin custom object interface.
        /// </summary>
        public IEnumerable<Property.AbstractPredefinedValue> GetPredefinedValues() {
            return Property.GetPredefinedValues((IPluginCustomObject)GetParent());
        }
        
        public bool OverridesStringRepresentation { get { return Property.OverridesStringRepresentation; } }
        
        public string GetStringRepresentation(IPluginCustomObject obj, object propValue) {
            return Property.GetStringRepresentation(obj, propValue);
        }
        
        public object ConvertToModel(object value) {
            return Property.ConvertToModel(value);
        }
        
        /// <summary>
        /// For the value and expression metadata, a built-in property reports
        /// default(PropertyType), and any other property reports the type resolved by
        /// CommonBehaviors. LoadPropertyAttributes and SavePropertyAttributes pass this type when
        /// reading and writing the value, so both ends agree.
        /// </summary>
        protected override PropertyType GetPropertyType(PropertyMetadata propertyMetadata) {
            if (propertyMetadata == ValuePropertyMetadata || propertyMetadata == ValueExpressionPropertyMetadata) {
                if (IsBuiltInProperty) {
                    return default(PropertyType);
                }
                return PropertyType;
            }
            return base.GetPropertyType(propertyMetadata);
        }
        
        /// <summary>
        /// Only applies under a web custom widget. There, a property whose plugin Property does not
        /// affect preview stays out of the signature. Under any other parent, or for a
        /// preview-affecting property, it is included.
        /// </summary>
        public override bool ExcludeFromSignature {
            get { return Parent is IWebCustomWidget && !Property.AffectsPreview; }
        }
        
        /// <summary>
        /// The explicit interface members from here down connect CustomPropertyCommonBehaviors to
        /// this instance's descriptor fields, static metadata and PreviousValueValue. The setters
        /// are how the helper installs the descriptors it builds.
        /// </summary>
        PropertyDescriptor ICustomProperty.EffectiveValuePropertyDescriptor {
            get { return CommonBehaviors.EffectiveValuePropertyDescriptor; }
        }
        
        PropertyDescriptor CustomPropertyCommonBehaviors<CustomProperty>.ICustomProperty.ValuePropertyDescriptor {
            get { return ValuePropertyDescriptor; }
            set { ValuePropertyDescriptor = value; }
        }
        
        PropertyMetadata CustomPropertyCommonBehaviors<CustomProperty>.ICustomProperty.ValuePropertyMetadata {
            get { return ValuePropertyMetadata; }
        }
        
        ExpressionPropertyDescriptor<CustomProperty> CustomPropertyCommonBehaviors<CustomProperty>.ICustomProperty.ValueExpressionPropertyDescriptor {
            get { return ValueExpressionPropertyDescriptor; }
            set { ValueExpressionPropertyDescriptor = value; }
        }
        
        PropertyMetadata CustomPropertyCommonBehaviors<CustomProperty>.ICustomProperty.ValueExpressionPropertyMetadata {
            get { return ValueExpressionPropertyMetadata; }
        }
        
        private ReferedByNamePropertyDescriptor<CustomProperty, IReferedByName> ReferedByNameValuePropertyDescriptor {
            get { return CommonBehaviors.ReferedByNameValuePropertyDescriptor; }
        }
        
        PreviousValuePropertyDescriptor<CustomProperty> CustomPropertyCommonBehaviors<CustomProperty>.ICustomProperty.PreviousValuePropertyDescriptor {
            get { return PreviousValueValuePropertyDescriptor; }
            set { PreviousValueValuePropertyDescriptor = value; }
        }
        
        PropertyMetadata CustomPropertyCommonBehaviors<CustomProperty>.ICustomProperty.PreviousValuePropertyMetadata {
            get { return PreviousValueValuePropertyMetadata; }
        }
        
        PreviousValue CustomPropertyCommonBehaviors<CustomProperty>.ICustomProperty.PreviousValue {
            get { return PreviousValueValue; }
            set { PreviousValueValue = value; }
        }
        
        /// <summary>
        /// Matches objects during merge by Name, which falls back to base.Name when PropertyName is
        /// empty. Two custom properties with the same property name under matched parents therefore
        /// pair up.
        /// </summary>
        protected override MergeId InnerGetMergeId() {
            return new MergeId(this, Name);
        }
        
        /// <summary>
        /// Skipped when the parent is not a custom object or has no descriptor. The name is checked
        /// for presence first. A PreviousValue on a user-visible value then produces a
        /// required-value message whose arguments are the value's display name, the parent's
        /// display name with kind, and the name the lost reference used. Finally the expression
        /// descriptor runs its own checks.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            var customObject = GetParent() as ICustomObject;
            if (customObject == null || ((IPluginCustomObject)customObject).GetCustomObjectDescriptor() == null) {
                return;
            }
            PropertyNamePropertyDescriptor.ValidateMandatory(this, addMessage);
            if (PreviousValueValue != null && PropertyIsUserVisible(ValuePropertyDescriptor)) {
                Value.MustNotBeSet(StringUtils.F("Value is not set to validate property {0}", new object[] { DisplayName }));
                addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.RequiredPropertyValue_PropertyIn_WithPrevious,
                    new string[] {
                        ValuePropertyDescriptor.GetDisplayName(this),
                        ((IObject)Parent).DisplayNameWithKind(),
                        PreviousValueValue.PreviousNameUsedInReference
                    }));
            }
            ValueExpressionPropertyDescriptor.Validate(this, addMessage);
        }
        
        /// <summary>
        /// Whichever descriptor currently carries the value, plain or expression, is the default
        /// one for this object.
        /// </summary>
        public override PropertyDescriptor DefaultProperty {
            get { return EffectiveValuePropertyDescriptor; }
        }
        
        /// <summary>
        /// Becomes true as soon as either per-instance descriptor has been assigned.
        /// </summary>
        internal override bool HasCriticalPropertyDescriptorsLoaded {
            get { return ValueExpressionPropertyDescriptor != null || ValuePropertyDescriptor != null; }
        }
        
        /// <summary>
        /// Hands both the plain value and the expression, each with its descriptor, to the shared
        /// helper, which decides which ones record model feature usages.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
            CustomObjectExtensions.AddCustomPropertyModelFeaturesUsages(addUsage, ModelFeature, Property, Value, ValuePropertyDescriptor, ValueExpression, ValueExpressionPropertyDescriptor);
        }
        
        public sealed override AbstractObjectKind AbstractObjectKind {
            get { return AbstractObjectKind<Kind>.Instance; }
        }
        
        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind {
            get { return AbstractObjectKind<Kind>.Instance; }
        }
        
        #endregion
        
        #region Setters
        
        /// <summary>
        /// The name is normalized before it is compared. A value that normalizes to the current
        /// name changes nothing and raises no event. CreateChangeField runs before the assignment,
        /// so undo captures the old name.
        /// </summary>
        private void SetPropertyName(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_propertyName != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _propertyNameGetter, _propertyNameSetter, PropertyNamePropertyDescriptor.PropertyCSharpType);
                    _propertyName = value;
                    OnPropertyUpdate(PropertyNamePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// Text values are normalized first. A property shown in properties has its newlines
        /// removed; other properties keep their newlines in normalized form. Comparison uses
        /// object.Equals, so an equal boxed value is a no-op. Inside the lock, referer links move
        /// from the old object to the new one, PreviousValueValue is adjusted, and the update is
        /// raised last.
        /// </summary>
        private void SetValue(object value, SetReason reason) {
            if (((AbstractProperty)Property).UnderlyingType == PluginPropertyType.Text && value is string) {
                value = Property.IsShownInProperties
                    ? StringUtils.FixEmptyStringAndRemoveNewLines((string)value)
                    : StringUtils.FixEmptyStringAndNormalizeNewLines((string)value);
            }
            if (!object.Equals(_value, value)) {
                EnterWriteLock();
                try {
                    var oldValue = _value;
                    Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    // Reference properties keep back-links: the new target gains this object as a
                    // referer and the old one loses it. Both casts assume reference values are
                    // AbstractObjects.
                    if (IsReferenceCustomProperty) {
                        if (_value != null) {
                            ((AbstractObject)_value).AddReferer(this);
                        }
                        if (oldValue != null) {
                            ((AbstractObject)oldValue).RemoveReferer(this);
                        }
                    }
                    // When a reference property is cleared by ReplaceReferences (reason
                    // ReferenceReplaced), the old target's name is kept as a PreviousValue,
                    // provided that name is not empty. oldValue is non-null on that path because
                    // ReplaceReferences only calls when _value is set. Clearing with any other
                    // reason keeps the existing PreviousValue. Any non-null value, or any value on
                    // a non-reference property, clears it.
                    if (value == null && IsReferenceCustomProperty) {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie) {
                            var oldReferedByName = (IReferedByName)oldValue;
                            if (!StringUtils.IsEmpty(oldReferedByName.AsAbstractObject.Name)) {
                                PreviousValueValue = new PreviousValue(this, oldReferedByName);
                            }
                        }
                    } else {
                        PreviousValueValue = null;
                    }
                    OnPropertyUpdate(ValuePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// Compared by reference, so an equal but distinct PreviousValue still counts as a change.
        /// The old entry is unregistered from the eSpace's named references before the field is
        /// overwritten, and the new one is registered afterwards. This keeps exactly the current
        /// PreviousValue registered for this object.
        /// </summary>
        private void SetPreviousValueValue(PreviousValue value, SetReason reason) {
            if (!ReferenceEquals(_previousValueValue, value)) {
                EnterWriteLock();
                try {
                    if (_previousValueValue != null) {
                        OwnerESpace.UnregisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousValueValue);
                    }
                    Operations.CreateChangeField(this, _previousValueValueGetter, _previousValueValueSetter, PreviousValueValuePropertyDescriptor.PropertyCSharpType);
                    _previousValueValue = value;
                    if (_previousValueValue != null) {
                        OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousValueValue);
                    }
                    OnPropertyUpdate(PreviousValueValuePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// The field and the undo record are always updated on a reference change. Only the update
        /// event depends on SkipPropertyUpdate for the new expression.
        /// </summary>
        private void SetValueExpression(AbstractExpression value, SetReason reason) {
            if (!ReferenceEquals(_valueExpression, value)) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _valueExpressionGetter, _valueExpressionSetter, ValueExpressionPropertyDescriptor.PropertyCSharpType);
                    _valueExpression = value;
                    if (!SkipPropertyUpdate(value)) {
                        OnPropertyUpdate(ValueExpressionPropertyMetadata);
                    }
                } finally {
                    ExitWriteLock();
                }
            }
        }
        
        #endregion
        
        #region Get child collections metadata
        
        /// <summary>
        /// Only IIntermediateObject yields the metadata collection. Any other type yields nothing
        /// after CheckIfTypeIsInTypesForESpaceElementSelector runs. Because this is an iterator,
        /// that check runs only when the result is enumerated.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata
            > GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject)) { 
                yield return MetadataCollectionMetadata; 
                yield break;
             }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        
        #region Impl
        
        /// <summary>
        /// Same answer as the method above, for direct children only.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata
            > GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject)) { 
                yield return MetadataCollectionMetadata; 
                yield break;
             }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        
        #endregion
        
        #endregion

        /// <summary>
        /// Represents the name of the property.
        /// </summary>

        public string PropertyName {
            // The setter is private. Outside the constructor, the name changes only through
            // SetPropertyName during merge.
            get { return _propertyName; }
            private set { SetPropertyName(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Represents the property value. Only used when the "PropertyType" isn't the expression kind.
        /// </summary>
        public object Value {
            // Public assignments use reason PropertyChanged, so clearing the value here never
            // creates a PreviousValue.
            get { return _value; }
            set { SetValue(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Saves the state of the custom property to use later on every time the previous value is used in an Expression.
        /// Updates:
        ///  - Is set to NULL everytime Value is set to something different that null,
        ///  - Is set by the Value setter when a replaced reference leaves it null
        /// </summary>

        public PreviousValue PreviousValueValue {
            // Written by SetValue, by CoerceValueAndKeepPrevious, by Rebind, by InnerRefreshState
            // and by merge, all through SetPreviousValueValue with its eSpace registration.
            get { return _previousValueValue; }
            private set { SetPreviousValueValue(value, SetReason.PropertyChanged); }
        }
        

        /// <summary>
        /// Indicates if this object is user-visible (i.e. shown in tree and properties).
        /// Some objects are user-visible sometimes, so this property is not readonly.
        /// </summary>
        public sealed override bool IsUserVisible {
            // Always false, so the object itself is never shown as a separate node.
            get { return false; }
        }
        
        /// <summary>
        /// Indicates the name used to represent this object in Service Studio UI.
        /// </summary>
        public sealed override string DisplayName { get { return Property.DisplayName; } }
        
        /// <summary>
        /// Indicates the name used to represent this object in the generated code.
        /// </summary>
        public sealed override string Name { get {
                // For example, when PropertyName is empty the base class's name is used; when it
                // is "Size", Name is "Size".
                return StringUtils.IsEmpty(PropertyName)
                    ? base.Name
                    : PropertyName;
            } }
        
        /// <summary>
        /// Returns this object's parent.
        /// </summary>
        public new IParent<CustomProperty> Parent {
            // Casts the generic parent. Every typed constructor passes a parent that implements
            // IParent<CustomProperty>.
            get { return (IParent<CustomProperty>)GetParent(); }
        }
        
        /// <summary>
        /// Executes an action dependent on this object's parent type.
        /// </summary>
        /// <param name="action">Action to be executed.</param>
        public sealed override void Execute(ParentDependentAction action) {
            action.Execute(Parent, this);
        }
        
        /// <summary>
        /// Visits this object. Visitor's Visit method is executed.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }
        
        /// <summary>
        /// Calls the OnEnter method of the visitor.
        /// </summary>
        /// <param name="visitor">Visitor.</param>
        /// <returns>Visitor's OnEnter value.</returns>
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }
        
        /// <summary>
        /// Calls the OnExit method of the visitor.
        /// </summary>
        /// <param name="visitor">Visitor.</param>
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }
        
        /// <summary>
        /// The display name is read from the plugin Property that PropertyName resolves to, so the
        /// name descriptor is the only one that affects it.
        /// </summary>
        public sealed override IEnumerable<PropertyDescriptor
                > PropertiesThatAffectDisplayName
        { get {

            yield return PropertyNamePropertyDescriptor;

        } }
        
        /// <summary>
        /// Lists the effective value descriptor instead of both the value and expression
        /// descriptors, so only the one in use is exposed next to the name and the PreviousValue.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties { get {
            return base.Properties.Concat(new PropertyDescriptor[] {
            PropertyNamePropertyDescriptor, 
            PreviousValueValuePropertyDescriptor, 
            EffectiveValuePropertyDescriptor
            });
        } }

        #region GetPropertyByName

        #region Impl
        
        /// <summary>
        /// Compares names in a fixed order and then falls back to the base. It reads the
        /// per-instance descriptors, so they need to be assigned before a lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == PropertyNamePropertyDescriptor.Name) { return PropertyNamePropertyDescriptor; }
            if (name == ValuePropertyDescriptor.Name) { return ValuePropertyDescriptor; }
            if (name == PreviousValueValuePropertyDescriptor.Name) { return PreviousValueValuePropertyDescriptor; }
            if (name == ValueExpressionPropertyDescriptor.Name) { return ValueExpressionPropertyDescriptor; }
            return base.GetPropertyByName(name);
        }
        
        #endregion

        #endregion

        #region Collection - Metadata

        /// <summary>
        /// Gets or sets the collection with all the metadata of this custom property.
        /// </summary>

        public ISSSequence<AbstractMetadata
            > Metadata
        { 
            // Compared by reference and recorded for undo, but no update event is raised here.
            // AddChild raises its own collection event after the add.
            get { return _metadata; }
            private set {
                if (_metadata != value)
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        
        #region Impl
        
        /// <summary>
        /// When this collection is not skipped and MergeOrderWith returns true, the local metadata
        /// order has been aligned with the foreign object's, and a ChildMoved update is raised.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            var foreignObj = (CustomProperty)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(foreignObj.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }
        #endregion
        
        #endregion

        #region Get child collections tabId
        
        #region Collection
        /// <summary>
        /// Besides its own metadata and expression collections, the object also lists the text
        /// resources collection declared by the base.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata
            > ChildCollections {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return ValueExpressionCollectionMetadata;
            }
        }
        
        #region Impl
        
        /// <summary>
        /// The metadata slot accepts metadata kinds and the expression slot accepts expression
        /// kinds, each only if the kind also allows this object as a parent. The expression slot's
        /// index comes from the per-instance expression descriptor.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            if (collectionIndex == CollectionIndex.Metadata) {
                return (childKind is AbstractMetadataKind && childKind.IsAllowedIn(this));
            }
            if (collectionIndex == ValueExpressionPropertyDescriptor.CollectionIndex) {
                return (childKind is AbstractExpressionKind && childKind.IsAllowedIn(this));
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
        
        /// <summary>
        /// Metadata returns the live field. The expression slot returns the single expression
        /// converted with ToSSSequence.
        /// </summary>
        protected override ISSCollection TryGetChildCollection
                (CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata) {
                return _metadata;
            }
            if (collectionIndex == ValueExpressionPropertyDescriptor.CollectionIndex) {
                return ValueExpression.ToSSSequence();
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
        
        /// <summary>
        /// Before loading, the metadata collection must be the read-only placeholder. With the
        /// feature flag on, it may instead be a collection that can hold system objects. An empty
        /// collection is replaced by a new sequence with the requested capacity. Otherwise every
        /// existing item must come from the system structure, and they are copied into a larger
        /// sequence. For example, with capacity 3 and 2 existing system items, the new sequence is
        /// created with capacity 5.
        /// </summary>
        internal override void InitializeCollectionDuringLoad
                (CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata ) {
                if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly){
                    _metadata.IsReadOnly.MustBeTrue();
                } else {
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }
                if (_metadata.IsEmpty()) {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata
                        >(this, MetadataCollectionMetadata, capacity);
                }
                else {
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                    var oldMetadata = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata
                        >(this, MetadataCollectionMetadata, capacity + oldMetadata.Count);
                    _metadata.AddAll(oldMetadata);
                }
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
        
        /// <summary>
        /// The expression slot counts as empty exactly when ValueExpression is null.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex){
            if (collectionIndex == CollectionIndex.Metadata ) { return Metadata.IsEmpty(); }
            if (collectionIndex == ValueExpressionPropertyDescriptor.CollectionIndex) { 
                return ValueExpression == null;
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        #endregion
        
        #endregion
        
        #endregion

        #region Parent
        
        #region Child - Metadata
        
        #region AddChild

        
        /// <summary>
        /// Runs inside DoModelChangeAffectingScopeCaches, so scope caches are told about the
        /// change. Metadata is reassigned from Initialize through the private setter before each
        /// add. The child-added hook runs before the ChildCreated collection event.
        /// </summary>
        void IParent<AbstractMetadata
            >.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });
            
            OnAfterChildAdded(child);
            
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }
        #endregion

        #region RemoveChild

        
        /// <summary>
        /// The index is captured before removal because OnAfterChildRemoved needs the child's
        /// former position. Unlike AddChild, the collection event fires before the after-hook.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            var indexInParent = Metadata.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
            
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        #endregion

        #region OnChildUpdate
        
        /// <summary>
        /// A change inside a metadata child is reported as a ChildUpdated update of the metadata
        /// collection, carrying the original change details along.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        #endregion

        #region GetChildCollectionMetadata
        
        /// <summary>
        /// Metadata children always live in the single metadata collection.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }
        #endregion
        
        #region GetChildCollection
        
        /// <summary>
        /// The collection with this object's children of the metadata type.
        /// </summary>

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection
                (AbstractMetadata child)
        {
            // Returns the live collection whatever child is passed.
            return this.Metadata;
        }
        
        /// <summary>
        /// Any metadata kind maps to the metadata collection; other kinds are left to the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind is AbstractMetadataKind) { return MetadataCollectionMetadata; }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        
        #endregion
        
        #endregion

        #endregion

        #region Expression

        #region ValueExpression
        
        /// <summary>
        /// The value expression for the property
        /// </summary>

        public AbstractExpression ValueExpression { get { return _valueExpression; }}
        
        /// <summary>
        /// Sets the value of the value expression
        /// </summary>
        /// <param name="value"></param>
        public void SetValueExpression(string value) {
            // Works from expression text rather than an expression object. LoadPropertyAttributes
            // uses it when the expression was stored as an attribute.
            AbstractExpression.SetExpression(this, ValueExpressionPropertyDescriptor, value);
        }

        #endregion
        
        #region Get child collections

        #region Impl
        
        public sealed override IEnumerable<CollectionMetadata> Expressions
        { get {
            // The value expression is the only expression slot this object declares.
            yield return ValueExpressionCollectionMetadata;
        } }
        
        /// <summary>
        /// Returns the value expression only for the value expression's collection index; other
        /// indexes go to the base.
        /// </summary>
        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex) {
            if (expressionIndex == ValueExpressionPropertyDescriptor.CollectionIndex) {
                return ValueExpression;
            }
            return base.GetExpression(expressionIndex);
        }
        
        /// <summary>
        /// A child is routed here when its associated descriptor is the value-expression
        /// descriptor. The slot must be empty first. The expression is stored through
        /// SetValueExpression, which records undo and raises the update, and then the child-added
        /// hook runs.
        /// </summary>
        protected sealed override void AddExpression(AbstractExpression child) {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValueExpressionPropertyDescriptor) {
                ValueExpression.MustNotBeSet();
                SetValueExpression(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }
            base.AddExpression(child);
        }
        
        /// <summary>
        /// The slot must be filled first. Clearing goes through SetValueExpression with null. No
        /// after-removal hook is called here.
        /// </summary>
        protected sealed override void RemoveExpression(AbstractExpression child) {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValueExpressionPropertyDescriptor) {
                ValueExpression.MustBeSet();
                SetValueExpression(null, SetReason.PropertyChanged);
                return;
            }
            base.RemoveExpression(child);
        }
        
        /// <summary>
        /// Expressions tied to the value-expression descriptor belong to
        /// ValueExpressionCollectionMetadata; anything else is resolved by the base.
        /// </summary>
        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValueExpressionPropertyDescriptor) {
                return ValueExpressionCollectionMetadata;
            }
            return base.GetExpressionCollectionId(child);
        }
        
        #endregion
        #endregion

        #region Required Expression Types
        
        #region Impl
        
        /// <summary>
        /// Both branches assign result. A Structure property requires the runtime type of its
        /// expression property, taken through a cast to IExpressionProperty. Every other property
        /// type takes the plugin Property's GetRequiredTypes, wrapped for the owning eSpace.
        /// </summary>
        private void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result) {
            switch (PropertyType) {
                case PropertyType.Structure:
                    result = new RequiredTypes(OwnerESpace, new[] { ((global::BridaNia.Model.Plugins.Model.IExpressionProperty)Property).RuntimeType.AsTypeKind() });
                    break;
                default:
                    result = new RequiredTypes(OwnerESpace, Property.GetRequiredTypes());
                    break;
            }
        }
        
        /// <summary>
        /// The initial value is RequiredTypes.Any for the value expression and the base result for
        /// any other descriptor. The override call then assigns result in both of its branches, so
        /// the returned types come from the plugin Property.
        /// </summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
            var result = exprProperty.AsPropertyDescriptor == ValueExpressionPropertyDescriptor
                ? RequiredTypes.Any
                : base.GetRequiredExpressionTypes(exprProperty);
            GetRequiredExpressionTypesOverride(exprProperty, ref result);
            return result;
        }
        
        #endregion
        #endregion

        #endregion
    }

    public sealed partial class CustomProperty: AbstractObject, 
                                                ICustomProperty, 
                                                IReferenceableElement,
                                                IObjectWithPropertiesReferedByName
    {
        /// <summary>
        /// These static caches are shared by every CustomProperty. PropertyCollection fills them
        /// lazily under a type-wide lock.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        
        #region Create
        
        /// <summary>
        /// Creates a new instance of CustomProperty.
        /// </summary>
        /// <param name="parent">The CustomProperty's parent node.</param>
        /// <param name="propertyName">The name of the property.</param>
        

        public CustomProperty
            (Variables.CustomActionInput parent
            , string propertyName
            )
        : this
            ((IParent<CustomProperty
            >)parent
            ,propertyName
            )
        {}
        
        /// <summary>
        /// Each typed overload casts its parent to IParent&lt;CustomProperty&gt; and delegates to
        /// the general constructor. The parent types match the kinds accepted by
        /// Kind.IsAllowedInKind, so a new parent kind needs both an overload and an entry there.
        /// </summary>
        public CustomProperty
            (Variables.CustomActionOutput parent
            , string propertyName
            )
        : this
            ((IParent<CustomProperty
            >)parent
            ,propertyName
            )
        {}
        
        public CustomProperty
            (CustomEntityAttribute parent
            , string propertyName
            )
        : this
            ((IParent<CustomProperty
            >)parent
            ,propertyName
            )
        {}
        
        public CustomProperty
            (CustomStructureAttribute parent
            , string propertyName
            )
        : this
            ((IParent<CustomProperty
            >)parent
            ,propertyName
            )
        {}
        
        public CustomProperty
            (CustomEntity parent
            , string propertyName
            )
        : this
            ((IParent<CustomProperty
            >)parent
            ,propertyName
            )
        {}
        
        public CustomProperty
            (CustomStructure parent
            , string propertyName
            )
        : this
            ((IParent<CustomProperty
            >)parent
            ,propertyName
            )
        {}
        
        public CustomProperty
            (CustomClient parent
            , string propertyName
            )
        : this
            ((IParent<CustomProperty
            >)parent
            ,propertyName
            )
        {}
        
        public CustomProperty
            (CustomService parent
            , string propertyName
            )
        : this
            ((IParent<CustomProperty
            >)parent
            ,propertyName
            )
        {}
        
        public CustomProperty
            (CustomAction parent
            , string propertyName
            )
        : this
            ((IParent<CustomProperty
            >)parent
            ,propertyName
            )
        {}
        
        public CustomProperty
            (Flows.AbstractCustomActionFlow parent
            , string propertyName
            )
        : this
            ((IParent<CustomProperty
            >)parent
            ,propertyName
            )
        {}
        
        public CustomProperty
            (WebWidgets.CustomWidget parent
            , string propertyName
            )
        : this
            ((IParent<CustomProperty
            >)parent
            ,propertyName
            )
        {}
        public CustomProperty
            (NRWebWidgets.CustomWidget parent
            , string propertyName
            )
        : this
            ((IParent<CustomProperty
            >)parent
            ,propertyName
            )
        {}
        /// <summary>
        /// The constructor the typed ones above delegate to: the name is set through PropertyName, so the change is
        /// recorded for undo, and before OnAfterInit, which builds the descriptors from it.
        /// </summary>
        public CustomProperty(IParent<CustomProperty> parent, string propertyName)
            : base(parent.AsAbstractObject)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // The lock is held while the name is assigned and OnAfterInit builds the descriptors.
            // The finally block releases it even if initialization throws.
            EnterWriteLock();
            try
            {
                PropertyName = propertyName;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Initializes a new instance of CustomProperty with the given object key.
        /// </summary>
        /// <param name="key">The object's key.</param>
        private CustomProperty(ObjectKey key)
            : base(key)
        {
            // Only the metadata placeholder is set. The name and descriptors arrive later, through
            // LoadCriticalPropertyAttributes when loading or through MergeRegularProperties when
            // merging.
            _metadata = Collections.EmptySequence<AbstractMetadata
                >();
        }

        #endregion
        
        #region Serialize
        /// <summary>
        /// Descriptors are rebuilt once every field has been read, so they match the deserialized
        /// name.
        /// </summary>
        private void ExtraDeserialize(IUndoDeserializer reader){
            CommonBehaviors.InitializePropertyDescriptors();
        }

        ///<summary> Deserializes the instance from a deserializer which is located in a undo/redo context. </summary>
        public CustomProperty(IUndoDeserializer reader)
            : base(reader)
        {
            // Fields are read in the same order Serialize writes them: name, plain value,
            // PreviousValue, expression, metadata. Exactly one of value and expression is read,
            // depending on IsExpressionCustomProperty.
            _metadata = Collections.EmptySequence<AbstractMetadata
                >();

            reader.Read(out _propertyName);
            if (!IsExpressionCustomProperty) { reader.ReadObject(out _value); }
            reader.Read(out _previousValueValue);
            if (IsExpressionCustomProperty) { reader.Read(out _valueExpression); }
            reader.Read(out _metadata);
            // A null metadata sequence is replaced by the empty placeholder, so later calls such
            // as IsEmpty, Count and Initialize have an object to work on.
            if (_metadata == null) { _metadata = Collections.EmptySequence<AbstractMetadata
                >(); }

            ExtraDeserialize(reader);
        }
        
        #region Impl
        
        /// <summary>
        /// Each field is written only if the writer asks for its metadata. The plain value and the
        /// expression are mutually exclusive, by the same IsExpressionCustomProperty test the
        /// deserializer uses.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(PropertyNamePropertyMetadata)) { writer.Write(_propertyName); }
            if (writer.ShouldSerialize(ValuePropertyMetadata) && !IsExpressionCustomProperty) { writer.WriteObject(_value); }
            if (writer.ShouldSerialize(PreviousValueValuePropertyMetadata)) { writer.Write(_previousValueValue); }
            if (writer.ShouldSerialize(ValueExpressionPropertyMetadata) && IsExpressionCustomProperty) { writer.Write(_valueExpression); }
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) { writer.Write(Metadata); }
        }
        #endregion
        #endregion
        
        #region LoadPropertyAttributes
        
        /// <summary>
        /// The value is assigned straight to the field, so none of SetValue's steps run here: no
        /// undo record, no referer links, no text normalization. An expression stored as an element
        /// is loaded later by InnerLoadChildren. An expression stored as an attribute is parsed
        /// from its string inside ExecuteDuringLoadOrImport.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            _value = loader.GetObject(this, ValuePropertyMetadata, GetPropertyType(ValuePropertyMetadata), IsMandatory);
            _previousValueValue = loader.GetPreviousValue(PreviousValueValuePropertyMetadata);
            if (!loader.LoadExpressionOrSQLExpressionAsElement(ValueExpressionPropertyMetadata)) {
                ExecuteDuringLoadOrImport(() =>
                    SetValueExpression(loader.GetString(ValueExpressionPropertyMetadata)));
            }
        }
        #endregion

        #region LoadCriticalPropertyAttributes
        
        private void ExtraLoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
            CommonBehaviors.InitializePropertyDescriptors();
        }
        /// <summary>
        /// Only the name is read at this stage, and then the descriptors are built from it. These
        /// are the descriptors that GetPropertyType and IsMandatory read when
        /// LoadPropertyAttributes runs.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
            base.LoadCriticalPropertyAttributes(loader);
            _propertyName = loader.GetString(PropertyNamePropertyMetadata);
            ExtraLoadCriticalPropertyAttributes(loader);
        }
        #endregion

        #region Save
        
        #region SavePropertyAttributes
        
        /// <summary>
        /// The value attribute is written together with the PreviousValue metadata. The separate
        /// PreviousValue attribute is written only when the value is null. Here the expression is
        /// written as an attribute only when the saver does not store it as an element, which is
        /// the opposite of SaveChildren.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, PropertyNamePropertyMetadata)) { saver.AddAttribute(PropertyNamePropertyMetadata, _propertyName); }
            if (saver.ShouldSave(this, ValuePropertyMetadata)) { saver.AddAttribute(this, ValuePropertyMetadata, _value, GetPropertyType(ValuePropertyMetadata), IsMandatory, PreviousValueValuePropertyMetadata); }
            if (saver.ShouldSave(this, PreviousValueValuePropertyMetadata) && _previousValueValue != null && _value == null) { saver.AddAttribute(PreviousValueValuePropertyMetadata, _previousValueValue); }
            if (!saver.SaveExpressionOrSQLExpressionAsElement(ValueExpressionPropertyMetadata) && saver.ShouldSave(this, ValueExpressionPropertyMetadata)) { saver.AddAttribute(ValueExpressionPropertyMetadata, _valueExpression); }
        }
        #endregion

        #region SaveChildren
        
        #region Impl
        
        /// <summary>
        /// Mirrors the save side. The expression is loaded as a child element only when the format
        /// stores it that way, and metadata children only when the loader asks for them.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if (loader.LoadExpressionOrSQLExpressionAsElement(ValueExpressionPropertyMetadata)) {
                loader.LoadChildren(this, ValueExpressionPropertyDescriptor.CollectionIndex);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata)) { loader.LoadChildren(this, CollectionIndex.Metadata); }
        }
        
        /// <summary>
        /// Writes the expression as a child element under the same condition that
        /// SavePropertyAttributes uses to skip it, and writes all metadata children with their
        /// count.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.SaveExpressionOrSQLExpressionAsElement(ValueExpressionPropertyMetadata)
                    && saver.ShouldSave(this, ValueExpressionPropertyMetadata)) {
                saver.SaveChild(ValueExpressionPropertyMetadata, ValueExpressionPropertyDescriptor.CollectionIndex, ValueExpression);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) { saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count); }
        }
        #endregion
        #endregion

        #endregion

        #region References

        #region ReplaceReferences
        
        #region Impl
        
        /// <summary>
        /// Acts only on a reference property whose current value equals previousObject. The
        /// ReferenceReplaced reason matters: if newObject is null, SetValue keeps the old target's
        /// name as a PreviousValue.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            base.ReplaceReferences(previousObject, newObject);
            if (IsReferenceCustomProperty && _value != null && Equals(previousObject, _value)) { SetValue(newObject, SetReason.ReferenceReplaced); }
        }
        #endregion
        #endregion

        #region CleanupReferences
        
        #region Impl
        
        /// <summary>
        /// Requires change tracking to be off. The field is cleared directly, so no undo record is
        /// made, no referer link is removed and no PreviousValue is created.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject) {
            base.CleanupReferences(previousObject);
            OwnerESpace.TrackChanges.MustBeFalse();
            if (IsReferenceCustomProperty && _value != null && previousObject == _value) { _value = null; }
        }
        #endregion
        #endregion

        #region ReferedObjects

        #region Impl
        
        /// <summary>
        /// Adds the current value to the base's referred objects, but only for a reference property
        /// with a non-null value.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                foreach (AbstractObject obj in base.ReferedObjects) { yield return obj; }
                if (IsReferenceCustomProperty && _value != null) { yield return (AbstractObject)_value; }
            }
        }
        #endregion
        #endregion

        #region IObjectWithPropertiesReferedByName
        
        /// <summary>
        /// Acts only when there is a PreviousValue whose name equals the renamed object's new name,
        /// ignoring case. The value is restored only if the name used in the reference also matches
        /// and both validity checks pass; the method then returns true. In that branch, any
        /// rejection returns false. When there is no PreviousValue, or the names differ, it returns
        /// true.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
            var hasAnotherPropertyToRebound = true;
            var renamedObjectNameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            var renamedObjectName = renamedObj.AsAbstractObject.Name;
            
            if (PreviousValueValue != null
                && renamedObjectName.EqualsIgnoreCase(PreviousValueValue.PreviousName))
            {
                var val = renamedObj;
                if (renamedObj == null) {
                    hasAnotherPropertyToRebound = false;
                } 
                else if (
                    renamedObjectNameUsedInReference.EqualsIgnoreCase(PreviousValueValue.PreviousNameUsedInReference) 
                    && ReferedByNameValuePropertyDescriptor.IsValid(this, renamedObj)
                    && IsValidValueForPropertyRebind(ReferedByNameValuePropertyDescriptor, renamedObj)
                )
                {
                    // Assigning a non-null Value already clears PreviousValueValue inside
                    // SetValue, so the next line finds it null and does nothing.
                    Value = val;
                    PreviousValueValue = null;
                } 
                else {
                    hasAnotherPropertyToRebound = false;
                }
            }
            return hasAnotherPropertyToRebound;
        }

        /// <summary>
        /// Yields at most one name: the PreviousValue's, while a reference is unresolved.
        /// </summary>
        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                if (PreviousValueValue != null)
                {
                    yield return PreviousValueValue.PreviousName;
                }
            }
        }
        #endregion

        #endregion

        #region Merge

        #region CallEventsForMergedProperties
        
        /// <summary>
        /// After a merge, an update is raised for each property the merge set.
        /// InnerOnPropertyUpdate then reacts, for example by rebuilding descriptors after a name
        /// change.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(PropertyNamePropertyMetadata)) { OnPropertyUpdate(PropertyNamePropertyMetadata); }
            if (wasSet(ValuePropertyMetadata)) { OnPropertyUpdate(ValuePropertyMetadata); }
            if (wasSet(PreviousValueValuePropertyMetadata)) { OnPropertyUpdate(PreviousValueValuePropertyMetadata); }
            if (wasSet(ValueExpressionPropertyMetadata)) { OnPropertyUpdate(ValueExpressionPropertyMetadata); }
        }
        #endregion
        
        #region MergeRegularProperties
        
        #region Impl
        
        /// <summary>
        /// Order matters. The PreviousValue and the name are merged first, and the descriptors are
        /// rebuilt before the value is touched. SetValue depends on the descriptors for
        /// IsReferenceCustomProperty and for the change field's type.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            var foreignObj = (CustomProperty)Match.ForeignObject;

            if (Match.SkipProperty(PreviousValueValuePropertyMetadata)) {
                skippedProperties.Add(PreviousValueValuePropertyMetadata);
            } else {
                SetPreviousValueValue(foreignObj.PreviousValueValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PropertyNamePropertyMetadata)) {
                skippedProperties.Add(PropertyNamePropertyMetadata);
            } else {
                SetPropertyName(foreignObj.PropertyName, SetReason.Merge);
            }
            CommonBehaviors.InitializePropertyDescriptors();
            if (Match.SkipProperty(ValuePropertyMetadata)) {
                skippedProperties.Add(ValuePropertyMetadata);
                return;
            }
            // A foreign value that is not a model object, such as text or a number, is copied as
            // is.
            var valueAsAbstractObject = foreignObj.Value as AbstractObject;
            if (valueAsAbstractObject == null) {
                SetValue(foreignObj.Value, SetReason.Merge);
                return;
            }
            // A foreign object is mapped to its local counterpart, and a zombie counterpart is
            // treated as missing. If a named referable target has no counterpart, its name becomes
            // the PreviousValue, and SetValue with null and reason Merge leaves that PreviousValue
            // in place. A found counterpart clears it.
            var local = valueAsAbstractObject == null ? null : MatchTree.ForeignToLocal(valueAsAbstractObject);
            if (local != null && local.IsZombie) local = null;
            if (local == null && valueAsAbstractObject != null && valueAsAbstractObject is IReferedByName)
            {
                var valueAsReferedByName = (IReferedByName) valueAsAbstractObject;
                if (!StringUtils.IsEmpty(valueAsReferedByName.AsAbstractObject.Name))
                    PreviousValueValue = new PreviousValue(this, valueAsReferedByName);
            }
            SetValue(local, SetReason.Merge);
        }
        #endregion
        #endregion

        #region MergeExpressionsAndSQLExpressions
        
        #region Impl
        
        /// <summary>
        /// Skipped entirely when the match says so for this expression. Otherwise the foreign
        /// expression is copied with objects inside it translated to local ones. The match link is
        /// then carried over, with its LocalObject pointed at the new local expression, so later
        /// merge steps pair the two.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            var foreignObj = (CustomProperty)Match.ForeignObject;

            if (Match.SkipProperty(ValueExpressionPropertyMetadata, foreignObj?.ValueExpression)) {
                skippedProperties.Add(ValueExpressionPropertyMetadata);
                return;
            }
            AbstractExpression.SetExpression(this, ValueExpressionPropertyDescriptor, foreignObj.ValueExpression, obj => MatchTree.ForeignToLocal(obj));
            if (foreignObj.ValueExpression != null) {
                ValueExpression.Match = foreignObj.ValueExpression.Match;
                ValueExpression.Match.LocalObject = ValueExpression;
            }
        }
        #endregion
        #endregion

        #endregion

        #region TextResources
        #region Impl
        
        /// <summary>
        /// The expression's text resources are visited only when the kind reports that this
        /// expression has translation resources as a property text resource.
        /// </summary>
        internal override void ApplyToTextResources(VisitTextResource action) {
            base.ApplyToTextResources(action);
            if (ValueExpression != null
                && this.AbstractObjectKind.HasTranslationResources
                    (this, TextResourceType.Property, "ValueExpression", ValueExpression))
            ValueExpression.ApplyToTextResources(action);
        }
        #endregion
        #endregion

        #region Scope
        
        #region AsScopeEntry
        
        /// <summary>
        /// Scope lookups from inside this property go through a CustomPropertyScopeEntry wrapping
        /// this object.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new CustomPropertyScopeEntry(parent, context, this);
        }
        #endregion

        #region CreateScope
        
        /// <summary>
        /// The top-level scope cache is the nested cache below.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new CustomPropertyScopeCache(this);
        }
        #endregion
        
        /// <summary>
        /// For a Lambda property, the scope does not chain to the parent: GetParent returns null,
        /// and AddExtraEntries supplies the lambda's parameter and the builtin functions instead.
        /// Every other property type uses the base scope.
        /// </summary>
        private class CustomPropertyScopeCache : AbstractObjectScopeCache {
            private CustomProperty Owner { get { return (CustomProperty)owner; } }

            public override ScopeCache GetParent(AbstractObject context, PropertyDescriptor property) {
                if (Owner.PropertyType == PropertyType.Lambda) return null;
                return base.GetParent(context, property);
            }

            protected override void AddExtraEntries()
            {
                base.AddExtraEntries();

                // If the lambda parameter is a record, each of its attributes is added to scope by
                // name. Any other parameter type is reachable under the name "Value" as a runtime
                // property of that type.
                if (Owner.PropertyType == PropertyType.Lambda)
                {
                    var expressionPropertyDescriptor = (ILambdaExpressionPropertyDescriptor)Owner.ValueExpressionPropertyDescriptor;
                    var paramType = expressionPropertyDescriptor.GetParameterType(Owner);
                    if (paramType is AbstractRecord record)
                    {
                        record.GetAttributes().Apply(attribute => Add((IReferedInScope)attribute));
                    }
                    else
                    {
                        var name = "Value";
                        Add(name, ScopeLookupKind.NotFunction,
                            (parent, context) =>
                                new RuntimeProperty(null, context, name, false, paramType),
                            true);
                    }

                    // Every builtin function is added. In the new runtime they use a lookup kind
                    // that does not fall back to properties.
                    BuiltinFunctions.Functions.Apply(fn => {
                        Add(fn.Name, Owner.OwnerESpace.IsNewRuntime ? ScopeLookupKind.FunctionAndNoPropertyFallback : ScopeLookupKind.Function, fn.Constructor, true);
                    });
                }
            }

            public CustomPropertyScopeCache(CustomProperty owner)
                : base(owner)
            { }

            /// <summary>
            /// Adds nothing beyond the base entries; lambda entries come from AddExtraEntries.
            /// </summary>
            protected override void AddEntries() {
                base.AddEntries();
            }
        }
        
        /// <summary>
        /// Wraps this property as a scope entry with no behavior of its own beyond the base entry.
        /// </summary>
        private class CustomPropertyScopeEntry : AbstractObjectScopeEntry {
            private CustomProperty Owner {
                get { return (CustomProperty)OwnerObject; }
            }
            public CustomPropertyScopeEntry(ScopeEntry parent, AbstractObject context, CustomProperty owner) : base(parent, context, owner) {
            }
        }
        #endregion

        #region RefreshState
        
        /// <summary>
        /// Runs only after import or merge, and only while a PreviousValue exists on a live object.
        /// A value the descriptor still accepts makes the PreviousValue unnecessary. Otherwise a
        /// value is looked up from the PreviousValue. If none is found, the PreviousValue is
        /// registered as an unresolved named reference so that Rebind can restore it later.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (reason != RefreshReason.ImportedObject && reason != RefreshReason.MergedObject) {
                return;
            }
            if (PreviousValueValue == null || IsZombie) {
                return;
            }
            // Casts the current value to IReferedByName before checking it.
            if (Value != null && ReferedByNameValuePropertyDescriptor.IsValid(this, (IReferedByName)Value)) {
                PreviousValueValue = null;
                return;
            }
            Value = ReferedByNameValuePropertyDescriptor.GetValueByPreviousValue(this, PreviousValueValue);
            if (Value == null) {
                OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, PreviousValueValue);
                return;
            }
            PreviousValueValue = null;
        }
        
        #endregion

        #region Conversions

        #region FromCustomPropertyToReferenceCustomPropertyConversion
        
        /// <summary>
        /// Registers the conversion from this kind to the reference-custom-property kind. The class
        /// below registers the reverse direction.
        /// </summary>
        public sealed class FromCustomPropertyToReferenceCustomPropertyConversion: FromReferenceableElementToReferenceElementConversion<FromCustomPropertyToReferenceCustomPropertyConversion> {

            public override AbstractObjectKind SourceKind { get { return CustomProperty.Kind.Instance; } }
            
            public override AbstractObjectKind TargetKind { get { return ReferenceCustomProperty.Kind.Instance; } }
        }
        #endregion
        
        #region FromReferenceCustomPropertyToCustomPropertyConversion
        
        public sealed class FromReferenceCustomPropertyToCustomPropertyConversion: AutoRegistryKindConversion<FromReferenceCustomPropertyToCustomPropertyConversion> {

            public override AbstractObjectKind SourceKind { get { return ReferenceCustomProperty.Kind.Instance; } }
            
            public override AbstractObjectKind TargetKind { get { return CustomProperty.Kind.Instance; } }
        }
        #endregion
        #endregion

        #region PropertyCollection

        #region Impl

        /// <summary>
        /// Built once and kept in a static field, so later calls on any instance return the same
        /// list: name, value, expression and a wrapper for the metadata children.
        /// </summary>
        protected override List<IPropertyDescriptor
            > SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>
                        { PropertyNamePropertyDescriptor
                        , ValuePropertyDescriptor
                        , ValueExpressionPropertyDescriptor
                        , new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                         };
                }
                return specificProperties;
            }
        }

        
        /// <summary>
        /// Built once under a lock on the type. inheritedProperties is always an empty list here,
        /// so the result is the specific properties reordered by CustomizePropertiesOrder.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(CustomProperty))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        
        #endregion
        
        #endregion

        #region Kind
        /// <summary>
        /// Kind-level facts about custom properties: how they are created, where they may live, and
        /// what is copied and documented.
        /// </summary>
        public sealed class Kind: AbstractObjectKind<Kind>, IIntermediateObjectKind {

            #region GetPropertyGroup

            /// <summary>
            /// Custom properties report no property group, and GroupIsPartOfName is false.
            /// </summary>
            string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj) {
                return null;
            }

            bool IIntermediateObjectKind.GroupIsPartOfName {
                get { return false; }
            }
            
            #endregion
            
            #region GetKindToCreateForEmptyProperty
            
            /// <summary>
            /// An empty expression property defers to the parent's kind. An image property under a
            /// parent that behaves as an image widget descriptor gets an Image kind. Everything
            /// else goes to the base.
            /// </summary>
            public override AbstractObjectKind GetKindToCreateForEmptyProperty(AbstractObject owner, PropertyDescriptor prop) {
                var parent = owner.GetParent();
                var propType = prop.PropertyType;
                if (propType == PropertyType.Expression) return parent.AbstractObjectKind.GetKindToCreateForEmptyProperty(owner, prop);
                if (parent.BehavesAs<IImageWidgetDescriptor>() && propType == PropertyType.Image) {
                    return AbstractImageKind<Image.Kind>.Instance;
                }
                return base.GetKindToCreateForEmptyProperty(owner, prop);
            }
            #endregion

            /// <summary>
            /// TagName, DisplayName and DocName are all the literal "CustomProperty".
            /// </summary>
            public override string TagName { get { return "CustomProperty"; } }
            
            public override string DisplayName { get { return "CustomProperty"; } }
            
            public override bool ExcludeFromAutoDoc { get { return true; } }
            
            #region CreateInstance

            
            /// <summary>
            /// Loading and merging both create the object through the key-only constructor, which
            /// leaves the name unset until later loading or merge steps fill it.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new CustomProperty(key);
            }
            
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new CustomProperty(key);
            }

            
            /// <summary>
            /// The base check must pass and the parent kind must be one of those listed. The list
            /// matches the typed constructors above.
            /// </summary>
            public sealed override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) 
                && parentKind is 
                    Variables.CustomActionInput.Kind 
                    or Variables.CustomActionOutput.Kind
                    or CustomEntityAttribute.Kind
                    or CustomStructureAttribute.Kind
                    or CustomEntity.Kind
                    or CustomStructure.Kind
                    or CustomClient.Kind
                    or CustomService.Kind
                    or CustomAction.Kind
                    or Flows.AbstractCustomActionFlowKind
                    or WebWidgets.CustomWidget.Kind
                    or NRWebWidgets.CustomWidget.Kind;
            }
            #endregion

            #region Auto Doc
            public override string DocName { get { return "CustomProperty"; } }

            public override bool DocSummary { get { return true; } }
            #endregion

            #region Partitioning And SoftwareUnitClass
            
            /// <summary>
            /// Every custom property is classed as an extension point for partitioning.
            /// </summary>
            public sealed override SoftwareUnitClass SoftwareUnitClass {
                get { return SoftwareUnitClass.ExtensionPoint; }
            }
            
            #endregion
            
            #region AvailableCopyMergeProperties
            
            /// <summary>
            /// Only the name pair is offered for copy and merge here; the value and expression are
            /// handled by the merge methods on the instance.
            /// </summary>
            public sealed override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>
                 Properties
                                {
                get {
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>
                (CustomProperty.PropertyNamePropertyDescriptor
                , CustomProperty.PropertyNamePropertyMetadata)
                ;
                }
            }
            
            /// <summary>
            /// Custom properties declare no runtime properties.
            /// </summary>
            public sealed override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                { get { return Enumerable.Empty<Triplet<string, bool, string>>(); }}
            
            #endregion

            #region ChildCollections
            
            /// <summary>
            /// Lists only the metadata collection, unlike the instance's ChildCollections, which
            /// also includes text resources and the value expression.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Children
            { get {
                yield return CustomProperty.MetadataCollectionMetadata;
                
                yield break;
            } }
            #endregion
        }
        #endregion
    }
}
