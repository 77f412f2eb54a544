using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;
using System.ComponentModel;
using System.Text.Json;

namespace ServiceStudio.Mcp.Tools;

/// <summary>
/// Looks up any model object by key and returns the helper's JSON. The input's dimensions decide
/// how much of the object is serialized.
/// </summary>
[McpServerToolType]
public class GetSerializedObjectByKeyTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// Identifies the tool to clients and the verb to the helper; both sides break if only one of
    /// them changes.
    /// </summary>
    private const string VerbName = "getSerializedObjectByKey";

    /// <summary>
    /// Gets an object by its key and serializes it as JSON.
    /// </summary>
    /// <param name="input">Contains the key of the object and the serialization dimensions.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets an object by its key and serializes it as JSON.")]
    public async Task<string> ExecuteAsync(GetModelObjectByKeyInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        // Both the key and the dimensions travel in these arguments; the helper resolves them.
        var args = BuildArgs(input);
        // No cancellation token is passed, so ProcessTimeout is the only limit on this call.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return result.ToString();
    }
}
