/*
 * Read-only MCP tool that looks up one web block by name: the name-bearing input becomes arguments
 * for the getWebBlock verb of the process wrapper, and the reply is returned as a string.
 */
using System.ComponentModel;
using System.Threading;
using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Tools
{
    [McpServerToolType]
    public class GetWebBlockTool : ToolBase
    {
        /// <summary>
        /// Used as both the MCP tool name and the process verb.
        /// </summary>
        private const string VerbName = "getWebBlock";

        public GetWebBlockTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink, IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger) { }

        [McpServerTool(Name = VerbName,
            ReadOnly = true)]
        [Description("Gets a web block by name from the current eSpace.")]
        public async Task<string> ExecuteAsync(GetModelObjectByNameCodeInput input, [McpHeader("SessionToken"), Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
        {
            var args = BuildArgs(input);
            // Not cancellable from this side; the reply is passed through untouched apart from
            // ToString.
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
            return result.ToString();
        }
    }
}
