/*
 * Serves getIntegrations as a read-only tool. A GetModelObjectCodeInput is turned into helper
 * arguments by ToolBase.BuildArgs and processWrapper runs the verb. The raw reply then goes
 * through ModelApiCodeRedactor, as in getDataModel, instead of being returned as
 * result.ToString().
 */
using System.ComponentModel;
using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Tools
{
    [McpServerToolType]
    public class GetIntegrationsTool : ToolBase
    {
        /// <summary>
        /// The constant doubles as the MCP tool name and the verb handed to InvokeAsync, so the two
        /// cannot diverge.
        /// </summary>
        private const string VerbName = "getIntegrations";

        public GetIntegrationsTool(
            IModelSource modelSource,
            IOmlSnapshotSink omlSnapshotSink,
            IOpenModuleSerializer openModuleSerializer,
            IOmlSessionState omlSessionState,
            IProcessWrapper processWrapper,
            ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
        { }

        [McpServerTool(Name = VerbName, ReadOnly = true), Description("Gets the integrations of the current eSpace.")]
        public async Task<string> ExecuteAsync(
            GetModelObjectCodeInput input,
            [McpHeader("SessionToken"),
             Description("The session token returned by createSessionToken at the start of this agent session.")]
            string sessionToken)
        {
            var args = BuildArgs(input);
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None);
            // The client receives the redactor's output rather than the raw result, so returning
            // result directly would bypass this step.
            return ModelApiCodeRedactor.RedactSidecarResponse(result);
        }
    }
}
