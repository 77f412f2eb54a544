/*
 * Declares three request records built on the base input, each inheriting the required eSpace name
 * and rejecting undeclared JSON properties. One carries only an output-format choice, one selects
 * an object by name, and one selects an object by key.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace ServiceStudio.Mcp.Tools.Schemas;

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public record GetModelObjectCodeInput : BaseInput
{
    /// <summary>
    /// Held as a plain string, so the three allowed values are stated only in the description text.
    /// </summary>
    [JsonPropertyName("includeJson")]
    [Description("Return a json document instead of modelAPI code. Possible values are [\"Always\", \"Never\", \"IfReferenced\"]")]
    public required string IncludeJson { get; init; }
}

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public record GetModelObjectByNameCodeInput : BaseInput
{
    [JsonPropertyName("includeJson")]
    [Description("Return a json document instead of modelAPI code. Possible values are [\"Always\", \"Never\", \"IfReferenced\"]")]
    public required string IncludeJson { get; init; }
    /// <summary>
    /// Required alongside includeJson, so a by-name request without both fails deserialization.
    /// </summary>
    [JsonPropertyName("objectName")]
    [Description("The name of the object to retrieve.")]
    public required string ObjectName { get; init; }
}

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public record GetModelObjectByKeyInput : BaseInput
{
    [JsonPropertyName("objectKey")]
    [Description("The key of the object to retrieve.")]
    public required string ObjectKey { get; init; }
}
