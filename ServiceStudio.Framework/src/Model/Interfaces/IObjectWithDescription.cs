/*
 * Object exposing a complete description and metadata for its description property.
 */
namespace ServiceStudio.Model.Interfaces
{
    public partial interface IObjectWithDescription : IObject
    {
        string CompleteDescription { get; }
        ServiceStudio.Model.PropertyMetadata DescriptionPropertyMetadata { get; }
    }
}
