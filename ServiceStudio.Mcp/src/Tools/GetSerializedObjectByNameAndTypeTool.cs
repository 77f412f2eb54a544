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
/// Resolves an object from a name plus a type and returns the helper's JSON. The type is what tells
/// apart objects that share the same name.
/// </summary>
[McpServerToolType]
public class GetSerializedObjectByNameAndTypeTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// This name is both the MCP tool name and the helper verb, so a rename must be made on both
    /// sides.
    /// </summary>
    private const string VerbName = "getSerializedObjectByNameAndType";

    /// <summary>
    /// Gets an object by its name and type and serializes it as JSON.
    /// </summary>
    /// <param name="input">Contains the name, type, and serialization dimensions of the object.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets an object by its name and type, and serializes it as JSON.")]
    public async Task<string> ExecuteAsync(GetModelObjectByNameAndTypeInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        // The name, type and dimensions all go to the helper in this argument set.
        var args = BuildArgs(input);
        // Because CancellationToken.None is passed, this wait ends only on a reply or on
        // ProcessTimeout.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return result.ToString();
    }
}
