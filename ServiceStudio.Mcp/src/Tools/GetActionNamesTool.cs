/*
 * Serves getActionNames as a read-only MCP tool. It turns the input into helper arguments with
 * ToolBase.BuildArgs, runs the verb through processWrapper, and returns result.ToString()
 * unchanged. The constructor only hands its six dependencies to ToolBase, and the tool keeps no
 * state of its own.
 */
using System.ComponentModel;
using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Tools
{
    [McpServerToolType]
    public class GetActionNamesTool : ToolBase
    {
        /// <summary>
        /// The same constant is the MCP tool name and the verb sent to InvokeAsync, so editing it
        /// renames both together.
        /// </summary>
        private const string VerbName = "getActionNames";

        public GetActionNamesTool(
            IModelSource modelSource,
            IOmlSnapshotSink omlSnapshotSink,
            IOpenModuleSerializer openModuleSerializer,
            IOmlSessionState omlSessionState,
            IProcessWrapper processWrapper,
            ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
        { }

        [McpServerTool(Name = VerbName, ReadOnly = true), Description("Gets action names from the current eSpace.")]
        public async Task<string> ExecuteAsync(
            GetModelObjectNameByTypeInput input,
            [McpHeader("SessionToken"),
             Description("The session token returned by createSessionToken at the start of this agent session.")]
            string sessionToken)
        {
            var args = BuildArgs(input);
            // CancellationToken.None means no cancellation is passed from the caller.
            // ProcessTimeout, from ToolBase, is the only limit this method supplies.
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None);
            return result.ToString();
        }
    }
}
