/*
 * Serves getDataModel as a read-only tool. ToolBase.BuildArgs turns the input into helper
 * arguments, processWrapper runs the verb in the helper process, and the reply passes through
 * ModelApiCodeRedactor before it is returned. The constructor only forwards its dependencies to
 * ToolBase.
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
    public class GetDataModelTool : ToolBase
    {
        private const string VerbName = "getDataModel";

        public GetDataModelTool(
            IModelSource modelSource,
            IOmlSnapshotSink omlSnapshotSink,
            IOpenModuleSerializer openModuleSerializer,
            IOmlSessionState omlSessionState,
            IProcessWrapper processWrapper,
            ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
        { }

        /// <summary>
        /// The Description text is what MCP clients see for this tool, so rewording it changes how
        /// agents pick and call it.
        /// </summary>
        [McpServerTool(Name = VerbName, ReadOnly = true), Description("Gets the data model of the current eSpace.")]
        public async Task<string> ExecuteAsync(
            GetModelObjectCodeInput input,
            [McpHeader("SessionToken"),
             Description("The session token returned by createSessionToken at the start of this agent session.")]
            string sessionToken)
        {
            var args = BuildArgs(input);
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None);
            // Unlike the tools that return result.ToString(), this one hands the whole reply to
            // the redactor, and the redactor's output is what goes back to the client.
            return ModelApiCodeRedactor.RedactSidecarResponse(result);
        }
    }
}
