/*
 * Carries the single required type string for listing objects, and rejects any JSON key that
 * neither this record nor BaseInput maps.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace ServiceStudio.Mcp.Tools.Schemas;

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public record GetModelObjectNameByTypeInput : BaseInput
{
    [JsonPropertyName("objectType")]
    [Description("The action type to list. Valid values: \"client\", \"server\", \"service\".")]
    public required string ObjectType { get; init; }
}
