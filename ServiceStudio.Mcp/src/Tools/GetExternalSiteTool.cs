/*
 * Serves getExternalSite as a read-only tool that fetches one external site by name.
 * ToolBase.BuildArgs turns the GetModelObjectByNameCodeInput into helper arguments and
 * processWrapper runs the verb. The raw result then goes through ModelApiCodeRedactor, which sets
 * this tool apart from getExternalSiteNames, whose reply is returned unprocessed.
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
    public class GetExternalSiteTool : ToolBase
    {
        private const string VerbName = "getExternalSite";

        public GetExternalSiteTool(
            IModelSource modelSource,
            IOmlSnapshotSink omlSnapshotSink,
            IOpenModuleSerializer openModuleSerializer,
            IOmlSessionState omlSessionState,
            IProcessWrapper processWrapper,
            ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
        { }

        [McpServerTool(Name = VerbName, ReadOnly = true), Description("Gets an external site from the current eSpace.")]
        public async Task<string> ExecuteAsync(
            GetModelObjectByNameCodeInput input,
            [McpHeader("SessionToken"),
             Description("The session token returned by createSessionToken at the start of this agent session.")]
            string sessionToken)
        {
            var args = BuildArgs(input);
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None);
            // The redactor receives the whole result object, and its return value, not
            // result.ToString(), is what the client gets.
            return ModelApiCodeRedactor.RedactSidecarResponse(result);
        }
    }
}
