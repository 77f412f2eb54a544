using ServiceStudio.PluginAPI.Descriptors.Properties;

namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// A placeholder repeated once per record of the list its property names.
    /// </summary>
    public interface IIteratorPlaceholder
    {
    }
}
