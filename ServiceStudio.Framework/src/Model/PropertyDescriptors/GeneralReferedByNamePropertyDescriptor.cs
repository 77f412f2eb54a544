/*
 * Adapts the by-name reference descriptor, whose values are typed as IReferedByName, to one
 * concrete reference type. The getter widens the value to IReferedByName, and the setter casts it
 * back. A value is valid only if it has the concrete type, passes the base checks and meets the
 * placeholder rules for the object and the value. The typed helpers pass on to the base logic.
 */
using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors.Properties;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class
            GeneralReferedByNamePropertyDescriptor<ObjectType, RealPropertyType> : ReferedByNamePropertyDescriptor
                <ObjectType, IReferedByName>
            where ObjectType : AbstractObject, IObjectWithPropertiesReferedByName
            where RealPropertyType : class, IReferedByName {
        
        /// <summary>
        /// The setter's cast throws InvalidCastException for a value of another IReferedByName
        /// type, while null passes through.
        /// </summary>
        public GeneralReferedByNamePropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, RealPropertyType> propertyGetter, Action<ObjectType, RealPropertyType> propertySetter, Func<ObjectType, PreviousValue> previousValueGetter, Action<ObjectType, PreviousValue> previousValueSetter) : base(
            info, metadataGetter, obj => propertyGetter(obj),  (obj, val) => propertySetter(obj, (RealPropertyType) val), previousValueGetter, previousValueSetter)
        {
        }

        /// <summary>
        /// Dispatches the typed action with RealPropertyType as the type argument.
        /// </summary>
        public override void Execute(ITypedObjectAction action)
        {
            action.Execute<RealPropertyType>();
        }

        public virtual RealPropertyType GetValueByPreviousValue(ObjectType obj, PreviousValue previousValue)
        {
            return (RealPropertyType) base.GetValueByPreviousValue(obj, previousValue);
        }


        /// <summary>
        /// The checks short-circuit, so the placeholder comparison runs only after the type and
        /// base checks pass. The is test is false for null, so a null value is rejected here.
        /// </summary>
        protected override bool InnerIsValid(ObjectType obj, IReferedByName value) {
            IPlaceholderWidget innerPlaceholder;
            IPlaceholderWidget placeholder;
            return value is RealPropertyType && base.InnerIsValid(obj, value) &&
                   WidgetReferenceProperty.ObligesPlaceholderRules(
                       obj.IsInside(out innerPlaceholder), innerPlaceholder,
                       value.AsAbstractObject.IsInside(out placeholder), placeholder);
        }

        /// <summary>
        /// Only null counts as empty.
        /// </summary>
        protected virtual bool IsEmpty(ObjectType obj, RealPropertyType value) {
            return value == null;
        }
      
        protected virtual bool RealInnerIsValid(ObjectType obj, RealPropertyType value) {
            return InnerIsValid(obj, value);
        }
        protected virtual string GetStringRepresentation(ObjectType obj, RealPropertyType propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            return InnerGetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
        }
    }
}
