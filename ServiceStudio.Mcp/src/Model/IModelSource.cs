using System.Collections.Generic;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Presenter;
using BridaNia.Model;

namespace ServiceStudio.Mcp.Model
{
    /// <summary>
    /// MCP queries the loaded Studio model via this interface. Modifications go through
    /// <see cref="CommonUtils.RunOnContext"/> - Studio modules are single-threaded
    /// and assume UI thread access once mutation kicks in
    /// </summary>
    public interface IModelSource
    {
        /// <summary>
        /// May be null = No Open Modules
        /// </summary>
        IESpace GetOpenModule();

        /// <summary>
        /// Return all open modules lookup by module key
        /// </summary>
        Dictionary<string, IESpace> GetOpenModules();

        /// <summary>
        /// Return the loaded models of the modules referenced by the module with the given eSpace name
        /// </summary>
        IReadOnlyList<IESpace> GetLoadedReferences(string eSpaceName);

        /// <summary>
        /// Try-find pattern over the open modules, by key or name
        /// </summary>
        bool TryFindModule(string keyOrName, out IESpace eSpace);
    }
}
