/*
 * Carries a request to merge a mutated OML file into a module. Both the file path and the
 * inherited eSpace name are required, and extra properties are rejected.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace ServiceStudio.Mcp.Tools.Schemas;

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public record OmlMergeInput : BaseInput
{
    [JsonPropertyName("mutatedOmlPath")]
    [Description(
        "Path to the mutated OML file to merge into the module identified " +
        "by eSpaceName. Use the mutatedOmlPath value returned by applyModelApiCode.")]
    public required string MutatedOmlPath { get; init; }
}
