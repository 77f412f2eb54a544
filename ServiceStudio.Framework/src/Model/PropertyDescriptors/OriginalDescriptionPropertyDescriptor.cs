/*
 * Describes a string property holding a description. It only forwards its delegates to
 * StringPropertyDescriptor and passes false as the last base constructor argument.
 */
namespace ServiceStudio.Model.PropertyDescriptors
{
    using ServiceStudio.Model.Interfaces;
    using System;

    public class OriginalDescriptionPropertyDescriptor<ObjectType> : StringPropertyDescriptor<ObjectType>
        where ObjectType : AbstractObject
    {
        public OriginalDescriptionPropertyDescriptor(PropertyDescriptorInfo info,
                                     Func<ObjectType, PropertyMetadata> metadataGetter,
                                     Func<ObjectType, string> propertyGetter,
                                     Action<ObjectType, string> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter, false)
        {
        }        
    }
}
