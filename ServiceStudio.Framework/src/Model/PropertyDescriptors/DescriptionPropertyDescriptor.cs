/*
 * Describes a description string that is editable for user-visible objects that keep an original
 * description, even when the base would make it read-only.
 */
namespace ServiceStudio.Model.PropertyDescriptors
{
    using System;
    using ServiceStudio.Commands;
    using ServiceStudio.Model.Interfaces;

    public class DescriptionPropertyDescriptor<ObjectType> : StringPropertyDescriptor<ObjectType> where ObjectType : AbstractObject
    {
        public DescriptionPropertyDescriptor(PropertyDescriptorInfo info,
                                             Func<ObjectType, PropertyMetadata> metadataGetter,
                                             Func<ObjectType, string> propertyGetter, 
                                             Action<ObjectType, string> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter, false)
        {
        }

        public override bool IsReadOnly(IObject obj)
        {
            // A base result of editable is kept; when the base says read-only, the property stays
            // read-only unless obj implements IObjectWithOriginalDescription and is user visible.
            return base.IsReadOnly(obj) ? (!(obj is IObjectWithOriginalDescription) || obj.AsAbstractObject.IsUserVisible == false) : false;
        }
    }
}
