/*
 * Narrower converter for critical properties: it reads simple attributes only, and besides
 * defaulting and mapping it can force a given value.
 */
using BridaNia.MetaModel;
using ServiceStudio.Serialization;

namespace ServiceStudio.Import
{
	public interface IObjectCriticalPropertiesConverter : IObjectSimpleAttributeReader
    {
        void ForceDefaultFor(IPropertyMetadata property);
        void ForcePropertyValue(IPropertyMetadata property, object value);
        void LoadDefaultData(ServiceStudio.Model.AbstractObject obj);
        void MapProperty(IPropertyMetadata targetProperty, IPropertyMetadata sourceProperty);
    }
}
