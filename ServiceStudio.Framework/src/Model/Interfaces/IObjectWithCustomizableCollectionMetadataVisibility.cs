/*
 * Object deciding, per collection index, whether collection metadata shows in context.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithCustomizableCollectionMetadataVisibility : IObject
    {
        bool ShowInContext(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex);
    }
}
