/*
 * Binds a property that refers to an AbstractImage by name. It adds no behaviour of its own: the
 * value and previous-value accessors go straight to the by-name reference base descriptor.
 */
using ServiceStudio.Model.Interfaces;
using System;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class ImagePropertyDescriptor<ObjectType> : GeneralReferedByNamePropertyDescriptor<ObjectType, AbstractImage>
        where ObjectType : AbstractObject, IObjectWithPropertiesReferedByName
    {
        public ImagePropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, AbstractImage> propertyGetter, Action<ObjectType, AbstractImage> propertySetter,
            Func<ObjectType, PreviousValue> previousValueGetter, Action<ObjectType, PreviousValue> previousValueSetter)
            : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }
    }
}
