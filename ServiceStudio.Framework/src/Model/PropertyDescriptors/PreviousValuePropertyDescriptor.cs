/*
 * Exposes, read-only, the name a by-name reference last used, and pairs it with the by-name
 * property it belongs to. Its string form is PreviousNameUsedInReference, or an empty string when
 * there is no previous value. The two properties at the end meet IPreviousValuePropertyDescriptor.
 */
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.PropertyDescriptors
{
    using System;

    public partial class PreviousValuePropertyDescriptor<ObjectType> : PropertyDescriptor<ObjectType, PreviousValue>, IPreviousValuePropertyDescriptor
        where ObjectType : AbstractObject
    {
        /// <summary>
        /// The by-name descriptor whose previous value this describes. The constructor requires it
        /// to be non-null.
        /// </summary>
        private readonly IReferedByNamePropertyDescriptor referedByNameProperty;
        /// <summary>
        /// Passes null as the setter, so the value can only be read through this descriptor.
        /// </summary>
        public PreviousValuePropertyDescriptor(PropertyDescriptorInfo info,
                                                Func<ObjectType, PropertyMetadata> metadataGetter,
                                                Func<ObjectType, PreviousValue> propertyGetter,
                                                IReferedByNamePropertyDescriptor referedByNameProperty)
            : base(info, metadataGetter, propertyGetter, null)
        {
            this.referedByNameProperty = referedByNameProperty.AndCheckNotNull();
        }

        protected override string InnerGetStringRepresentation(ObjectType obj, PreviousValue propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            if (propValue != null)
            {
                return propValue.PreviousNameUsedInReference;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns this instance as the non-generic PropertyDescriptor, so code that holds only the
        /// interface can still use it as a descriptor.
        /// </summary>
        public PropertyDescriptor AsPropertyDescriptor { get { return this; } }

        public IReferedByNamePropertyDescriptor ReferedByNameProperty
        {
            get { return referedByNameProperty; }
        }
    }
}
