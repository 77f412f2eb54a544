/*
 * Serves getClientVariables as a read-only tool. It takes a GetModelObjectCodeInput, turns it into
 * helper arguments with ToolBase.BuildArgs, calls the helper process through processWrapper and
 * returns result.ToString() unaltered. It holds no fields of its own.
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
    public class GetClientVariablesTool : ToolBase
    {
        private const string VerbName = "getClientVariables";

        public GetClientVariablesTool(
            IModelSource modelSource,
            IOmlSnapshotSink omlSnapshotSink,
            IOpenModuleSerializer openModuleSerializer,
            IOmlSessionState omlSessionState,
            IProcessWrapper processWrapper,
            ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
        { }

        /// <summary>
        /// ReadOnly = true sets the MCP read-only hint, which tells clients that calling this tool
        /// does not change the module.
        /// </summary>
        [McpServerTool(Name = VerbName, ReadOnly = true), Description("Gets the client variables of the current eSpace.")]
        public async Task<string> ExecuteAsync(
            GetModelObjectCodeInput input,
            [McpHeader("SessionToken"),
             Description("The session token returned by createSessionToken at the start of this agent session.")]
            string sessionToken)
        {
            var args = BuildArgs(input);
            // No caller cancellation reaches this call. ProcessTimeout from the base class is the
            // only bound passed in.
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None);
            return result.ToString();
        }
    }
}
