/*
 * Exposes a read-only MCP tool that fetches role exceptions by sending the verb getRoleExceptions,
 * with arguments built from the input, to the process wrapper and returning the reply in its
 * string form.
 */
using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;
using System.ComponentModel;
using System.Text.Json;

namespace ServiceStudio.Mcp.Tools;

[McpServerToolType]
public class GetRoleExceptionsTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// The verb is both the MCP tool name and the command sent to the process wrapper, so renaming
    /// it changes both.
    /// </summary>
    private const string VerbName = "getRoleExceptions";

    /// <summary>
    /// Gets the role exceptions of the current eSpace.
    /// </summary>
    /// <param name="input">Optional eSpace key to query instead of the currently connected eSpace.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets the role exceptions of the current eSpace.")]
    public async Task<string> ExecuteAsync(GetModelObjectCodeInput input)
    {
        var args = BuildArgs(input);
        // Passing CancellationToken.None means a caller cannot cancel this call, so only
        // ProcessTimeout bounds the wait.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return result.ToString();
    }
}
