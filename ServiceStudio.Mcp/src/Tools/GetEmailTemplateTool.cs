/*
 * Serves getEmailTemplate as a read-only tool that fetches one template by name. The
 * GetModelObjectByNameCodeInput goes through ToolBase.BuildArgs, the helper runs the verb through
 * processWrapper, and the text of the result is returned unchanged.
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
    public class GetEmailTemplateTool : ToolBase
    {
        private const string VerbName = "getEmailTemplate";

        /// <summary>
        /// All six dependencies go to ToolBase. Of them, this tool uses only processWrapper,
        /// together with ProcessTimeout from the base class.
        /// </summary>
        public GetEmailTemplateTool(
            IModelSource modelSource,
            IOmlSnapshotSink omlSnapshotSink,
            IOpenModuleSerializer openModuleSerializer,
            IOmlSessionState omlSessionState,
            IProcessWrapper processWrapper,
            ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
        { }

        [McpServerTool(Name = VerbName, ReadOnly = true), Description("Gets an email template from the current eSpace.")]
        public async Task<string> ExecuteAsync(
            GetModelObjectByNameCodeInput input,
            [McpHeader("SessionToken"),
             Description("The session token returned by createSessionToken at the start of this agent session.")]
            string sessionToken)
        {
            var args = BuildArgs(input);
            // An MCP request's cancellation is not forwarded here. ProcessTimeout is the only
            // bound given to the call.
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None);
            return result.ToString();
        }
    }
}
