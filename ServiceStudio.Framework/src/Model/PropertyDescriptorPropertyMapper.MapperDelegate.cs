using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    partial class PropertyDescriptorPropertyMapper<PropertyType>
    {
        /// <summary>
        /// Builds the property-grid descriptor of a plugin property's value (Map picks one per value type name).
        /// </summary>
        public delegate PropertyDescriptor MapperDelegate(PluginPropertyInfo<PropertyType> modelRefInfo, PropertyDescriptorInfo descriptorInfo, PropertyMetadata metadata);
    }
}
