/*
 * Runs a ModelQL query against an open module by sending it to an external process under the
 * runQuery verb and deserializing the JSON reply. ExecuteAsync logs each attempt keyed by a
 * SHA-256 hash of the query text, then delegates to ExecuteValidatedAsync. The same hash tags the
 * finished, rejected or failed entry, so all entries for one call can be matched.
 * ExecuteValidatedAsync builds the payload through ToolBase.BuildArgs, which resolves the module
 * snapshot.
 */
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using ModelContextProtocol.Server;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas.QueryESpace;
using ServiceStudio.Telemetry.Data;
using LogLevel = ServiceStudio.Common.Observability.LogLevel;

namespace ServiceStudio.Mcp.Tools;

[McpServerToolType]
public class RunQueryTool : ToolBase
{
    private const string VerbName = "runQuery";
    /// <summary>
    /// Telemetry label for an unparseable process reply, kept apart from the ToolException code.
    /// </summary>
    private const string ProtocolErrorLabel = "Mcp.RunQueryUnparseableResponse";

    public RunQueryTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink, IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ServiceStudio.Common.Observability.ILogger logger)
        : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
    {
    }

    // The query is hashed so the attempted / finished / rejected log entries for one query can be
    // correlated; queryPreview carries the first 200 characters of the query for debugging.
    private const int QueryPreviewMaxLength = 200;

    [McpServerTool(Name=VerbName, ReadOnly=true)]
    [Description("Queries the eSpace object graph using ModelQL and returns a JSON response with the matching model elements.")]
    public async Task<QueryESpaceOutput> ExecuteAsync(QueryESpaceInput input, [Description("The session token returned by createSessionToken at the start of this agent session.")][McpHeaderAttribute("SessionToken")] string sessionToken)
    {
        // A null query becomes empty so the hash and preview below never receive null; the with
        // copy keeps all other input fields.
        input = input with { Query = input.Query ?? string.Empty };
        // Hex-encoded SHA-256 of the UTF-8 query bytes: 64 characters, identical for identical
        // queries.
        string queryHash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input.Query)));
        logger.Log(LogLevel.Information, "ModelQL query attempted", () => new TelemetryParameters
        {
            { "eSpaceName", input.ESpaceName },
            { "queryHash", queryHash },
            { "queryPreview", input.Query.Truncate(QueryPreviewMaxLength) }
        });

        try
        {
            QueryESpaceOutput result = await ExecuteValidatedAsync(input);
            logger.Log(LogLevel.Information, "ModelQL query finished", () => new TelemetryParameters
            {
                { "queryHash", queryHash }
            });
            return result;
        }
        catch (ToolException ex)
        {
            // Expected outcome (ModelQL syntax/semantic error) - logged as a warning, not as a failure.
            logger.Log(LogLevel.Warning, "ModelQL query rejected", () => new TelemetryParameters
            {
                { "queryHash", queryHash },
                { "errorCode", ex.Code }
            });
            throw;
        }
        catch (Exception)
        {
            // The protocol error thrown by ExecuteValidatedAsync is a ToolException, so it is
            // logged as a warning above, not here.
            logger.Log(LogLevel.Error, "ModelQL query failed unexpectedly", () => new TelemetryParameters
            {
                { "queryHash", queryHash }
            });
            throw;
        }
    }

    private async Task<QueryESpaceOutput> ExecuteValidatedAsync(QueryESpaceInput input)
    {
        IReadOnlyDictionary<string, object> args = BuildArgs(input);

        // ProcessTimeout is ToolBase's read timeout, since this tool does not override it.
        System.Text.Json.JsonElement resultJson = await this.processWrapper.InvokeAsync(VerbName, args, this.ProcessTimeout);

        // Deserialize yields null only for a JSON null reply; a reply of the wrong JSON kind
        // throws JsonException, which lands in the unexpected-failure branch.
        var parsed = System.Text.Json.JsonSerializer.Deserialize<QueryESpaceOutput>(resultJson);
        if (parsed is not null)
        {
            return parsed;
        }

        // Only the first 256 characters of the raw reply reach the log and telemetry.
        string rawPreview = resultJson.GetRawText().Truncate(256);
        this.logger.Log(LogLevel.Warning, $"{VerbName} returned no parseable response. Raw: {rawPreview}");
        McpTelemetry.LogFailure(ProtocolErrorLabel, nameof(RunQueryTool), new ToolException("OML_TOOL_PROTOCOL_ERROR", rawPreview));
        // The thrown message omits the raw reply, which stays in the log and telemetry only.
        throw new ToolException("OML_TOOL_PROTOCOL_ERROR", $"{VerbName} returned no parseable response.");
    }

}
