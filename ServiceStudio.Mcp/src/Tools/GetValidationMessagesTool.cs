/*
 * Read-only MCP tool that sends its filter input as arguments to the getValidationMessages verb of
 * the process wrapper and deserializes the JSON it gets back into GetValidationMessagesOutput. A
 * null deserialization result is replaced by an output with an empty message list, so the caller
 * receives an object either way.
 */
using System.ComponentModel;
using System.Text.Json;
using System.Threading;
using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;
using ServiceStudio.Mcp.Tools.Schemas.ValidationMessages;

namespace ServiceStudio.Mcp.Tools
{
    [McpServerToolType]
    public class GetValidationMessagesTool : ToolBase
    {
        /// <summary>
        /// Tool name and process verb at once.
        /// </summary>
        private const string VerbName = "getValidationMessages";

        public GetValidationMessagesTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink, IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger) { }

        [McpServerTool(Name = VerbName,
            ReadOnly = true)]
        [Description("Get application validation messages in a JSON format. Supports filtering by message type.")]
        public async Task<GetValidationMessagesOutput> ExecuteAsync(GetValidationMessagesInput input, [McpHeader("SessionToken"), Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
        {
            var args = BuildArgs(input);
            var resultElement = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);

            // Uses default System.Text.Json options, so property matching is case-sensitive unless
            // the output type declares its own names.
            var result = JsonSerializer.Deserialize<GetValidationMessagesOutput>(resultElement);

            // A JSON literal null deserializes to null; returning an empty list keeps the tool
            // from sending a null result.
            if (result is null)
                return new GetValidationMessagesOutput { ValidationMessages = [] };

            return result;
        }
    }
}
