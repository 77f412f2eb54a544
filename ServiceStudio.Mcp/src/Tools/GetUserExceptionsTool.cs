/*
 * Read-only MCP tool that turns its input into arguments with BuildArgs, invokes the
 * getUserExceptions verb through the process wrapper, and returns the reply as text via ToString
 * without parsing it.
 */
using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;
using System.ComponentModel;
using System.Threading;

namespace ServiceStudio.Mcp.Tools
{
    [McpServerToolType]
    public class GetUserExceptionsTool : ToolBase
    {
        /// <summary>
        /// Serves both as the MCP tool name and as the verb sent to the process wrapper, so
        /// renaming it changes both.
        /// </summary>
        private const string VerbName = "getUserExceptions";

        public GetUserExceptionsTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink, IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger) { }

        [McpServerTool(Name = VerbName,
            ReadOnly = true)]
        [Description("Gets the user exceptions of the current eSpace.")]
        public async Task<string> ExecuteAsync(GetModelObjectCodeInput input, [McpHeader("SessionToken"), Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
        {
            var args = BuildArgs(input);
            // Passes CancellationToken.None, so nothing on this side cancels the call;
            // ProcessTimeout from the base class is the limit handed to the wrapper.
            var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
            return result.ToString();
        }
    }
}
