/*
 * A by-name reference from a theme to a server exception-handling flow. It is editable only while
 * the owning eSpace has UseThemeErrorHandler on, yet values may still be set programmatically
 * while it is read-only.
 */
using System;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class ThemeOnExceptionHandlerPropertyDescriptor : ReferedByNamePropertyDescriptor<Theme, ServiceStudio.Model.Flows.ServerFlowExceptionHandlingFlow>
    {
        public ThemeOnExceptionHandlerPropertyDescriptor(PropertyDescriptorInfo info, Func<Theme, PropertyMetadata> metadataGetter, Func<Theme, ServiceStudio.Model.Flows.ServerFlowExceptionHandlingFlow> propertyGetter, Action<Theme, ServiceStudio.Model.Flows.ServerFlowExceptionHandlingFlow> propertySetter, Func<Theme, PreviousValue> previousValueGetter, Action<Theme, PreviousValue> previousValueSetter)
            : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        /// <summary>
        /// Lets code set the value even when IsReadOnly reports true.
        /// </summary>
        protected override bool AllowToSetValueWhenReadOnly
        {
            get { return true; }
        }

        public override bool IsReadOnly(IObject obj)
        {
            // Casts the object to ICommandTarget to reach OwnerESpace, so any other object type
            // throws InvalidCastException. When UseThemeErrorHandler is off, the property is
            // read-only without consulting the base.
            return !((ServiceStudio.Commands.ICommandTarget)obj).OwnerESpace.UseThemeErrorHandler || base.IsReadOnly(obj);
        }
    }
}
