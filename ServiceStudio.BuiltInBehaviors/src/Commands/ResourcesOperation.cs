/*
 * Enumerates the resource operations: cancel, add all as new resources or images, add a localized
 * image, or replace existing ones and add the rest.
 */
namespace ServiceStudio.Commands
{
    public enum ResourcesOperation
    {
        Cancel,
        AddAllAsNewResources,
        ReplaceExistingAndAddOtherResources,
        AddAllResourcesAsImages,
        AddAsLocalizedImage,
        ReplaceExistingAndAddOtherImages
    }
}
