/*
 * Links a record definition descriptor to the PropertyDescriptor of its type.
 */
namespace ServiceStudio.Model.PropertyDescriptors
{
    public interface ITypeRecordDefinitionPropertyDescriptor
    {
        PropertyDescriptor TypePropertyDescriptor { get; }
    }
}
