using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using System.ComponentModel;
using System.Text.Json;

namespace ServiceStudio.Mcp.Tools;

/// <summary>
/// Returns the JSON form of an object selected only by the base input, which at most names an
/// eSpace.
/// </summary>
[McpServerToolType]
public class GetSerializedObjectTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// Used as both the tool name and the helper verb, so clients and the helper must use the same
    /// value.
    /// </summary>
    private const string VerbName = "getSerializedObject";

    /// <summary>
    /// Gets the JSON serialized version of an object.
    /// </summary>
    /// <param name="input">Contains the eSpace key and the serialization dimensions of the object.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Returns object as JSON.")]
    public async Task<string> ExecuteAsync(Schemas.BaseInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        // When the input carries no eSpace key, the request applies to the currently connected
        // eSpace.
        var args = BuildArgs(input);
        // Client cancellation is not passed through; ProcessTimeout alone bounds this call.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return result.ToString();
    }
}
