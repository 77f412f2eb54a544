/*
 * Serves getEvents as a read-only tool that lists a module's global events. It builds helper
 * arguments from a GetModelObjectCodeInput with ToolBase.BuildArgs, invokes the verb through
 * processWrapper, and returns the result's text unmodified.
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
    public class GetEventsTool : ToolBase
    {
        /// <summary>
        /// The constant is both the MCP tool name and the verb given to InvokeAsync, so editing it
        /// renames both.
        /// </summary>
        private const string VerbName = "getEvents";

        public GetEventsTool(
            IModelSource modelSource,
            IOmlSnapshotSink omlSnapshotSink,
            IOpenModuleSerializer openModuleSerializer,
            IOmlSessionState omlSessionState,
            IProcessWrapper processWrapper,
            ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
        { }

        [McpServerTool(Name = VerbName, ReadOnly = true), Description("Gets the global events of the current eSpace.")]
        public async Task<string> ExecuteAsync(
            GetModelObjectCodeInput input,
            [McpHeader("SessionToken"),
             Description("The session token returned by createSessionToken at the start of this agent session.")]
            string sessionToken)
        {
            // The input is passed to BuildArgs as is. How its fields become arguments for the
            // helper is decided in ToolBase.
            var args = BuildArgs(input);
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None);
            return result.ToString();
        }
    }
}
