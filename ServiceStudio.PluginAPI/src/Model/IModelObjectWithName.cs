/*
 * Lets plugins read and rename an object that carries a name.
 */
namespace ServiceStudio.PluginAPI.Model
{
    public interface IModelObjectWithName
    {
        string Name { get; set; }
    }
}
