/*
 * Serves getEventHandlers as a read-only tool. A GetModelObjectCodeInput becomes helper arguments
 * through ToolBase.BuildArgs, the verb runs through processWrapper, and result.ToString() is
 * returned as is. The class keeps no state beyond what ToolBase holds.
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
    public class GetEventHandlersTool : ToolBase
    {
        /// <summary>
        /// This one constant names both the MCP tool and the helper verb, so the two cannot drift
        /// apart.
        /// </summary>
        private const string VerbName = "getEventHandlers";

        public GetEventHandlersTool(
            IModelSource modelSource,
            IOmlSnapshotSink omlSnapshotSink,
            IOpenModuleSerializer openModuleSerializer,
            IOmlSessionState omlSessionState,
            IProcessWrapper processWrapper,
            ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
        { }

        /// <summary>
        /// ReadOnly = true gives the tool the MCP read-only hint, meaning clients may treat calls
        /// as leaving the module unchanged.
        /// </summary>
        [McpServerTool(Name = VerbName, ReadOnly = true), Description("Gets event handlers from the current eSpace.")]
        public async Task<string> ExecuteAsync(
            GetModelObjectCodeInput input,
            [McpHeader("SessionToken"),
             Description("The session token returned by createSessionToken at the start of this agent session.")]
            string sessionToken)
        {
            var args = BuildArgs(input);
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None);
            return result.ToString();
        }
    }
}
