/*
 * Serves getClientAction, a read-only tool that fetches one client action by name. It builds
 * arguments from a GetModelObjectByNameCodeInput, runs the verb through processWrapper and passes
 * the raw result to ModelApiCodeRedactor, unlike the tools that return result.ToString() directly.
 * All dependencies go straight to ToolBase.
 */
using System.ComponentModel;
using ModelContextProtocol.Server;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;
using ServiceStudio.Common.Observability;
using System.Text.Json;

namespace ServiceStudio.Mcp.Tools
{
    [McpServerToolType]
    public class GetClientActionTool : ToolBase
    {
        private const string VerbName = "getClientAction";

        public GetClientActionTool(
            IModelSource modelSource,
            IOmlSnapshotSink omlSnapshotSink,
            IOpenModuleSerializer openModuleSerializer,
            IOmlSessionState omlSessionState,
            IProcessWrapper processWrapper,
            ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
        { }

        [McpServerTool(Name = VerbName, ReadOnly = true), Description("Gets a client action by name from the current eSpace.")]
        public async Task<string> ExecuteAsync(
            GetModelObjectByNameCodeInput input,
            [McpHeader("SessionToken"),
             Description("The session token returned by createSessionToken at the start of this agent session.")]
            string sessionToken)
        {
            // BuildArgs belongs to ToolBase and receives the input as is, so which fields reach
            // the helper is settled there, not here.
            var args = BuildArgs(input);
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None);
            // The whole result object goes to the redactor, and its return value, not the raw
            // result, is what the client receives.
            return ModelApiCodeRedactor.RedactSidecarResponse(result);
        }
    }
}
