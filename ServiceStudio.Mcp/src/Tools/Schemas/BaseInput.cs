/*
 * Defines the shared tool input: a required eSpace name. Any JSON property not declared here is
 * rejected during deserialization.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace ServiceStudio.Mcp.Tools.Schemas;

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public record BaseInput
{
    [JsonPropertyName("eSpaceName")]
    [Description(
        "Name of the target BridaNia module (eSpace) this call acts on. " +
        "Use one of the 'name' values returned by listApps.")]
    public required string ESpaceName { get; init; }
}
