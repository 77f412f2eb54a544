/*
 * Serves getEmailTemplateNames as a read-only tool. It takes only a BaseInput, so there is no name
 * to select by. It builds arguments with ToolBase.BuildArgs, runs the verb through processWrapper
 * and returns result.ToString() with no further processing.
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
    public class GetEmailTemplateNamesTool : ToolBase
    {
        /// <summary>
        /// This constant is passed both to McpServerTool as the tool name and to InvokeAsync as the
        /// helper verb, which keeps the two identical.
        /// </summary>
        private const string VerbName = "getEmailTemplateNames";

        public GetEmailTemplateNamesTool(
            IModelSource modelSource,
            IOmlSnapshotSink omlSnapshotSink,
            IOpenModuleSerializer openModuleSerializer,
            IOmlSessionState omlSessionState,
            IProcessWrapper processWrapper,
            ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
        { }

        [McpServerTool(Name = VerbName, ReadOnly = true), Description("Gets email template names from the current eSpace.")]
        public async Task<string> ExecuteAsync(
            BaseInput input,
            [McpHeader("SessionToken"),
             Description("The session token returned by createSessionToken at the start of this agent session.")]
            string sessionToken)
        {
            var args = BuildArgs(input);
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None);
            // This verb's reply is returned without a redaction step, unlike getDataModel and
            // getIntegrations.
            return result.ToString();
        }
    }
}
