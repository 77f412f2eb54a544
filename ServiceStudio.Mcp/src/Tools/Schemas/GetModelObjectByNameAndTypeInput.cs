/*
 * Carries the input for fetching one model object by its name and interface type. Both strings are
 * required and unknown JSON keys are rejected, so a request missing either field fails to
 * deserialize.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace ServiceStudio.Mcp.Tools.Schemas;

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public record GetModelObjectByNameAndTypeInput : BaseInput
{
    [JsonPropertyName("objectName")]
    [Description("The name of the object to retrieve.")]
    public required string ObjectName { get; init; }

    [JsonPropertyName("objectType")]
    [Description("The fully qualified BridaNia model interface name of the object to retrieve. Examples: \"BridaNia.Model.Data.IServerEntity\", \"BridaNia.Model.UI.Mobile.IMobileScreen\", \"BridaNia.Model.Logic.IServerAction\".")]
    public required string ObjectType { get; init; }
}
