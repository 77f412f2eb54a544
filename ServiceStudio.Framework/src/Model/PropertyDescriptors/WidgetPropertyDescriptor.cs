/*
 * Describes a widget-valued property referred to by name, and limits its offered widget choices to
 * those under the object's nearest enclosing content node.
 */
using System;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class WidgetPropertyDescriptor<ObjectType, WidgetType> : GeneralReferedByNamePropertyDescriptor<ObjectType, WidgetType>
        where ObjectType : AbstractObject, IObjectWithPropertiesReferedByName
        where WidgetType : class, IReferableWidget
    {
        /// <summary>
        /// The previous-value getter and setter go straight to the base class with the other
        /// accessors.
        /// </summary>
        public WidgetPropertyDescriptor(
            PropertyDescriptorInfo info,
            Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, WidgetType> propertyGetter,
            Action<ObjectType, WidgetType> propertySetter,
            Func<ObjectType, PreviousValue> previousValueGetter,
            Action<ObjectType, PreviousValue> previousValueSetter)
            : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        /// <summary>
        /// Predefined widget choices are limited to the nearest enclosing content node, so only
        /// widgets under it are offered.
        /// </summary>
        public override AbstractObject GetPredefinedValuesRoot(ObjectType obj)
        {
            // The cast lets a null result from FindParent pass through as null, but throws if the
            // found content node is not an AbstractObject.
            return (AbstractObject)obj.FindParent<IContentNode>();
        }
    }
}
