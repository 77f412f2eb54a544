/*
 * Read-only MCP tool that passes a BaseInput through BuildArgs to the getWebBlockNames verb of the
 * process wrapper and returns whatever the process yields, converted with ToString.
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
    public class GetWebBlockNamesTool : ToolBase
    {
        /// <summary>
        /// Also the name clients call the tool by.
        /// </summary>
        private const string VerbName = "getWebBlockNames";

        public GetWebBlockNamesTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink, IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger) { }

        [McpServerTool(Name = VerbName,
            ReadOnly = true)]
        [Description("Gets web block names from the current eSpace.")]
        public async Task<string> ExecuteAsync(BaseInput input, [McpHeader("SessionToken"), Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
        {
            var args = BuildArgs(input);
            // No cancellation from this side, and the result is not inspected here, so its shape
            // is whatever the process returns.
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
            return result.ToString();
        }
    }
}
