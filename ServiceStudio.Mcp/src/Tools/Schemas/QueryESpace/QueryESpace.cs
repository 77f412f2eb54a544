/*
 * Describes the ModelQL query request and its reply. The query text is required, the options block
 * may be left out, and the reply wraps the whole answer in one string.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace ServiceStudio.Mcp.Tools.Schemas.QueryESpace;

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record QueryESpaceInput : BaseInput
{
    [JsonPropertyName("query")]
    [Description("ModelQL query to obtain information about the model elements present in the eSpace. Always start with 'Root' and select fields in curly braces. Examples: 'Root { Name }', 'Root { Screens { Name Description UIFlow } }', 'Root { ServerActions { Name } }', 'Root { ClientActions { Name } }', 'Root { Entities { Name Attributes { Name DataType } } }', 'Root { SystemRoles { Name } }'.")]
    public required string Query { get; init; }

    /// <summary>
    /// Because the property is nullable, a request that omits "executionOptions" deserializes to
    /// null rather than to an options object with IncludeTypeName set to false.
    /// </summary>
    [JsonPropertyName("executionOptions")]
    [Description("Additional execution options for the query")]
    public QueryESpaceExecutionOptions? ExecutionOptions { get; init; }
}

public sealed record QueryESpaceExecutionOptions()
{
    [JsonPropertyName("includeTypeName")]
    [Description("Indicates whether to include the type name in the response")]
    public bool IncludeTypeName { get; init; } = false;
}

/// <summary>
/// This record carries no unmapped-member rule, and the required modifier forces every construction
/// to supply QueryResponse.
/// </summary>
public sealed record QueryESpaceOutput()
{
    [JsonPropertyName("queryResponse")]
    [Description("Response for the query")]
    public required string QueryResponse { get; init; }
}
