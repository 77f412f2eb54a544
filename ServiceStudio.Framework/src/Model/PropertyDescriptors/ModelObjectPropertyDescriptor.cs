/*
 * Describes a property whose value is another model object, and supplies its display text, icon,
 * list of candidate values, validation and coercion. Candidates come from a root, which by default
 * is the owner eSpace. The root itself counts when it is a PropType, followed by every descendant
 * of PropType, filtered through IsValid and ExcludeFromPredefinedValues, sorted, and followed by
 * NoValue when the property is optional. IsValid is the shared rule behind both the candidate list
 * and CanConvertToModel, and CoerceValue uses CanConvertToModel to clear or replace a stored
 * value. SetValue temporarily enables canSetValue and, in debug runs, asserts that coercion leaves
 * the value it just set unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class ModelObjectPropertyDescriptor<ObjectType, PropType> : PropertyDescriptor<ObjectType, PropType>, IModelObjectPropertyDescriptor
        where ObjectType : IObject, IReferer
        where PropType : class, IObject
    {
        public ModelObjectPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, PropType> propertyGetter, Action<ObjectType, PropType> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        public override bool IsObjectDescriptor {
            get { return true; }
        }

        #region Standard Overrides
        /// <summary>
        /// The name is resolved relative to the referring object, and an unset reference has no
        /// text.
        /// </summary>
        protected override string InnerGetStringRepresentation(ObjectType obj, PropType propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo) {
            if (propValue != null) {
                return propValue.AsAbstractObject.GetDisplayNameUsedInReference(obj.AsAbstractObject);
            }
            return null;
        }

        protected override global::ServiceStudio.Model.Icon GetIconForValue(PropType propValue) {
            if (propValue != null) {
                return propValue.AsAbstractObject.Icon;
            }
            return base.GetIconForValue(propValue);
        }

        #region Predefined values
        protected override bool HasPredefinedValuesIgnoringProviders(ObjectType obj) {
            // An optional property always has at least NoValue to offer; otherwise Any stops at
            // the first candidate that passes the filters.
            return obj.AsAbstractObject.PropertyIsOptional(this) || InnerGetPredefinedValues(obj).Any();
        }

        protected virtual IEnumerable<PropType> InnerGetPredefinedValues(ObjectType obj) {
            AbstractObject predefinedValuesRoot = GetPredefinedValuesRoot(obj);
            if (predefinedValuesRoot == null) {
                return Enumerable.Empty<PropType>();
            }
            // The query is lazy, so the tree is walked and IsValid runs again every time the
            // result is enumerated.
            return predefinedValuesRoot.ToEnumerable().OfType<PropType>()
                .Concat(predefinedValuesRoot.GetAllChildrenOfType<PropType>())
                .Where(value => IsValid(obj, value) && !ExcludeFromPredefinedValues(obj, value));
        }

        protected override IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context) {
            IEnumerable<PropertyDescriptor.PredefinedValue> toReturn =
                SortPredefinedValues(InnerGetPredefinedValues(obj).Select(value => ToPresenter(obj, value)));

            if (obj.AsAbstractObject.PropertyIsOptional(this)) {
                toReturn = toReturn.Concat(new[] { PropertyDescriptor.NoValue });
            }
            return toReturn;
        }
        #endregion

        #region Property editing

        protected override bool CanConvertToModel(ObjectType obj, object propValue) {
            if (propValue == null) {
                // Clearing the reference is accepted only when the property is optional or when
                // HasCascadeDelete is set.
                return obj.AsAbstractObject.PropertyIsOptional(this) || HasCascadeDelete;
            }
            PropType casted = propValue as PropType;
            return casted != null && IsValid(obj, casted);
        }

        protected virtual IEnumerable<PropertyDescriptor.PredefinedValue> SortPredefinedValues( IEnumerable<PropertyDescriptor.PredefinedValue> predefinedValues){
            Type propType = typeof(PropType);
            // Blocks, screens, action targets and exception handlers are sorted by their displayed
            // text, and every other type is sorted by the object value with the default comparer.
            if (typeof(IWebBlock).IsAssignableFrom(propType) || typeof(IWebScreen).IsAssignableFrom(propType) ||
                typeof(IExecuteActionTarget).IsAssignableFrom(propType) || typeof(IGlobalExecuteActionTarget).IsAssignableFrom(propType) ||
                typeof(IExecuteScriptActionTarget).IsAssignableFrom(propType) || typeof(IExceptionHandler).IsAssignableFrom(propType)) {
                    return predefinedValues.OrderBy(predefinedValue => predefinedValue.StringRepresentation);
            }
            return predefinedValues.OrderBy(predefinedValue => predefinedValue.Object);
        }

        /// <summary>
        /// The cast to IObject selects the IObject overload below, which casts to ObjectType and
        /// calls the virtual version so that subclass overrides apply; an object of another type
        /// throws InvalidCastException.
        /// </summary>
        public AbstractObject GetPredefinedValuesRoot(AbstractObject obj){
            return GetPredefinedValuesRoot((IObject) obj);
        }

        public virtual AbstractObject GetPredefinedValuesRoot(ObjectType obj) {
            return obj.AsAbstractObject.OwnerESpace;
        }

        /// <summary>
        /// An unset value is left alone, a value that fails validation is cleared, and a value
        /// whose conversion returns a different instance (compared by reference) is replaced with
        /// that instance.
        /// </summary>
        public void CoerceValue(ObjectType obj) {
            PropType val = GetValue(obj);
            if (val != null) {
                if (!CanConvertToModel(obj, val)) {
                    SetValue(obj, null);
                } else {
                    PropType converted = ConvertToModel(obj, val);
                    if (val != converted) {
                        SetValue(obj, converted);
                    }
                }
            }
        }

        /// <summary>
        /// By default this only coerces and keeps no previous value; subclasses can override it.
        /// </summary>
        public virtual void CoerceValueAndKeepPrevious(ObjectType obj) {
            CoerceValue(obj);
        }

        protected override CommandResult SetValue(ObjectType obj, PropType propValue) {
            // The flag is restored in finally, so nested calls and exceptions leave it as it was
            // found.
            bool originalMode = this.canSetValue;
            try {
                this.canSetValue = true;
                CommandResult toReturn = base.SetValue(obj, propValue);

                // The check runs only while debugging and outside profile mode: a value that was
                // just set must survive coercion unchanged, and MustBe asserts this.
                if (Runtime.Instance.DebugMode || System.Diagnostics.Debugger.IsAttached) {
                    if (!Common.ProfileMode.IsActive) {
                        PropType expected = GetValue(obj);
                        this.CoerceValue(obj);
                        GetValue(obj).MustBe(expected);
                    }
                }

                return toReturn;
            } finally {
                this.canSetValue = originalMode;
            }
        }

        #endregion

        protected bool IsValid(ObjectType obj, PropType value) {
            // When obj is null, every structural check is skipped and only InnerIsValid decides.
            if (obj != null) {
                // An object can never be its own value.
                if(obj is PropType objAsProp && objAsProp == value) {
                    return false;
                }

                // When one side is a meta object and the other is not (images excepted), only
                // types pass. An anonymous structure attribute accepts any of them, an anonymous
                // structure needs every attribute type to be meta, and other types must be basic
                // or generic.
                if (obj.AsAbstractObject.IsMetaObject != value.AsAbstractObject.IsMetaObject && !(value is AbstractImage)) {
                    AbstractType valueAsType = value as AbstractType;
                    if (valueAsType == null) {
                        return false;
                    }
                    if (obj is AnonymousStructureAttribute) {
                        return true;
                    }
                    AnonymousStructure valueAsNonBasicType = value as AnonymousStructure;
                    if (valueAsNonBasicType != null) {
                        return valueAsNonBasicType.Attributes.All(attr => attr.Type != null && attr.Type.IsMetaObject);
                    }
                    if (!valueAsType.AbstractTypeKind.IsBasicType && !(valueAsType is AbstractGenericType)) {
                        return false;
                    }
                }

                // A hidden value is rejected as a named record, or when it is neither a type nor
                // an attribute, unless the owner is itself hidden and is a reference element.
                if (!value.AsAbstractObject.IsUserVisible) {
                    if (obj.AsAbstractObject.IsUserVisible || !(obj is IReferenceElement)) {
                        if (value is AbstractNamedRecord) {
                            return false;
                        }
                        if (!(value is AbstractType) && !(value is AnonymousStructureAttribute)) {
                            return false;
                        }
                    }
                }

                // Without a root, value and owner must share an eSpace; with a root, the value
                // must be the root or lie beneath it.
                AbstractObject predefinedValuesRoot = GetPredefinedValuesRoot(obj);
                if (predefinedValuesRoot == null) {
                    if (value.AsAbstractObject.OwnerESpace != obj.AsAbstractObject.OwnerESpace) {
                        return false;
                    }
                } else if (value != predefinedValuesRoot && !value.AsAbstractObject.IsChildOf(predefinedValuesRoot)) {
                    return false;
                }
            }
            return InnerIsValid(obj, value);

        }

        /// <summary>
        /// Extension point for further rules specific to a subclass; the default adds none.
        /// </summary>
        protected virtual bool InnerIsValid(ObjectType obj, PropType value) {
            return true;
        }

        protected virtual bool ExcludeFromPredefinedValues(ObjectType obj, PropType value) {
            // By default the owning object decides whether this value may be offered for this
            // property.
            return !obj.AsAbstractObject.IsValidPredefinedValueForProperty(this, value.AsAbstractObject);
        }

        #endregion

        public override bool ShowIconsOnPredefinedValues(IObject obj) {
            return true;
        }

        public PropertyDescriptor AsPropertyDescriptor {
            get { return this; }
        }
        
        public virtual void Execute(ITypedObjectAction action) {
            action.Execute<PropType>();
        }

        /// <summary>
        /// The default excludes nothing from the picker.
        /// </summary>
        public virtual bool ExcludeFromPicker(IObject obj, IObject value) {
            return false;
        }
        
        public AbstractObject GetPredefinedValuesRoot(IObject obj)
        {
            return GetPredefinedValuesRoot((ObjectType)obj);
        }
    }
}
