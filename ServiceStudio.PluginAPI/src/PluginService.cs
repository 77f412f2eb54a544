using BridaNia.Model;

namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// A service that a plugin offers to the host and to other plugins (e.g. building a REST
    /// client from a definition). The host discovers IPluginService types after loading the
    /// plugins and runs their static constructors, which create the instance.
    /// </summary>
    public interface IPluginService : IService
    {
    }

    /// <summary>
    /// Base of plugin services: constructing one registers it with the model's
    /// <see cref="ServicesProvider"/>, where <see cref="PluginServiceExtensions.GetPluginService{T}"/>
    /// finds it.
    /// </summary>
    public abstract class PluginService : Service, IPluginService
    {
    }

    public static class PluginServiceExtensions
    {
        /// <summary>
        /// The registered plugin service implementing T; null when no loaded plugin offers it.
        /// </summary>
        public static T GetPluginService<T>(this IModelServices modelServices) where T : class, IPluginService
        {
            return ServicesProvider.Instance.GetService<T>();
        }
    }
}
