/*
 * Serves getImage as a read-only tool that reads one image by name. A
 * GetModelObjectByNameCodeInput goes through ToolBase.BuildArgs, processWrapper runs the verb in
 * the helper process, and the result's text is returned without a redaction step.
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
    public class GetImageTool : ToolBase
    {
        /// <summary>
        /// This value names the MCP tool and is also the command sent to the helper, so editing it
        /// renames both.
        /// </summary>
        private const string VerbName = "getImage";

        public GetImageTool(
            IModelSource modelSource,
            IOmlSnapshotSink omlSnapshotSink,
            IOpenModuleSerializer openModuleSerializer,
            IOmlSessionState omlSessionState,
            IProcessWrapper processWrapper,
            ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
        { }

        [McpServerTool(Name = VerbName, ReadOnly = true), Description("Gets an image by name from the current eSpace.")]
        public async Task<string> ExecuteAsync(
            GetModelObjectByNameCodeInput input,
            [McpHeader("SessionToken"),
             Description("The session token returned by createSessionToken at the start of this agent session.")]
            string sessionToken)
        {
            // BuildArgs comes from ToolBase and receives the input as is, so the argument format
            // is defined there.
            var args = BuildArgs(input);
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None);
            return result.ToString();
        }
    }
}
