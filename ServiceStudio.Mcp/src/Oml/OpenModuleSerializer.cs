using System;
using System.Collections.Generic;
using ServiceStudio.Mcp.Tools;
using ServiceStudio.Model;
using ESpace = ServiceStudio.Model.ESpace;

namespace ServiceStudio.Mcp.Oml
{
    /// <summary>
    /// Serialises the open module to bytes through the concrete <c>ESpace.GetBytes</c> overload,
    /// with no id filter and no libraries or icons removed.
    /// </summary>
    public class OpenModuleSerializer : IOpenModuleSerializer
    {
        public byte[] GetBytes(BridaNia.Model.IESpace openModule)
        {
            if (openModule is ESpace eSpace)
            {
                // No id filter, the default save mode, and both flags false.
                return eSpace.GetBytes((HashSet<Guid>?)null, default(ESpace.SaveMode), false, false);
            }
            // Any other IESpace implementation cannot be serialised here and fails as a tool host
            // error.
            throw new ToolException(
                "OML_TOOL_HOST_FAILURE",
                "Open module is not a serialisable ESpace; cannot snapshot to disk.");
        }
    }
}
