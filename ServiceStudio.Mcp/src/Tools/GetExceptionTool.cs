/*
 * Serves getException as a read-only tool that reads one exception by name. A
 * GetModelObjectByNameCodeInput is turned into helper arguments by ToolBase.BuildArgs,
 * processWrapper runs the verb, and result.ToString() is returned with no redaction step.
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
    public class GetExceptionTool : ToolBase
    {
        /// <summary>
        /// This value is used as the MCP tool name and as the command sent to the helper, so the
        /// two always match.
        /// </summary>
        private const string VerbName = "getException";

        public GetExceptionTool(
            IModelSource modelSource,
            IOmlSnapshotSink omlSnapshotSink,
            IOpenModuleSerializer openModuleSerializer,
            IOmlSessionState omlSessionState,
            IProcessWrapper processWrapper,
            ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
        { }

        [McpServerTool(Name = VerbName, ReadOnly = true), Description("Gets an exception by name from the current eSpace.")]
        public async Task<string> ExecuteAsync(
            GetModelObjectByNameCodeInput input,
            [McpHeader("SessionToken"),
             Description("The session token returned by createSessionToken at the start of this agent session.")]
            string sessionToken)
        {
            var args = BuildArgs(input);
            // CancellationToken.None keeps caller cancellation out of this call. ProcessTimeout is
            // the only limit passed in.
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None);
            return result.ToString();
        }
    }
}
