/*
 * Exposes a DBMSType property of an object as an enum property, with getting, setting and metadata
 * handled by the base EnumPropertyDescriptor through the supplied delegates. The only change is to
 * the selectable values: GetEnumValues takes whatever the base returns for the object and removes
 * one member, keeping the rest in the same order.
 */
namespace ServiceStudio.Model.PropertyDescriptors
{
    using System;
    using System.Linq;
    using BridaNia.MetaModel.Enumerations;
    using ServiceStudio.Commands;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.PluginAPI.Descriptors.Properties.Property;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.Presenter;
    using ServiceStudio.Telemetry;

    public class DBMSPropertyDescriptor<ObjectType> : EnumPropertyDescriptor<ObjectType, DBMSType> where ObjectType : AbstractObject, IObjectWithPropertiesReferedByName
    {
        public DBMSPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, DBMSType> propertyGetter, Action<ObjectType, DBMSType> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        protected override DBMSType[] GetEnumValues(ObjectType obj)
        {
            // DBMSType.BridaNia is filtered out, so it is never offered as a choice even though the
            // enum defines it.
            return base.GetEnumValues(obj).Where(v => v != DBMSType.BridaNia).ToArray();
        }
    }

}
