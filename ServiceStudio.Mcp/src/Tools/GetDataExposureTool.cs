/*
 * Exposes getDataExposure as a read-only MCP tool. It forwards the module name and two inclusion
 * flags to an IDataExposureProvider and returns the provider's result object directly. The classes
 * below give that result its JSON shape: counts, sources grouped by entity, sources with no
 * entity, and the attribute names. Each source records its owner, kind, entities and attributes,
 * and NamedKey is the shared name-plus-optional-key pair.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;
using ModelContextProtocol.Server;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.DataExposure;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Tools;

[McpServerToolType]
public sealed class GetDataExposureTool
{
    private readonly IDataExposureProvider provider;

    public GetDataExposureTool(IDataExposureProvider provider)
    {
        this.provider = provider ?? throw new ArgumentNullException(nameof(provider));
    }

    [McpServerTool(Name = "getDataExposure", ReadOnly = true), Description("List the data sources of a module that reach the browser (aggregates, SQL queries, data actions, variables) with the entities and attributes they expose, grouped by entity.")]
    public GetDataExposureResult Execute(
        GetDataExposureInput input,
        [McpHeader("SessionToken"),
         Description("The session token returned by createSessionToken at the start of this agent session.")]
        string sessionToken)
    {
        // Nothing is filtered or checked here. Which sources appear, and how IncludeServerSide and
        // IncludeSources affect them, depends entirely on the provider.
        return provider.GetDataExposure(input.ESpaceName, input.IncludeServerSide, input.IncludeSources);
    }
}

public sealed class GetDataExposureResult
{
    /// <summary>
    /// JsonPropertyName fixes the wire names. Renaming a C# property leaves the JSON unchanged, but
    /// editing one of these strings changes the tool's output contract.
    /// </summary>
    [JsonPropertyName("count")]
    [Description("Number of matching sources.")]
    public required int Count { get; init; }

    [JsonPropertyName("unresolvedCount")]
    [Description("Number of matching sources that could not be fully resolved; distinctAttributes may be incomplete.")]
    public int UnresolvedCount { get; init; }

    /// <summary>
    /// A source that reads several entities is listed under each of them, so summing Sources across
    /// all groups can exceed Count. For example, one source reading two entities adds two entries.
    /// </summary>
    [JsonPropertyName("byEntity")]
    [Description("Sources grouped by the entity they read; a source reading several entities appears under each.")]
    public EntityGroup[] ByEntity { get; init; } = [];

    [JsonPropertyName("ungroupedSources")]
    [Description("Sources with no entity, such as variables.")]
    public DataSource[] UngroupedSources { get; init; } = [];

    [JsonPropertyName("distinctAttributes")]
    [Description("Sorted unique attribute names exposed by the matching sources.")]
    public string[] DistinctAttributes { get; init; } = [];
}

public sealed class EntityGroup
{
    /// <summary>
    /// The required members force every initializer of EntityGroup, DataSource and NamedKey to set
    /// them. The compiler therefore rejects a source built without Owner, OwnerKind, Kind or Name.
    /// </summary>
    [JsonPropertyName("entity")]
    public required NamedKey Entity { get; init; }

    [JsonPropertyName("sources")]
    public DataSource[] Sources { get; init; } = [];
}

public sealed class DataSource
{
    [JsonPropertyName("owner")]
    [Description("Name of the element that owns the source.")]
    public required string Owner { get; init; }

    [JsonPropertyName("ownerKind")]
    [Description("Kind of the owner, e.g. Screen, Block, ServerAction, DataAction or Module.")]
    public required string OwnerKind { get; init; }

    [JsonPropertyName("kind")]
    [Description("aggregate, sqlQuery, dataAction, clientVariable or sessionVariable.")]
    public required string Kind { get; init; }

    [JsonPropertyName("name")]
    public required string Name { get; init; }

    /// <summary>
    /// Key is nullable here and on NamedKey, so consumers must handle sources and entities that
    /// have a name but no key.
    /// </summary>
    [JsonPropertyName("key")]
    [Description("Compound key of the source.")]
    public string? Key { get; init; }

    [JsonPropertyName("attributesAreDefault")]
    [Description("True when an aggregate keeps the default selection, i.e. every attribute of its source entity.")]
    public bool AttributesAreDefault { get; init; }

    [JsonPropertyName("resolutionFailed")]
    [Description("True when the entities or attributes could not be fully determined; review the source manually.")]
    public bool ResolutionFailed { get; init; }

    [JsonPropertyName("isClientFacing")]
    [Description("True when the data reaches the browser.")]
    public bool IsClientFacing { get; init; }

    [JsonPropertyName("sourceEntities")]
    [Description("Entities the source reads.")]
    public NamedKey[] SourceEntities { get; init; } = [];

    [JsonPropertyName("selectedAttributes")]
    [Description("What the source exposes: Entity.Attribute for aggregates, output parameters for data actions, the variable for variables.")]
    public NamedKey[] SelectedAttributes { get; init; } = [];
}

public sealed class NamedKey
{
    [JsonPropertyName("name")]
    public required string Name { get; init; }

    [JsonPropertyName("key")]
    public string? Key { get; init; }
}
