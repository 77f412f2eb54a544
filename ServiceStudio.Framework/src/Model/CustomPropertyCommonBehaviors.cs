/*
 * Gives a custom property its shared behavior. It finds the property's definition by name in the
 * parent custom object's descriptor, and falls back to one shared MissingProperty when none is
 * found. InitializePropertyDescriptors then builds the owner's value, value-expression and
 * previous-value descriptors, choosing their shapes from the definition's type. EffectiveValue
 * sends reads and writes to the plain value or the expression text. For built-in properties it
 * sends them instead to the parent's own descriptor. The definition, the dummy descriptor and the
 * built-in descriptor are all cached lazily and never cleared here.
 */
using System;
using System.Linq;

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Expressions;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using System.ComponentModel;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Keys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model
{
    internal partial class CustomPropertyCommonBehaviors<CustomPropertyType>
        where CustomPropertyType : AbstractObject, CustomPropertyCommonBehaviors<CustomPropertyType>.ICustomProperty, IObjectWithPropertiesReferedByName
    {
        /// <summary>
        /// What the common behaviors need from the custom property that owns them: its value, expression and
        /// previous-value slots, with their descriptors (set here) and metadata.
        /// </summary>
        internal interface ICustomProperty : ServiceStudio.Model.Interfaces.ICustomProperty
        {
            /// <summary>
            /// Set once by InnerSetPropertyDescriptors, which asserts this and the expression
            /// descriptor are still unset.
            /// </summary>
            PropertyDescriptor ValuePropertyDescriptor { get; set; }
            PropertyMetadata ValuePropertyMetadata { get; }
            ExpressionPropertyDescriptor<CustomPropertyType> ValueExpressionPropertyDescriptor { get; set; }
            PropertyMetadata ValueExpressionPropertyMetadata { get; }
            PreviousValuePropertyDescriptor<CustomPropertyType> PreviousValuePropertyDescriptor { get; set; }
            PropertyMetadata PreviousValuePropertyMetadata { get; }
            PreviousValue PreviousValue { get; set; }
            object Value { get; set; }
            AbstractExpression ValueExpression { get; }
            /// <summary>
            /// Expression descriptors turn an assigned expression into text with GetText and pass
            /// it here; EffectiveValue also passes null here to clear the expression.
            /// </summary>
            void SetValueExpression(string value);
            /// <summary>
            /// Run by the undo cache-invalidation operation that InitializePropertyDescriptors
            /// registers for the owner.
            /// </summary>
            void InitializeCommonBehaviors();
        }

        /// <summary>
        /// The placeholder definition of every custom property whose definition cannot be found.
        /// </summary>
        internal static readonly Property MissingProperty;

        private readonly CustomPropertyType OwnerCustomProperty;
        /// <summary>
        /// Copied from PluginPropertyInfo.DependencyGetter when the descriptors are built;
        /// DependsOn returns null while it is unset.
        /// </summary>
        private Func<ServiceStudio.Model.Interfaces.ICustomProperty> dependencyGetter;
        /// <summary>
        /// Holds either the resolved definition or MissingProperty, but only once the owner has a
        /// non-empty name.
        /// </summary>
        private Property propertyCache;
        private ReferedByNamePropertyDescriptor<CustomPropertyType, IReferedByName> dummyReferedByNameDescriptor;
        /// <summary>
        /// Stays null when no matching parent descriptor is found, so each call looks again until
        /// one is found.
        /// </summary>
        private PropertyDescriptors.PropertyDescriptor placeholderRealDescriptorCache;
        /// <summary>
        /// The same collection index is passed to every kind of value-expression descriptor built
        /// below.
        /// </summary>
        private const ushort ValueExpressionCollectionIndex = 199;

        public CustomPropertyCommonBehaviors(CustomPropertyType property)
        {
            OwnerCustomProperty = property;
        }

        /// <summary>
        /// With an empty name this returns MissingProperty without caching it, so a later lookup
        /// can still succeed once a name is set. Otherwise it looks the name up in the parent
        /// custom object's descriptor. A miss caches MissingProperty for good, so definitions added
        /// to the descriptor later are not seen.
        /// </summary>
        internal Property Property
        {
            get
            {
                if (propertyCache == null)
                {
                    if (StringUtils.IsEmpty(OwnerCustomProperty.Name))
                    {
                        return CustomPropertyCommonBehaviors<CustomPropertyType>.MissingProperty;
                    }

                    // The cast needs the parent to implement ICustomObject; it throws otherwise.
                    var customObject = ((ServiceStudio.Model.Interfaces.ICustomObject)OwnerCustomProperty.GetParent()).GetCustomObjectDescriptor();
                    AbstractProperty? descriptor = null;
                    if (customObject != null &&
                        customObject.PropertiesDictionary.TryGetValue(OwnerCustomProperty.Name, out descriptor))
                    {
                        propertyCache = (Property)descriptor;
                    }
                    else
                    {
                        propertyCache = CustomPropertyCommonBehaviors<CustomPropertyType>.MissingProperty;
                    }
                }

                return propertyCache;
            }
        }

        /// <summary>
        /// A reference check, so it is true for an unnamed owner and for a name not found in the
        /// descriptor.
        /// </summary>
        internal bool IsUnknown => Property == CustomPropertyCommonBehaviors<CustomPropertyType>.MissingProperty;

        /// <summary>
        /// The getter runs on every read and looks the sibling up again, so renames and removals
        /// show up at once.
        /// </summary>
        internal ServiceStudio.Model.Interfaces.ICustomProperty? DependsOn { get => dependencyGetter?.Invoke(); }

        /// <summary>
        /// Every type check below derives from the definition's UnderlyingType, so an unknown
        /// property reports the type of the MissingProperty StringProperty.
        /// </summary>
        public BridaNia.MetaModel.Enumerations.PropertyType PropertyType =>
            Property.UnderlyingType.AsPropertyType();

        public bool IsExpressionCustomProperty => PropertyType.IsExpression();

        public bool IsReferenceCustomProperty => PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference;

        public bool IsBuiltInProperty => Property.UnderlyingType == BridaNia.Model.Plugins.PropertyType.BuiltInProperty;

        /// <summary>
        /// The ExpressionValueOpt type lookup below uses this on a dependency to read whichever
        /// slot holds its real value.
        /// </summary>
        public PropertyDescriptor EffectiveValuePropertyDescriptor =>
            !IsExpressionCustomProperty
            ? OwnerCustomProperty.ValuePropertyDescriptor
            : OwnerCustomProperty.ValueExpressionPropertyDescriptor;

        /// <summary>
        /// For reference properties this casts the value descriptor, which assumes the mapper built
        /// a ReferedByName descriptor. Other properties get an inert dummy whose getters return
        /// null and whose setters do nothing. The dummy exists because the previous-value
        /// descriptor always needs one.
        /// </summary>
        public ReferedByNamePropertyDescriptor<CustomPropertyType, IReferedByName> ReferedByNameValuePropertyDescriptor
        {
            get
            {
                if (IsReferenceCustomProperty)
                {
                    return (ReferedByNamePropertyDescriptor<CustomPropertyType, IReferedByName>)OwnerCustomProperty.ValuePropertyDescriptor;
                }
                
                if (dummyReferedByNameDescriptor == null)
                {
                    // The dummy reuses the previous-value name and type, since none of its
                    // accessors ever touch real data.
                    var info = CustomPropertyCommonBehaviors<CustomPropertyType>.GetPropertyInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousValueValue", "PreviousValueValue", optional: false);
                    dummyReferedByNameDescriptor = new(
                        info,
                        obj => null,
                        obj => null,
                        (obj, val) => { },
                        obj => null,
                        (obj, val) => { }
                        );
                }
                return dummyReferedByNameDescriptor;
            }
        }

        /// <summary>
        /// Fills the positional PropertyDescriptorInfo arguments, with the remaining nulls and
        /// flags fixed. By default the info is read-only, hidden and optional. The default value is
        /// captured in a lambda that returns the same object for every owner.
        /// </summary>
        private static PropertyDescriptorInfo GetPropertyInfo(BridaNia.MetaModel.Enumerations.PropertyType type, string name, string displayName, bool isReadOnly = true, bool userVisible = false, bool visibleInProperties = false, bool optional = true, object? defaultValue = null, bool isSynthesized = false)
        {
            return new PropertyDescriptorInfo(
                                type,
                                name,
                                displayName,
                                null,
                                null,
                                isReadOnly,
                                false,
                                isSynthesized,
                                userVisible,
                                visibleInProperties,
                                optional,
                                false,
                                obj => defaultValue,
                                null
                            );
        }

        /// <summary>
        /// Returns early for an unnamed owner and when both descriptors already exist, so repeated
        /// calls do nothing once descriptors are built.
        /// </summary>
        public void InitializePropertyDescriptors()
        {
            if (StringUtils.IsEmpty(OwnerCustomProperty.Name))
            {
                return;
            }

            if (OwnerCustomProperty.ValuePropertyDescriptor != null && OwnerCustomProperty.ValueExpressionPropertyDescriptor != null)
            {
                return;
            }

            // Registered with the undo system before any descriptor is assigned, so that
            // invalidating this cache runs InitializeCommonBehaviors on the owner again.
            ServiceStudio.Undo.Operations.CreateInvalidateCache<CustomPropertyType>(OwnerCustomProperty, ServiceStudio.Undo.Operations.CacheType.CustomPropertyCommonBehaviorsInitialization, (CustomPropertyType obj) => {
                obj.InitializeCommonBehaviors();
            });
            
            
            BridaNia.MetaModel.Enumerations.PropertyType propertyType = PropertyType;
            // Both slots are writable here, overriding GetPropertyInfo's read-only default.
            var isReadOnly = false;
            // A built-in property's slots are marked as synthesized.
            var isSynthesized = IsBuiltInProperty;
            PropertyDescriptorInfo previousValueInfo = GetPropertyInfo(
                BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue,
                "PreviousValueValue",
                "PreviousValueValue",
                visibleInProperties: false,
                optional: false,
                isSynthesized: isSynthesized
            );
            // For expression-typed definitions, Value becomes a hidden optional Text slot.
            // ValueExpression then carries the definition's type, visibility, mandatory flag and
            // default. The else branch does the reverse: ValueExpression is a hidden
            // ExpressionValue slot.
            if (IsExpressionCustomProperty)
            {
                InnerSetPropertyDescriptors(
                    GetPropertyInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Text,
                        "Value",
                        "Value",
                        isReadOnly,
                        visibleInProperties: false,
                        optional: true,
                        isSynthesized: isSynthesized
                    ),
                    GetPropertyInfo(
                        propertyType,
                        "ValueExpression",
                        "ValueExpression",
                        isReadOnly,
                        userVisible: true,
                        visibleInProperties: this.Property.IsShownInProperties,
                        optional: !this.Property.IsMandatory,
                        defaultValue: Property.DefaultValue,
                        isSynthesized: isSynthesized
                    ),
                    previousValueInfo
                );
            }
            else
            {
                InnerSetPropertyDescriptors(
                    GetPropertyInfo(
                        propertyType,
                        "Value",
                        "Value",
                        isReadOnly : isReadOnly,
                        userVisible: true,
                        visibleInProperties: this.Property.IsShownInProperties,
                        optional : !this.Property.IsMandatory,
                        defaultValue : Property.DefaultValue,
                        isSynthesized : isSynthesized
                    ),
                    GetPropertyInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.ExpressionValue,
                        "ValueExpression",
                        "ValueExpression",
                        isReadOnly,
                        isSynthesized : isSynthesized
                    ),
                    previousValueInfo
                );
            }
        }

        private void InnerSetPropertyDescriptors(PropertyDescriptorInfo valueInfo, PropertyDescriptorInfo expressionValueInfo, PropertyDescriptorInfo previousValueInfo)
        {
            DebugExtensions.MustNotBeSet(OwnerCustomProperty.ValuePropertyDescriptor, "ValuePropertyDescriptor");
            DebugExtensions.MustNotBeSet(OwnerCustomProperty.ValueExpressionPropertyDescriptor, "ValueExpressionPropertyDescriptor");
            // The value descriptor's factory is picked by the value type's name, with "object" as
            // the fallback and the owner's mandatory flag passed along.
            PropertyDescriptorPropertyMapper<CustomPropertyType>.MapperDelegate mapper = PropertyDescriptorPropertyMapper<CustomPropertyType>.Instance
                    .Map(valueInfo.PropertyType.GetTypeName(false, "object", OwnerCustomProperty.IsMandatory));
            Func<CustomPropertyType, PreviousValue?> previousGetter = obj => obj.PreviousValue;
            Action<CustomPropertyType, PreviousValue?> previousSetter = (obj, val) => { obj.PreviousValue = val; };
            // The dependency is kept by name only. The getter searches the parent's custom
            // properties on each call and returns null when none match. SingleOrDefault throws
            // when two siblings share the name.
            Property? dep = this.Property.Dependency;
            Func<ServiceStudio.Model.Interfaces.ICustomProperty?>? getterDependency = null;
            if (dep != null)
            {
                getterDependency = () => {
                    return (OwnerCustomProperty.GetParent() as ServiceStudio.Model.Interfaces.ICustomObject)!.GetCustomProperties().SingleOrDefault(prop => prop.Name == dep.Name);
                };
            }
            // Only reference properties give the plugin info previous-value accessors; others pass
            // nulls.
            var modelRefInfo = IsReferenceCustomProperty
                    ? new PluginPropertyInfo<CustomPropertyType>(previousGetter, previousSetter, Property.UnderlyingType, getterDependency)
                    : new PluginPropertyInfo<CustomPropertyType>(null, null, Property.UnderlyingType, getterDependency);
            this.dependencyGetter = modelRefInfo.DependencyGetter;
            OwnerCustomProperty.ValuePropertyDescriptor = mapper.Invoke(modelRefInfo, valueInfo, OwnerCustomProperty.ValuePropertyMetadata);
            // This must follow the value descriptor assignment, because for reference properties
            // ReferedByNameValuePropertyDescriptor casts the descriptor just set.
            OwnerCustomProperty.PreviousValuePropertyDescriptor = new PreviousValuePropertyDescriptor<CustomPropertyType>(previousValueInfo, o => o.PreviousValuePropertyMetadata, previousGetter, ReferedByNameValuePropertyDescriptor);
            
            switch (PropertyType)
            {
                case BridaNia.MetaModel.Enumerations.PropertyType.Variable:
                    // Variable, Style and default descriptors all store the expression as text
                    // through SetValueExpression.
                    OwnerCustomProperty.ValueExpressionPropertyDescriptor = new VariableExpressionPropertyDescriptor<CustomPropertyType>(expressionValueInfo, o => o.ValueExpressionPropertyMetadata, o => o.ValueExpression, (o, val) => o.SetValueExpression(val.GetText()), null, (CollectionIndex)ValueExpressionCollectionIndex, OwnerCustomProperty.ValueExpressionPropertyMetadata);
                    break;
                case BridaNia.MetaModel.Enumerations.PropertyType.Style:
                    // The extra function casts the parent to AbstractWidget to reach its Owner, so
                    // Style properties need a widget parent.
                    OwnerCustomProperty.ValueExpressionPropertyDescriptor = new ExpressionStylePropertyDescriptor<CustomPropertyType>(expressionValueInfo, o => o.ValueExpressionPropertyMetadata, o => o.ValueExpression, (o, val) => o.SetValueExpression(val.GetText()), null, (CollectionIndex)ValueExpressionCollectionIndex, OwnerCustomProperty.ValueExpressionPropertyMetadata, obj => ((AbstractWidget)obj.GetParent()).Owner);
                    break;
                case BridaNia.MetaModel.Enumerations.PropertyType.ExpressionValueOpt:
                    // Gives the element type of the dependency's list-typed expression. For
                    // example, a dependency whose parsed type is a list returns that list's
                    // ElementType. It returns null with no dependency, with a value that is not a
                    // ParsedExpression, with an untyped expression, or with a non-list type.
                    Func<CustomPropertyType, AbstractType?> getterValueTypeFunc = o =>
                    {
                        ServiceStudio.Model.Interfaces.ICustomProperty? dependency = modelRefInfo.DependencyGetter();
                        if (dependency != null)
                        {
                            var depExp = dependency.EffectiveValuePropertyDescriptor.GetValue(dependency) as ParsedExpression;
                            if (depExp == null || depExp.Type == null) return null;
                            var depListType = depExp.Type.Type as ListType;
                            if (depListType != null)
                            {
                                return depListType.ElementType;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        return null;
                    };
                    // Unlike the other kinds, this one reads and writes through EffectiveValue;
                    // its setter stores the value's ToString text as the expression.
                    OwnerCustomProperty.ValueExpressionPropertyDescriptor = new LambdaExpressionPropertyDescriptor<CustomPropertyType>(
                            expressionValueInfo,
                            o => o.ValueExpressionPropertyMetadata,
                            o => (AbstractExpression?)o.EffectiveValue,
                            (o, val) => o.EffectiveValue = val,
                            (CollectionIndex)ValueExpressionCollectionIndex, OwnerCustomProperty.ValueExpressionPropertyMetadata,
                            getterValueTypeFunc,
                            false);
                    break;
                default:
                    OwnerCustomProperty.ValueExpressionPropertyDescriptor = new ExpressionPropertyDescriptor<CustomPropertyType>(expressionValueInfo, o=>o.ValueExpressionPropertyMetadata, o => o.ValueExpression, (o, val) => o.SetValueExpression(val.GetText()), null, (CollectionIndex)ValueExpressionCollectionIndex, OwnerCustomProperty.ValueExpressionPropertyMetadata, false);
                    break;
            }
        }

        /// <summary>
        /// Only built-in properties are looked up. The match is the parent descriptor whose name
        /// equals the owner's Property name, and only a non-null result is cached.
        /// </summary>
        public PropertyDescriptor? GetBuiltInPropertyRealDescriptor()
        {
            if (placeholderRealDescriptorCache is null)
            {
                if (IsBuiltInProperty)
                {
                    var parent = OwnerCustomProperty.GetParent();
                    if (parent != null)
                    {
                        placeholderRealDescriptorCache = parent.Properties.FirstIfSingleOrDefault(descriptor => descriptor.Name == OwnerCustomProperty.Property.Name);
                    }
                }
            }
            return placeholderRealDescriptorCache;
        }

        /// <summary>
        /// Built-in properties read the parent's real descriptor, or null when none is found.
        /// Expression-typed properties return ValueExpression. An unknown property also returns its
        /// ValueExpression when one is set, so a stored expression stays visible without a
        /// definition. Everything else returns Value.
        /// </summary>
        public object? EffectiveValue
        {
            get
            {
                if (IsBuiltInProperty)
                {
                    PropertyDescriptor? descriptor = GetBuiltInPropertyRealDescriptor();
                    if (descriptor != null)
                        return descriptor.GetValue(OwnerCustomProperty.GetParent());

                    return null;
                }
                if (IsExpressionCustomProperty || (Property == CustomPropertyCommonBehaviors<CustomPropertyType>.MissingProperty && OwnerCustomProperty.ValueExpression != null))
                {
                    return OwnerCustomProperty.ValueExpression;
                }
                else
                {
                    return OwnerCustomProperty.Value;
                }
            }
            set
            {
                // Debug check that writes only happen on properties with a resolved definition.
                DebugExtensions.MustNotBe(this.Property, CustomPropertyCommonBehaviors<CustomPropertyType>.MissingProperty);
                // Built-in writes go to the parent's descriptor; when none is found the value is
                // dropped.
                if (IsBuiltInProperty)
                {
                    PropertyDescriptor? descriptor = GetBuiltInPropertyRealDescriptor();
                    if (descriptor != null)
                        descriptor.SetValue(OwnerCustomProperty.GetParent(), value);
                    return;
                }
                if (IsExpressionCustomProperty)
                {
                    // A non-null value is stored as its ToString text; a null ToString result
                    // leaves the expression as it was, while a null value clears it.
                    if (value != null)
                    {
                        string? str = value.ToString();
                        if (str != null) OwnerCustomProperty.SetValueExpression(str);
                    }
                    else
                    {
                        OwnerCustomProperty.SetValueExpression(null);
                    }
                }
                else
                {
                    OwnerCustomProperty.Value = value;
                }
            }
        }

        /// <summary>
        /// Runs before any use of the closed generic type, so MissingProperty is ready for the
        /// first Property lookup.
        /// </summary>
        static CustomPropertyCommonBehaviors() {
            CustomPropertyCommonBehaviors<CustomPropertyType>.MissingProperty = new StringProperty("Missing", "Missing", null, "", false, "", "", false, false, false, null);
        }
    }
}
