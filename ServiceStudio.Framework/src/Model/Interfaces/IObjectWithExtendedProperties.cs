/*
 * Object listing its extended properties, the metadata of that collection, and the predefined
 * values offered for basic extended properties.
 */
using System.Collections.Generic;
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithExtendedProperties : IObject
    {
        System.Collections.Generic.IEnumerable<AbstractExtendedProperty> ExtendedProperties { get; }
        CollectionMetadata ExtendedPropertiesCollectionMetadata { get; }
        IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues();
    }
}
