/*
 * Edits an object's name as a string property. Whether the name is read-only is decided in order:
 * a custom object's descriptor can force it read-only; otherwise the base rule applies, except
 * that a read-only object implementing IReadOnlyObjectWithMutableName can still be renamed.
 * Setting an empty name invalidates the self-verify cache of every referer.
 */
using System;

using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class NamePropertyDescriptor<ObjectType>: StringPropertyDescriptor<ObjectType>
        where ObjectType : AbstractObject
    {
        public NamePropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, String> propertyGetter, Action<ObjectType, String> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter, false) {
        }

        public override bool IsReadOnly(IObject obj) {
            if(obj is ICustomObject customObject)
            {
                CustomObjectDescriptor customObjectDescriptor = customObject.GetCustomObjectDescriptor();
                if(customObjectDescriptor != null && customObjectDescriptor.NameIsReadOnly(customObject))
                {
                    return true;
                }
            }

            if(!base.IsReadOnly(obj))
            {
                return false;
            }

            // The base reports read-only here, and only objects marked as having a mutable name
            // override that.
            return !(obj is IReadOnlyObjectWithMutableName);
        }

        public override CommandResult SetValue(IObject obj, object propValue) {
            CommandResult result = base.SetValue((ObjectType) obj, propValue);
            // A value that is not a string also counts as empty here, because the as cast turns it
            // into null.
            if (string.IsNullOrEmpty(propValue as string)) {
                foreach (AbstractObject referer in obj.AsAbstractObject.Referers) {
                    referer.InvalidateSelfVerifyCache();
                }
            }
            // Returns the result the base call produced.
            return result;
        }

    }
}
