using BridaNia.Model;

namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// The context of a plugin object, as the host's PluginProvider.GetContext gives it; every model
    /// object the host hands to plugins is also an object signature of the model.
    /// </summary>
    public static class CustomObjectContextExtensions
    {
        public static IContext GetContext(this ICustomObject obj)
        {
            return PluginProvider.GetContext((IObjectSignature)obj);
        }
    }
}
