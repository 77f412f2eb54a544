/*
 * Result returned by the omlReset tool, serialized with camelCase JSON names, with descriptions
 * that feed the tool's published schema.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace ServiceStudio.Mcp.Tools;

public sealed class OmlResetResponse
{
    [Description("True when unmerged changes were discarded. False when the module had nothing in flight, so the call did nothing - that is a normal outcome, not a failure. A failure is reported as an error instead.")]
    [JsonPropertyName("discardedChanges")]
    public bool DiscardedChanges { get; init; }

    /// <summary>
    /// Defaults to an empty string, so the property is never null when left unset.
    /// </summary>
    [Description("The module this reset acted on, echoed back so a call targeting one of several open modules can be matched to its response.")]
    [JsonPropertyName("eSpaceName")]
    public string ESpaceName { get; init; } = string.Empty;
}
