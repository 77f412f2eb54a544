using System.Collections.Generic;
using ModelContextProtocol;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Model
{
    /// <summary>
    /// Thrown when a module name matches more than one open module (names that differ only in letter case). The
    /// message lists the matching module ids, so the agent can retry with an exact id.
    /// </summary>
    public sealed class AmbiguousModuleException : McpException
    {
        public AmbiguousModuleException(string moduleName, IReadOnlyList<string> matchingGuids)
            : base($"More than one open module matches '{moduleName}': {string.Join(", ", matchingGuids)}. Use the module id instead.")
        {
            ModuleName = moduleName;
            MatchingGuids = matchingGuids;
        }

        public string Code => ToolErrorCodes.ModuleAmbiguous;

        public string ModuleName { get; }

        public IReadOnlyList<string> MatchingGuids { get; }
    }
}
