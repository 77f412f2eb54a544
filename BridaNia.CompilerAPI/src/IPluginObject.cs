using BridaNia.CompilerAPI.Descriptors;
using BridaNia.ModelPlugins;
using System;

namespace BridaNia.CompilerAPI
{
    /// <summary>
    /// Marker interface for uniform plugin objects detection.
    /// </summary>
    public interface IPluginObject
    {
        /// <summary>
        /// CustomObjectDescriptor implements this explicitly by forwarding to its inherited
        /// GetGuid.
        /// </summary>
        Guid GetGuid();

        Boolean IsEnabled();

        PluginDescriptor OwnerPlugin { get; set; }
    }
}
