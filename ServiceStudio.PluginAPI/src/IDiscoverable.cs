namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// Marker for the types a plugin assembly registers: the host runs the static constructor of
    /// every class implementing it (and of its base classes) when the assembly is loaded, which
    /// creates the singletons that register themselves with <see cref="PluginProvider"/>.
    /// </summary>
    public interface IDiscoverable
    {
    }
}
