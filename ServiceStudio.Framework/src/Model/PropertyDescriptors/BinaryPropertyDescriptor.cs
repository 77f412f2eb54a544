/*
 * Describes a read-only byte-array property. Its text representation is always empty, and any
 * attempt to set it throws. It is shown in the properties view only when the base visibility holds
 * and the runtime reads the bytes as a valid image.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using System;
using ServiceStudio.Commands;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public sealed class BinaryPropertyDescriptor<ObjectType>: PropertyDescriptor<ObjectType, byte[]> where ObjectType : AbstractObject
    {
        public BinaryPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, byte[]> propertyGetter, Action<ObjectType, byte[]> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        { }

        protected override string InnerGetStringRepresentation(ObjectType obj, byte[] propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            return "";
        }

        protected override CommandResult SetValue(ObjectType obj, byte[] propValue)
        {
            // The value can never be set through this descriptor. Any call throws
            // InvalidOperationException.
            throw new InvalidOperationException();
        }

        public override bool IsVisibleInProperties(Interfaces.IObject obj)
        {
            // The base check runs first, so the image metadata is only read for objects that would
            // otherwise be visible.
            return base.IsVisibleInProperties(obj) &&
                   Runtime.Instance.GetImageMetadata(GetValue(obj as ObjectType), true).IsValidImage;
        }
    }
}
