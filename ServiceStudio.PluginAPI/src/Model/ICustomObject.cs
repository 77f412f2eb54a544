using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// A model object whose kind is defined by a plugin's <see cref="CustomObjectDescriptor"/>;
    /// the descriptor's properties keep their values in it.
    /// </summary>
    public interface ICustomObject : IModelObject, IModelObjectWithName, ICustomCommandTarget
    {
        CustomObjectDescriptor GetCustomObjectDescriptor();

        /// <summary>
        /// False while the object is being created, before its descriptor's Initialize ran.
        /// </summary>
        bool IsInitialized { get; }

        bool NameIsOptional();
    }
}
