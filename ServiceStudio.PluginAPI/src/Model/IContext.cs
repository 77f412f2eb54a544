using BridaNia.Model;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// Represents the execution context when interacting through the methods of a givne ICustomObjectDescriptor.
    /// </summary>
    public interface IContext
    {
        /// <summary>
        /// Model services for the current call, provided by the context.
        /// </summary>
        IModelServices ModelServices { get; }
    }
}
