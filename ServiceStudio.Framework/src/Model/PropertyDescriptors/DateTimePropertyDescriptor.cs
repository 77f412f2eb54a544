/*
 * Describes a DateTime property that also accepts null when converting to the model and treats the
 * default DateTime as an empty value.
 */
namespace ServiceStudio.Model.PropertyDescriptors
{
    using ServiceStudio.Commands;
    using ServiceStudio.Model.Interfaces;
    using System;

    public class DateTimePropertyDescriptor<ObjectType> : PropertyDescriptor<ObjectType, DateTime> where ObjectType : IObject
    {
        public DateTimePropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, DateTime> propertyGetter, Action<ObjectType, DateTime> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        protected override bool CanConvertToModel(ObjectType obj, object propValue)
        {
            // Null is accepted without asking the base converter.
            return (propValue == null || base.CanConvertToModel(obj, propValue));
        }

        protected override bool IsEmpty(ObjectType obj, DateTime value)
        {
            // Only default(DateTime), which is DateTime.MinValue, counts as empty.
            return value == default(DateTime);
        }
    }

}
