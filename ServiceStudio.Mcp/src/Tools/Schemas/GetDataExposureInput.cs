/*
 * Extends the base input with two optional flags. An omitted flag keeps its initializer default,
 * so a call that sends only eSpaceName gets includeServerSide false and includeSources true.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace ServiceStudio.Mcp.Tools.Schemas;

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public record GetDataExposureInput : BaseInput
{
    [JsonPropertyName("includeServerSide")]
    [Description("Also include server-side sources (server-action aggregates, session variables). Default false.")]
    public bool IncludeServerSide { get; init; } = false;

    [JsonPropertyName("includeSources")]
    [Description("When false, return only distinctAttributes, count and unresolvedCount. Default true.")]
    public bool IncludeSources { get; init; } = true;
}
