/*
 * Describes a property that refers by name to a parameter. It narrows the base by-name descriptor
 * in two ways: candidates come from the action that encloses the edited object, and the picker
 * leaves out the object's own parent. Both overrides only add to the base behavior. Reading and
 * writing the value, and keeping its previous value, stay with the delegates passed to the base
 * constructor.
 */
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors
{
    using System;

    public class ParameterPropertyDescriptor<ObjectType, ParameterType> : GeneralReferedByNamePropertyDescriptor<ObjectType, ParameterType>
        where ParameterType : class, IParameter, IReferedByName
        where ObjectType : AbstractObject, IObjectWithPropertiesReferedByName
    {
        public ParameterPropertyDescriptor(PropertyDescriptorInfo info,
                                            Func<ObjectType, PropertyMetadata> metadataGetter,
                                            Func<ObjectType, ParameterType> propertyGetter,
                                            Action<ObjectType, ParameterType> propertySetter,
                                            Func<ObjectType, PreviousValue> previousValueGetter,
                                            Action<ObjectType, PreviousValue> previousValueSetter)
        : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        /// <summary>
        /// Candidate parameters come from the nearest enclosing action.
        /// </summary>
        public override AbstractObject GetPredefinedValuesRoot(ObjectType obj)
        {
            // The found action is cast to AbstractObject so it can serve as the root of the
            // candidate search.
            return (AbstractObject)obj.FindParent<IAction>();
        }

        public override bool ExcludeFromPicker(IObject obj, IObject value)
        {
            // The object's own parent is never offered as a choice, on top of the base exclusions.
            return base.ExcludeFromPicker(obj, value) || obj.Parent.ObjectKey.Equals(value.AsAbstractObject.Key);
        }
    }
}
