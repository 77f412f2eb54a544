/*
 * Lets plugins read and change an object's free-text description.
 */
namespace ServiceStudio.PluginAPI.Model
{
    public interface IModelObjectWithDescription
    {
        string Description { get; set; }
    }
}
